/*
 * Loads the mod's options once, in the constructor, from WeaponWeight_Pickups.ini in the scripts
 * folder, and exposes them through read-only properties; Adrenaline and PlayerBag read values with
 * these names through Main.INI. Percent settings become fractions and per-second stamina rates are
 * halved as they are read. Option groups are read only when their feature switch is on, and the
 * bag options also depend on how many bag models the local player's skin reports, so anything
 * skipped keeps its zero or default value.
 */
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Native;

namespace WeaponWeightPickups
{
	public class Settings
	{
		/// <summary>
		/// These switches decide which sections the constructor reads; each stays false unless the
		/// FEATURES section turns it on, and useWeaponBag is forced off when the skin has no bag
		/// models.
		/// </summary>
		private bool useHurry = false;
		private bool useWeaponBag = false;
		private bool useWeaponDrop = false;
		/// <summary>
		/// Keys are read only inside their feature branch, so they stay Keys.None when that feature
		/// is off.
		/// </summary>
		private Keys hurryKey;
		private Keys dropWeaponKey;
		private Keys deletePickupKey;
		private Keys modifierKey;

		/// <summary>
		/// Stored already converted: the boost as a fraction and the adrenaline rates as halved
		/// integers, which Adrenaline subtracts or adds once per Drain or Regenerate call.
		/// </summary>
		private float hurrySpeedBoost;
		private int adrenDrainPerSec;
		private int adrenRegenPerSec;
		private int adrenRestingBonus;
		/// <summary>
		/// Stays false when hurry is off, even though the INI default used inside the hurry branch
		/// is true.
		/// </summary>
		private bool showAdrenalineBar;
		private float adrenBarPositionX;
		private float adrenBarPositionY;

		/// <summary>
		/// Each penalty is read as a percent and stored as a fraction; MaxTotalPenalty's default of
		/// 30 becomes 0.3, and a PistolPenalty of 5 becomes 0.05.
		/// </summary>
		private float maxTotalPenalty;
		private float pistolPenalty;
		private float shotgunPenalty;
		private float smgPenalty;
		private float riflePenalty;
		private float sniperPenalty;
		private float rocketLauncherPenalty;
		private float grenadePenalty;
		private float molotovPenalty;
		private float otherThrownPenalty;
		private float knifePenalty;
		private float batPenalty;
		private float otherMeleePenalty;
		private float rifleRoundPenalty;
		private float sniperRoundPenalty;
		private float shotgunShellPenalty;
		private float rocketPenalty;
		private float smgRoundPenalty;
		private float pistolRoundPenalty;
		private float armorPenalty;
		private float thousandDollarPenalty;

		/// <summary>
		/// One bag choice per weapon category; PlayerBag compares them with &gt; and keeps the
		/// greatest among the categories the player holds.
		/// </summary>
		private BagType pistolBag;
		private BagType shotgunBag;
		private BagType smgBag;
		private BagType rifleBag;
		private BagType sniperBag;
		private BagType rocketBag;
		private BagType thrownWeaponBag;
		private BagType knifeBag;
		private BagType batBag;
		private BagType otherMeleeBag;
		/// <summary>
		/// Compared against Game.LocalPlayer.Money: at or above the duffel amount PlayerBag picks a
		/// duffel, at or above the backpack amount a backpack.
		/// </summary>
		private int backpackCashAmount;
		private int duffelCashAmount;

		public bool UseHurry
		{
			get { return useHurry; }
		}

		public bool UseWeaponBag
		{
			get { return useWeaponBag; }
		}

		public bool UseWeaponDrop
		{
			get { return useWeaponDrop; }
		}

		public Keys HurryKey
		{
			get { return hurryKey; }
		}

		public Keys DropWeaponKey
		{
			get { return dropWeaponKey; }
		}

		public Keys DeletePickupKey
		{
			get { return deletePickupKey; }
		}

		public Keys ModifierKey
		{
			get { return modifierKey; }
		}

		public float HurrySpeedBoost
		{
			get { return hurrySpeedBoost; }
		}

		public int AdrenDrainPerSec
		{
			get { return adrenDrainPerSec; }
		}

		public int AdrenRegenPerSec
		{
			get { return adrenRegenPerSec; }
		}

		public int AdrenRestingBonus
		{
			get { return adrenRestingBonus; }
		}

		public bool ShowAdrenalineBar
		{
			get { return showAdrenalineBar; }
		}

		public float AdrenBarPositionX
		{
			get { return adrenBarPositionX; }
		}

		public float AdrenBarPositionY
		{
			get { return adrenBarPositionY; }
		}

		public float MaxTotalPenalty
		{
			get { return maxTotalPenalty; }
		}

		public float PistolPenalty
		{
			get { return pistolPenalty; }
		}

		public float ShotgunPenalty
		{
			get { return shotgunPenalty; }
		}

		public float SMGPenalty
		{
			get { return smgPenalty; }
		}

		public float RiflePenalty
		{
			get { return riflePenalty; }
		}

		public float SniperPenalty
		{
			get { return sniperPenalty; }
		}

		public float RocketLauncherPenalty
		{
			get { return rocketLauncherPenalty; }
		}

