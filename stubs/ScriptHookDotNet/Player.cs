// Stand-in of the game's player, character and weapons, not the real ones: only the members that
// src/ calls, plus the setters that a host or a test needs to put the player in a state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GTA
{
	public enum Weapon
	{
		Unarmed,
		Knife,
		BaseballBat,
		PoolCue,
		Grenade,
		Molotov,
		Pistol,
		Shotgun,
		SMG,
		AssaultRifle,
		SniperRifle,
		RocketLauncher,
		Weapon_FIREEXTINGUISHER
	}

	public enum WeaponSlot
	{
		Unarmed,
		Melee,
		Thrown,
		Handgun,
		Shotgun,
		SMG,
		Rifle,
		Sniper,
		Heavy,
		Special
	}

	public class Player
	{
		public Ped Character { get; private set; }
		public int Money { get; set; }
		public Skin Skin { get; private set; }

		public Player()
		{
			Character = new Ped();
			Skin = new Skin();
		}
	}

	public class Skin
	{
		public readonly SkinComponents Component = new SkinComponents();
	}

	public class SkinComponents
	{
		public readonly SkinComponent Bags = new SkinComponent { AvailableModels = 3 };
	}

	public class SkinComponent
	{
		public int ModelIndex { get; set; }
		public int AvailableModels { get; set; }
	}

	public class Ped
	{
		public int Health = 100;
		public bool InVehicle;
		public float MoveSpeedMultiplier = 1f;
		public Weapon CurrentWeapon;

		public int Armor { get; set; }
		public bool isRagdoll { get; set; }
		// The character's centre, 1 above the ground under it.
		public Vector3 Position { get; set; }
		public Vector3 Velocity { get; set; }
		public int CurrentRoom { get; set; }
		public WeaponCollection Weapons { get; private set; }

		public Ped()
		{
			Position = new Vector3(0f, 0f, 1f);
			Weapons = new WeaponCollection(this);
		}

		public bool isAliveAndWell
		{
			get { return Health > 0; }
		}

		public bool isInVehicle()
		{
			return InVehicle;
		}

		public bool isSittingInVehicle()
		{
			return InVehicle;
		}

		/// <summary>
		/// The character faces +Y, so the offset is added as it is.
		/// </summary>
		public Vector3 GetOffsetPosition(Vector3 offset)
		{
			return Position + offset;
		}
	}

	/// <summary>
	/// The weapons carried, one a slot. Ammo is kept for each weapon type, also after it is removed.
	/// </summary>
	public class WeaponCollection
	{
		private readonly Ped owner;
		internal readonly HashSet<Weapon> Carried = new HashSet<Weapon>();
		internal readonly Dictionary<Weapon, int> AmmoOf = new Dictionary<Weapon, int>();

		public WeaponCollection(Ped owner)
		{
			this.owner = owner;
		}

		public CarriedWeapon AnyHandgun { get { return InSlot(WeaponSlot.Handgun); } }
		public CarriedWeapon AnyShotgun { get { return InSlot(WeaponSlot.Shotgun); } }
		public CarriedWeapon AnySMG { get { return InSlot(WeaponSlot.SMG); } }
		public CarriedWeapon AnyAssaultRifle { get { return InSlot(WeaponSlot.Rifle); } }
		public CarriedWeapon AnySniperRifle { get { return InSlot(WeaponSlot.Sniper); } }
		public CarriedWeapon AnyHeavyWeapon { get { return InSlot(WeaponSlot.Heavy); } }
		public CarriedWeapon AnyThrown { get { return InSlot(WeaponSlot.Thrown); } }
		public CarriedWeapon AnyMelee { get { return InSlot(WeaponSlot.Melee); } }
		public CarriedWeapon Knife { get { return FromType(Weapon.Knife); } }
		public CarriedWeapon BaseballBat { get { return FromType(Weapon.BaseballBat); } }
		public CarriedWeapon Grenades { get { return FromType(Weapon.Grenade); } }
		public CarriedWeapon MolotovCocktails { get { return FromType(Weapon.Molotov); } }
		public CarriedWeapon Current { get { return FromType(owner.CurrentWeapon); } }

		public CarriedWeapon FromType(Weapon type)
		{
			return new CarriedWeapon(this, type);
		}

		/// <summary>
		/// Gives a weapon in place of the one in its slot, with its ammo, and makes it the current one.
		/// </summary>
		public void Give(Weapon type, int ammo)
		{
			Carried.RemoveWhere(w => CarriedWeapon.SlotOf(w) == CarriedWeapon.SlotOf(type));
			Carried.Add(type);
			AmmoOf[type] = ammo;
			owner.CurrentWeapon = type;
		}

		private CarriedWeapon InSlot(WeaponSlot slot)
		{
			var types = Enum.GetValues(typeof(Weapon)).Cast<Weapon>().Where(w => CarriedWeapon.SlotOf(w) == slot);
			return FromType(types.OrderBy(w => !Carried.Contains(w)).First());
		}
	}

	public class CarriedWeapon
	{
		private static readonly WeaponSlot[] slots =
		{
			WeaponSlot.Unarmed, WeaponSlot.Melee, WeaponSlot.Melee, WeaponSlot.Melee, WeaponSlot.Thrown, WeaponSlot.Thrown,
			WeaponSlot.Handgun, WeaponSlot.Shotgun, WeaponSlot.SMG, WeaponSlot.Rifle, WeaponSlot.Sniper, WeaponSlot.Heavy,
			WeaponSlot.Special
		};
		private readonly WeaponCollection weapons;
		public readonly Weapon Type;

		public CarriedWeapon(WeaponCollection weapons, Weapon type)
		{
			this.weapons = weapons;
			Type = type;
		}

		public static WeaponSlot SlotOf(Weapon type)
		{
			return slots[(int)type];
		}

		public bool isPresent
		{
			get { return weapons.Carried.Contains(Type); }
		}

		public int Ammo
		{
			get
			{
				int ammo;
				return weapons.AmmoOf.TryGetValue(Type, out ammo) ? ammo : 0;
			}
			set { weapons.AmmoOf[Type] = value; }
		}

		public WeaponSlot Slot
		{
			get { return SlotOf(Type); }
		}

		public void Remove()
		{
			weapons.Carried.Remove(Type);
		}

		public static implicit operator Weapon(CarriedWeapon weapon)
		{
			return weapon.Type;
		}
	}
}
