/*
 * Chooses a bag model for the player from the cash and weapon categories held, using thresholds
 * and per-category bags read through Main.INI, and writes it to the skin's bag component. Each
 * Update recomputes the type, applies a change at once and otherwise rewrites the same model on a
 * fixed cadence; Clear resets the model, and the next Update reapplies any non-None type.
 */
using GTA;
using GTA.Native;

namespace WeaponWeightPickups
{
	public class PlayerBag
	{
		private int bagCheckTicks;
		public BagType CurrentType { get; private set; }

		public PlayerBag()
		{
			CurrentType = BagType.None;
		}

		public void Clear()
		{
			if (CurrentType != BagType.None)
			{
				Game.LocalPlayer.Skin.Component.Bags.ModelIndex = 0;
				CurrentType = BagType.None;
			}
		}

		public void Update()
		{
			var type = GetCurrentBagType();

			// A new type is applied at once; an unchanged one is re-applied only when the counter
			// has reached 20, so on every 21st unchanged call.
			if (CurrentType != type)
			{
				CurrentType = type;
				bagCheckTicks = 0;
			}
			else if (bagCheckTicks >= 20)
			{
				bagCheckTicks = 0;
			}
			else
			{
				bagCheckTicks++;
				return;
			}

			if (CurrentType == BagType.Duffel)
			{
				Game.LocalPlayer.Skin.Component.Bags.ModelIndex = 1;
			}
			else if (CurrentType == BagType.Backpack)
			{
				Game.LocalPlayer.Skin.Component.Bags.ModelIndex = 3;
			}
			else
			{
				Game.LocalPlayer.Skin.Component.Bags.ModelIndex = 0;
			}
		}

		private BagType GetCurrentBagType()
		{
			var type = BagType.None;

			// Cash at or above the duffel threshold wins outright and skips every weapon check.
			if (Game.LocalPlayer.Money >= Main.INI.DuffelCashAmount)
			{
				return BagType.Duffel;
			}

			if (Game.LocalPlayer.Money >= Main.INI.BackpackCashAmount)
			{
				type = BagType.Backpack;
			}

			var weapons = Game.LocalPlayer.Character.Weapons;

			// Each check raises the type only when the configured bag compares greater under the
			// enum's underlying order, so the result is the largest bag among the categories held.
			if (weapons.AnyHandgun.isPresent && Main.INI.PistolBag > type)
			{
				type = Main.INI.PistolBag;
			}

			if (weapons.AnyShotgun.isPresent && Main.INI.ShotgunBag > type)
			{
				type = Main.INI.ShotgunBag;
			}

			if (weapons.AnySMG.isPresent && Main.INI.SMGBag > type)
			{
				type = Main.INI.SMGBag;
			}

			if (weapons.AnyAssaultRifle.isPresent && Main.INI.RifleBag > type)
			{
				type = Main.INI.RifleBag;
			}

			if (weapons.AnySniperRifle.isPresent && Main.INI.SniperBag > type)
			{
				type = Main.INI.SniperBag;
			}

			if (weapons.AnyHeavyWeapon.isPresent && Main.INI.RocketBag > type)
			{
				type = Main.INI.RocketBag;
			}

			if (weapons.AnyThrown.isPresent && Main.INI.ThrownWeaponBag > type)
			{
				type = Main.INI.ThrownWeaponBag;
			}

			// Only one melee weapon counts: a knife hides the bat and other melee, and a bat hides
			// other melee.
			if (weapons.Knife.isPresent)
			{
				if (Main.INI.KnifeBag > type)
				{
					type = Main.INI.KnifeBag;
				}
			}
			else if (weapons.BaseballBat.isPresent)
			{
				if (Main.INI.BatBag > type)
				{
					type = Main.INI.BatBag;
				}
			}
			else if (weapons.AnyMelee.isPresent && Main.INI.OtherMeleeBag > type)
			{
				type = Main.INI.OtherMeleeBag;
			}

			return type;
		}
	}
}