		public float GrenadePenalty
		{
			get { return grenadePenalty; }
		}

		public float MolotovPenalty
		{
			get { return molotovPenalty; }
		}

		public float OtherThrownPenalty
		{
			get { return otherThrownPenalty; }
		}

		public float KnifePenalty
		{
			get { return knifePenalty; }
		}

		public float BatPenalty
		{
			get { return batPenalty; }
		}

		public float OtherMeleePenalty
		{
			get { return otherMeleePenalty; }
		}

		public float RifleRoundPenalty
		{
			get { return rifleRoundPenalty; }
		}

		public float SniperRoundPenalty
		{
			get { return sniperRoundPenalty; }
		}

		public float ShotgunShellPenalty
		{
			get { return shotgunShellPenalty; }
		}

		public float RocketPenalty
		{
			get { return rocketPenalty; }
		}

		public float SMGRoundPenalty
		{
			get { return smgRoundPenalty; }
		}

		public float PistolRoundPenalty
		{
			get { return pistolRoundPenalty; }
		}

		public float ArmorPenalty
		{
			get { return armorPenalty; }
		}

		public float ThousandDollarPenalty
		{
			get { return thousandDollarPenalty; }
		}

		public BagType PistolBag
		{
			get { return pistolBag; }
		}

		public BagType ShotgunBag
		{
			get { return shotgunBag; }
		}

		public BagType SMGBag
		{
			get { return smgBag; }
		}

		public BagType RifleBag
		{
			get { return rifleBag; }
		}

		public BagType SniperBag
		{
			get { return sniperBag; }
		}

		public BagType RocketBag
		{
			get { return rocketBag; }
		}

		public BagType ThrownWeaponBag
		{
			get { return thrownWeaponBag; }
		}

		public BagType KnifeBag
		{
			get { return knifeBag; }
		}

		public BagType BatBag
		{
			get { return batBag; }
		}

		public BagType OtherMeleeBag
		{
			get { return otherMeleeBag; }
		}

		public int BackpackCashAmount
		{
			get { return backpackCashAmount; }
		}

		public int DuffelCashAmount
		{
			get { return duffelCashAmount; }
		}

