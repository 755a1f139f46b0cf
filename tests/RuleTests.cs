/*
 * Checks single rules at chosen values: how the bag choices follow the skin's bag model count, how
 * thrown and melee weapons weigh, the meter's speed threshold, the period of the bag rewrite, the
 * dropped pickup's tilt and how it follows the player's room. Each test uses the same ScriptTest
 * helpers and shared Ini as the job tests.
 */
using System;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace WeaponWeightPickups.Tests
{
	/// <summary>
	/// The rules that the jobs rest on, grouped by the part of the script that holds them.
	/// </summary>
	public class RuleTests : ScriptTest
	{
		[Fact]
		public void Settings_BagChoicesFollowTheSkinsBagModels()
		{
			// With no bag models the bag feature is expected off and every bag choice None, though
			// the Ini turns the feature on.
			Start(Ini, 0);
			Assert.False(Main.INI.UseWeaponBag);
			Assert.Equal(BagType.None, Main.INI.PistolBag);

			// With two models the backpack choices are expected to become duffels, and the
			// backpack cash amount to be pushed out of reach while the duffel amount stays.
			Start(Ini, 2);
			Assert.True(Main.INI.UseWeaponBag);
			Assert.Equal(BagType.Duffel, Main.INI.PistolBag);
			Assert.Equal(BagType.Duffel, Main.INI.RifleBag);
			Assert.Equal(1000000000, Main.INI.BackpackCashAmount);
			Assert.Equal(20000, Main.INI.DuffelCashAmount);
		}

		/// <summary>
		/// Thrown weapons count each item: grenade 3 × 1 % = 3, molotov 3 × 2 % = 6; melee weapons
		/// count once: knife 3, bat 4, pool cue as other melee 5.
		/// </summary>
		[Theory]
		[InlineData(Weapon.Grenade, 3, 0.97)]
		[InlineData(Weapon.Molotov, 3, 0.94)]
		[InlineData(Weapon.Knife, 1, 0.97)]
		[InlineData(Weapon.BaseballBat, 1, 0.96)]
		[InlineData(Weapon.PoolCue, 1, 0.95)]
		public void Weight_ThrownCountsEachItemAndMeleeOnce(Weapon weapon, int ammo, double multiplier)
		{
			Ped.Weapons.Give(weapon, ammo);
			Tick();
			Assert.Equal(multiplier, Ped.MoveSpeedMultiplier, 4);
		}

		[Fact]
		public void Hurry_MeterDependsOnSpeedNotDirection()
		{
			StandInWorld.HeldKeys.Add(Keys.LMenu);
			// Speed 5.1, below the drain threshold of 6.
			Ped.Velocity = new Vector3(3.6f, 3.6f, 0f);
			Tick();
			Assert.Equal(100, Meter());

			// Speed about 6.4 is over the threshold, and one tick drains 10.
			Ped.Velocity = new Vector3(4.5f, 4.5f, 0f);
			Tick();
			Assert.Equal(90, Meter());

			// Speed 2.1 earns the resting bonus once the drain has been reported.
			StandInWorld.HeldKeys.Clear();
			Ped.Velocity = new Vector3(1.5f, 1.5f, 0f);
			Tick(2);
			Assert.Equal(95, Meter());
		}

		[Fact]
		public void Bag_RanksTheChoicesAndIsRewrittenEvery21Ticks()
		{
			var bags = StandInWorld.Player.Skin.Component.Bags;
			Ped.Weapons.Give(Weapon.Knife, 1);
			// The knife asks for a backpack and the rifle for a duffel; the expected index 1, the
			// duffel's, shows the duffel wins.
			Ped.Weapons.Give(Weapon.AssaultRifle, 30);
			Tick();
			Assert.Equal(1, bags.ModelIndex);

			bags.ModelIndex = 0;
			// Counting from the tick above, 20 ticks leave the reset index alone and the 21st
			// writes it back.
			Tick(20);
			Assert.Equal(0, bags.ModelIndex);
			Tick();
			Assert.Equal(1, bags.ModelIndex);
		}

		[Theory]
		[InlineData(0f, 5f, 5f, 0f)]
		[InlineData(5f, 0f, 0f, -5f)]
		public void DropWeapon_TiltsThePickupByTheSlopeInDegrees(float slopeX, float slopeY, float tiltX, float tiltY)
		{
			// The tangent turns degrees into the plane's gradient: a 5 degree slope along Y is
			// expected to tilt the pickup 5 degrees about X from its base of -90, and one along X
			// by -5 degrees about Y.
			StandInWorld.GroundA = (float)Math.Tan(slopeX * Math.PI / 180);
			StandInWorld.GroundB = (float)Math.Tan(slopeY * Math.PI / 180);
			Ped.Weapons.Give(Weapon.Pistol, 10);
			Press(Keys.Multiply);

			var rotation = Assert.Single(StandInWorld.Pickups).Rotation;
			Assert.Equal(-90f + tiltX, rotation.X, 2);
			Assert.Equal(tiltY, rotation.Y, 2);
		}

		[Fact]
		public void Pickup_FollowsThePlayersRoomWithin100()
		{
			Ped.Weapons.Give(Weapon.Pistol, 10);
			Press(Keys.Multiply);
			Ped.CurrentRoom = 7;
			Tick();
			Assert.Equal(7, StandInWorld.Pickups[0].CurrentRoom);

			// Once the player is 200 from the pickup, the room change is not copied to it.
			Ped.Position = new Vector3(0f, 200f, 1f);
			Ped.CurrentRoom = 8;
			Tick();
			Assert.Equal(7, StandInWorld.Pickups[0].CurrentRoom);
		}
	}
}
