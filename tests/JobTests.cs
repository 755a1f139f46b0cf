using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace WeaponWeightPickups.Tests
{
	/// <summary>
	/// One test for each job of the script, numbered as in the jobs' list.
	/// </summary>
	public class JobTests : ScriptTest
	{
		[Fact]
		public void Job1_SettingsReadEveryValueInItsUnit()
		{
			const string features = "[FEATURES]\nUseHurry=true\nUseWeaponBag=true\nUseWeaponDrop=true\n";
			// This Start, with only the features, gives Main's defaults; each Start assigns a
			// fresh Settings to Main.INI, so defaults keeps the first object when the second load
			// replaces it.
			Start(features);
			var defaults = Main.INI;
			Start(features +
				"[KEYS]\nHurryKey=F1\nDropWeaponKey=F2\nDeletePickupKey=F3\nModifierKey=F4\n" +
				"[HURRY]\nHurrySpeedBoost=25\nAdrenDrainPerSec=15\nAdrenRegenPerSec=4\nAdrenRestingBonus=6\n" +
				"ShowAdrenalineBar=false\nAdrenBarPositionX=1.5\nAdrenBarPositionY=-2\n" +
				"[SPEED PENALTIES]\nMaxTotalPenalty=40\nPistolPenalty=1\nShotgunPenalty=2\nSMGPenalty=3\n" +
				"RiflePenalty=4\nSniperPenalty=5\nRocketLauncherPenalty=6\nGrenadePenalty=7\nMolotovPenalty=8\n" +
				"OtherThrownPenalty=9\nKnifePenalty=10\nBatPenalty=11\nOtherMeleePenalty=12\nRifleRoundPenalty=0.5\n" +
				"SniperRoundPenalty=13\nShotgunShellPenalty=14\nRocketPenalty=15\nSMGRoundPenalty=16\n" +
				"PistolRoundPenalty=17\nArmorPenalty=18\nThousandDollarPenalty=19\n" +
				"[BAGS]\nPistolBag=1\nShotgunBag=2\nSMGBag=1\nRifleBag=2\nSniperBag=1\nRocketBag=2\n" +
				"ThrownWeaponBag=1\nKnifeBag=2\nBatBag=1\nOtherMeleeBag=2\nBackpackCashAmount=500\nDuffelCashAmount=900\n");
			var read = Main.INI;

			// Each value differs from its default; the features, on in both, are read when the rest is.
			foreach (var property in typeof(Settings).GetProperties().Where(p => !p.Name.StartsWith("Use")))
			{
				// The values are boxed and compared with Equals, so a value that reads back equal
				// to its default fails here.
				Assert.False(Equals(property.GetValue(defaults), property.GetValue(read)), property.Name + " was not read");
			}
			Assert.Equal(Keys.F2, read.DropWeaponKey);
			// Percentages are expected as fractions: HurrySpeedBoost 25 as 0.25, MaxTotalPenalty
			// 40 as 0.4 and RifleRoundPenalty 0.5 as 0.005; ShotgunBag 2 is expected as a duffel.
			Assert.Equal(0.25, read.HurrySpeedBoost, 4);
			Assert.Equal(7, read.AdrenDrainPerSec);
			Assert.Equal(0.4, read.MaxTotalPenalty, 4);
			Assert.Equal(0.005, read.RifleRoundPenalty, 5);
			Assert.Equal(BagType.Duffel, read.ShotgunBag);
			Assert.Equal(500, read.BackpackCashAmount);
		}

		[Fact]
		public void Job2_WeightSlowsThePlayerUpToTheCap()
		{
			Ped.Weapons.Give(Weapon.Pistol, 50);
			Ped.Armor = 10;
			StandInWorld.Player.Money = 2999;
			// With the shared Ini: pistol 2, 50 rounds × 0.1 = 5, armor 5, and $2999 holds two
			// whole thousands = 2, so 14 % off and 0.86.
			Tick();
			// 2 % for the pistol, 0.1 % a round, 5 % for armor, 1 % for each whole $1000.
			Assert.Equal(0.86, Ped.MoveSpeedMultiplier, 4);

			Ped.Weapons.Give(Weapon.RocketLauncher, 5);
			// In a vehicle the multiplier is expected to keep its last value, 0.86, although the
			// launcher now adds weight.
			Ped.InVehicle = true;
			Tick();
			Assert.Equal(0.86, Ped.MoveSpeedMultiplier, 4);

			Ped.InVehicle = false;
			Tick();
			// On foot the load is 14 + 10 for the launcher + 5 rockets × 10 = 64 %; the expected
			// 0.7 shows it held to a 30 % cap, since the Ini sets no MaxTotalPenalty.
			Assert.Equal(0.7, Ped.MoveSpeedMultiplier, 4);
		}

		[Fact]
		public void Job3_HurryBoostsWhileTheMeterDrainsButNotCrouched()
		{
			StandInWorld.HeldKeys.Add(Keys.LMenu);
			Ped.Velocity = new Vector3(7f, 0f, 0f);
			Tick();
			// HurrySpeedBoost 20 lifts the multiplier to 1.2, and one tick at speed 7 drains the
			// meter from 100 to 90.
			Assert.Equal(1.2, Ped.MoveSpeedMultiplier, 4);
			Assert.Equal(90, Meter());

			StandInWorld.Crouching = true;
			Tick();
			// Crouched, the boost and the drain both stop: 1.0 and still 90.
			Assert.Equal(1.0, Ped.MoveSpeedMultiplier, 4);
			Assert.Equal(90, Meter());

			StandInWorld.Crouching = false;
			StandInWorld.HeldKeys.Clear();
			Ped.Velocity = new Vector3(0f, 0f, 0f);
			Tick();
			// 2 a step, and 3 more when nearly still.
			Assert.Equal(95, Meter());
		}

		[Fact]
		public void Job4_AdrenalineBarShowsTheMeterOnFoot()
		{
			// Before any drain the meter is full and no bar is drawn.
			Assert.Empty(Frame().Rectangles);
			StandInWorld.HeldKeys.Add(Keys.LMenu);
			Ped.Velocity = new Vector3(7f, 0f, 0f);
			Tick();

			var drawn = Frame().Rectangles;
			// The bar is drawn as black, dark grey, then white; the white fill's width over the
			// grey track's is the meter, here 90 %.
			Assert.Equal(new[] { Color.Black, Color.FromArgb(33, 33, 33), Color.White }, drawn.Select(d => d.Item2));
			Assert.Equal(0.9 * drawn[1].Item1.Width, drawn[2].Item1.Width, 3);

			// Ten more draining ticks would take 90 below zero; the fill is expected to rest at
			// zero width and the track to turn red.
			Tick(10);
			Assert.Equal(Color.Red, Frame().Rectangles[1].Item2);
			Assert.Equal(0f, Frame().Rectangles[2].Item1.Width);
			// An empty meter gives no boost.
			Assert.Equal(1.0, Ped.MoveSpeedMultiplier, 4);

			// No tick is needed: the next frame is expected to drop the bar once the player is in
			// a vehicle.
			Ped.InVehicle = true;
			Assert.Empty(Frame().Rectangles);

			Start(Ini.Replace("[HURRY]\n", "[HURRY]\nShowAdrenalineBar=false\n"));
			StandInWorld.HeldKeys.Add(Keys.LMenu);
			Ped.Velocity = new Vector3(7f, 0f, 0f);
			Tick();
			Assert.Empty(Frame().Rectangles);
		}

		[Fact]
		public void Job5_BagShowsWhatIsCarried()
		{
			var bags = StandInWorld.Player.Skin.Component.Bags;
			// A pistol alone, PistolBag 1 in the Ini, is expected to give model index 3.
			Ped.Weapons.Give(Weapon.Pistol, 10);
			Tick();
			Assert.Equal(3, bags.ModelIndex);

			// $20000 reaches the Ini's DuffelCashAmount, and the expected index changes to 1.
			StandInWorld.Player.Money = 20000;
			Tick();
			Assert.Equal(1, bags.ModelIndex);

			StandInWorld.Player.Money = 0;
			// With no money and the pistol removed nothing is carried, so the bag is expected to
			// clear to 0.
			Ped.Weapons.Current.Remove();
			Tick();
			Assert.Equal(0, bags.ModelIndex);
		}

		[Fact]
		public void Job6_DropWeaponLaysItAheadAndItExpires()
		{
			Ped.Weapons.Give(Weapon.Pistol, 40);
			Ped.CurrentRoom = 4;
			Ped.InVehicle = true;
			// In a vehicle the drop key does nothing.
			Press(Keys.Multiply);
			Assert.Empty(StandInWorld.Pickups);

			Ped.InVehicle = false;
			Press(Keys.Multiply);
			var pickup = Assert.Single(StandInWorld.Pickups);
			Assert.Equal(Weapon.Pistol, pickup.Weapon);
			Assert.Equal(40, pickup.Ammo);
			Assert.Equal(4, pickup.CurrentRoom);
			Assert.True(pickup.Position.Y > 1f);
			Assert.Equal(Ped.Position.X, pickup.Position.X, 3);
			// The dropped weapon leaves the player, who is switched to unarmed, and the pistol's
			// ammo is set to 0.
			Assert.Equal(Weapon.Unarmed, Ped.CurrentWeapon);
			Assert.False(Ped.Weapons.AnyHandgun.isPresent);
			Assert.Equal(0, Ped.Weapons.FromType(Weapon.Pistol).Ammo);

			// A timed pickup is expected to last 119 ticks and to go on the 120th.
			Tick(119);
			Assert.Single(StandInWorld.Pickups);
			Tick();
			Assert.Empty(StandInWorld.Pickups);

			Ped.Weapons.Give(Weapon.Shotgun, 8);
			// GroundA 1 tilts the ground 45 degrees along X; the drop is refused and the shotgun
			// stays current.
			StandInWorld.GroundA = 1f;
			Press(Keys.Multiply);
			Assert.Contains("Find a more level area", Shown.ToString());
			Assert.Empty(StandInWorld.Pickups);
			Assert.Equal(Weapon.Shotgun, Ped.CurrentWeapon);
		}

		[Fact]
		public void Job7_PermanentPickupNeverExpires()
		{
			Ped.Weapons.Give(Weapon.Shotgun, 8);
			// 300 ticks is well past the 120 that end a timed pickup.
			Press(Keys.Multiply, true);
			Assert.Contains("Placed permanent pickup.", Shown.ToString());
			Tick(300);
			Assert.Equal(Weapon.Shotgun, Assert.Single(StandInWorld.Pickups).Weapon);
		}

		[Fact]
		public void Job8_ArmorIsRemovedOnlyWithTheModifier()
		{
			Ped.Armor = 30;
			// With no weapon in hand, the drop key is expected to act on the armor and to ask for
			// the modifier first.
			Press(Keys.Multiply);
			Assert.Contains("Must hold modifier key", Shown.ToString());
			Assert.Equal(30, Ped.Armor);

			Press(Keys.Multiply, true);
			Assert.Contains("Armor removed.", Shown.ToString());
			Assert.Equal(0, Ped.Armor);
		}

		[Fact]
		public void Job9_DeleteLastPickup()
		{
			Press(Keys.Divide, true);
			Assert.Contains("No pickups placed since load.", Shown.ToString());

			Ped.Weapons.Give(Weapon.Pistol, 10);
			Press(Keys.Multiply);
			Ped.Weapons.Give(Weapon.Shotgun, 8);
			Press(Keys.Multiply, true);
			// Without the modifier the delete key is expected to remove nothing.
			Press(Keys.Divide);
			Assert.Equal(2, StandInWorld.Pickups.Count);

			// With it, only the last pickup placed, the permanent shotgun, goes and the timed
			// pistol one stays.
			Press(Keys.Divide, true);
			Assert.Equal(Weapon.Pistol, Assert.Single(StandInWorld.Pickups).Weapon);
		}

		[Fact]
		public void Job10_DeathClearsTheBagAndRefillsTheMeter()
		{
			Ped.Weapons.Give(Weapon.Pistol, 10);
			StandInWorld.HeldKeys.Add(Keys.LMenu);
			Ped.Velocity = new Vector3(7f, 0f, 0f);
			Tick();
			Assert.Equal(3, StandInWorld.Player.Skin.Component.Bags.ModelIndex);
			Assert.Equal(90, Meter());

			Ped.Health = 0;
			Tick();
			Assert.Equal(0, StandInWorld.Player.Skin.Component.Bags.ModelIndex);
			Assert.Equal(100, Meter());
		}
	}
}