		public Settings()
		{
			// The path is relative, so it resolves against the process's current directory.
			var ini = SettingsFile.Open(Path.Combine("scripts", "WeaponWeight_Pickups.ini"));
			ini.Load();

			useHurry = ini.GetValueBool("UseHurry", "FEATURES", false);
			useWeaponBag = ini.GetValueBool("UseWeaponBag", "FEATURES", false);
			useWeaponDrop = ini.GetValueBool("UseWeaponDrop", "FEATURES", false);

			if (useWeaponDrop)
			{
				// Defaults are the numpad multiply key, the numpad divide key and Page Down
				// (Keys.Next).
				dropWeaponKey = ini.GetValueKey("DropWeaponKey", "KEYS", Keys.Multiply);
				deletePickupKey = ini.GetValueKey("DeletePickupKey", "KEYS", Keys.Divide);
				modifierKey = ini.GetValueKey("ModifierKey", "KEYS", Keys.Next);
			}

			if (useHurry)
			{
				// The default hurry key is the left Alt key (LMenu).
				hurryKey = ini.GetValueKey("HurryKey", "KEYS", Keys.LMenu);

				// An integer percent becomes a fraction: 25 becomes 0.25.
				hurrySpeedBoost = ini.GetValueInteger("HurrySpeedBoost", "HURRY", 0) / 100f;
				// Integer division halves each rate and drops the remainder, so 7 becomes 3 and 1
				// becomes 0 per call.
				adrenDrainPerSec = ini.GetValueInteger("AdrenDrainPerSec", "HURRY", 0) / 2;
				adrenRegenPerSec = ini.GetValueInteger("AdrenRegenPerSec", "HURRY", 0) / 2;
				adrenRestingBonus = ini.GetValueInteger("AdrenRestingBonus", "HURRY", 0) / 2;
				showAdrenalineBar = ini.GetValueBool("ShowAdrenalineBar", "HURRY", true);
				adrenBarPositionX = ini.GetValueFloat("AdrenBarPositionX", "HURRY", 0f);
				adrenBarPositionY = ini.GetValueFloat("AdrenBarPositionY", "HURRY", 0f);
			}

			// Penalties are read whatever the feature switches say, and before the bag-model check
			// below, so they are set even when that check returns early.
			maxTotalPenalty = ini.GetValueFloat("MaxTotalPenalty", "SPEED PENALTIES", 30f) / 100f;
			pistolPenalty = ini.GetValueFloat("PistolPenalty", "SPEED PENALTIES", 0f) / 100f;
			shotgunPenalty = ini.GetValueFloat("ShotgunPenalty", "SPEED PENALTIES", 0f) / 100f;
			smgPenalty = ini.GetValueFloat("SMGPenalty", "SPEED PENALTIES", 0f) / 100f;
			riflePenalty = ini.GetValueFloat("RiflePenalty", "SPEED PENALTIES", 0f) / 100f;
			sniperPenalty = ini.GetValueFloat("SniperPenalty", "SPEED PENALTIES", 0f) / 100f;
			rocketLauncherPenalty = ini.GetValueFloat("RocketLauncherPenalty", "SPEED PENALTIES", 0f) / 100f;
			grenadePenalty = ini.GetValueFloat("GrenadePenalty", "SPEED PENALTIES", 0f) / 100f;
			molotovPenalty = ini.GetValueFloat("MolotovPenalty", "SPEED PENALTIES", 0f) / 100f;
			otherThrownPenalty = ini.GetValueFloat("OtherThrownPenalty", "SPEED PENALTIES", 0f) / 100f;
			knifePenalty = ini.GetValueFloat("KnifePenalty", "SPEED PENALTIES", 0f) / 100f;
			batPenalty = ini.GetValueFloat("BatPenalty", "SPEED PENALTIES", 0f) / 100f;
			otherMeleePenalty = ini.GetValueFloat("OtherMeleePenalty", "SPEED PENALTIES", 0f) / 100f;
			pistolRoundPenalty = ini.GetValueFloat("PistolRoundPenalty", "SPEED PENALTIES", 0f) / 100f;
			shotgunShellPenalty = ini.GetValueFloat("ShotgunShellPenalty", "SPEED PENALTIES", 0f) / 100f;
			smgRoundPenalty = ini.GetValueFloat("SMGRoundPenalty", "SPEED PENALTIES", 0f) / 100f;
			rifleRoundPenalty = ini.GetValueFloat("RifleRoundPenalty", "SPEED PENALTIES", 0f) / 100f;
			sniperRoundPenalty = ini.GetValueFloat("SniperRoundPenalty", "SPEED PENALTIES", 0f) / 100f;
			rocketPenalty = ini.GetValueFloat("RocketPenalty", "SPEED PENALTIES", 0f) / 100f;
			armorPenalty = ini.GetValueFloat("ArmorPenalty", "SPEED PENALTIES", 0f) / 100f;
			thousandDollarPenalty = ini.GetValueFloat("ThousandDollarPenalty", "SPEED PENALTIES", 0f) / 100f;

			// With no bag models the bag feature is switched off and the constructor stops here,
			// leaving every bag field and both cash thresholds at their zero value.
			if (Game.LocalPlayer.Skin.Component.Bags.AvailableModels < 1)
			{
				useWeaponBag = false;
				return;
			}

			if (useWeaponBag)
			{
				// Each integer becomes a BagType by a plain cast, so the number in the INI must
				// match the enum's underlying values.
				pistolBag = (BagType)ini.GetValueInteger("PistolBag", "BAGS", 0);
				shotgunBag = (BagType)ini.GetValueInteger("ShotgunBag", "BAGS", 0);
				smgBag = (BagType)ini.GetValueInteger("SMGBag", "BAGS", 0);
				rifleBag = (BagType)ini.GetValueInteger("RifleBag", "BAGS", 0);
				sniperBag = (BagType)ini.GetValueInteger("SniperBag", "BAGS", 0);
				rocketBag = (BagType)ini.GetValueInteger("RocketBag", "BAGS", 0);
				thrownWeaponBag = (BagType)ini.GetValueInteger("ThrownWeaponBag", "BAGS", 0);
				knifeBag = (BagType)ini.GetValueInteger("KnifeBag", "BAGS", 0);
				batBag = (BagType)ini.GetValueInteger("BatBag", "BAGS", 0);
				otherMeleeBag = (BagType)ini.GetValueInteger("OtherMeleeBag", "BAGS", 0);
				// Both thresholds default to 1000000000, so without an INI value the player needs
				// that much cash before cash alone selects a bag.
				backpackCashAmount = ini.GetValueInteger("BackpackCashAmount", "BAGS", 1000000000);
				duffelCashAmount = ini.GetValueInteger("DuffelCashAmount", "BAGS", 1000000000);

				// With fewer than 3 models the backpack is taken out of use: its cash threshold
				// goes back to the default and every category set to Backpack becomes Duffel.
				// PlayerBag writes model index 3 for a backpack and 1 for a duffel.
				if (Game.LocalPlayer.Skin.Component.Bags.AvailableModels < 3)
				{
					backpackCashAmount = 1000000000;

					if (pistolBag == BagType.Backpack) pistolBag = BagType.Duffel;
					if (shotgunBag == BagType.Backpack) shotgunBag = BagType.Duffel;
					if (smgBag == BagType.Backpack) smgBag = BagType.Duffel;
					if (rifleBag == BagType.Backpack) rifleBag = BagType.Duffel;
					if (sniperBag == BagType.Backpack) sniperBag = BagType.Duffel;
					if (rocketBag == BagType.Backpack) rocketBag = BagType.Duffel;
					if (thrownWeaponBag == BagType.Backpack) thrownWeaponBag = BagType.Duffel;
					if (knifeBag == BagType.Backpack) knifeBag = BagType.Duffel;
					if (batBag == BagType.Backpack) batBag = BagType.Duffel;
					if (otherMeleeBag == BagType.Backpack) otherMeleeBag = BagType.Duffel;
				}
			}
		}
	}
}
