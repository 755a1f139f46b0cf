// Stand-in of the game's world, not the real one: one local player, a flat or tilted ground, the
// pickups and the keys held, which a host or a test sets; and the two natives that src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace GTA
{
	public static class StandInWorld
	{
		public static Player Player;
		// The ground is the plane z = GroundA * x + GroundB * y + GroundC.
		public static float GroundA, GroundB, GroundC;
		public static List<Pickup> Pickups;
		public static HashSet<Keys> HeldKeys;
		public static bool Crouching;
		public static Random Random;

		static StandInWorld()
		{
			Reset();
		}

		public static void Reset()
		{
			Player = new Player();
			GroundA = GroundB = GroundC = 0f;
			Pickups = new List<Pickup>();
			HeldKeys = new HashSet<Keys>();
			Crouching = false;
			Random = new Random(1);
		}
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3 Lerp(Vector3 from, Vector3 to, float amount)
		{
			return new Vector3(from.X + (to.X - from.X) * amount, from.Y + (to.Y - from.Y) * amount,
				from.Z + (to.Z - from.Z) * amount);
		}

		public float DistanceTo(Vector3 other)
		{
			float x = X - other.X, y = Y - other.Y, z = Z - other.Z;
			return (float)Math.Sqrt(x * x + y * y + z * z);
		}

		/// <summary>
		/// A random point within radius of this one, at the same height.
		/// </summary>
		public Vector3 Around(float radius)
		{
			double angle = StandInWorld.Random.NextDouble() * 2 * Math.PI;
			double distance = Math.Sqrt(StandInWorld.Random.NextDouble()) * radius;
			return new Vector3(X + (float)(Math.Cos(angle) * distance), Y + (float)(Math.Sin(angle) * distance), Z);
		}

		public Vector3 ToGround()
		{
			return new Vector3(X, Y, StandInWorld.GroundA * X + StandInWorld.GroundB * Y + StandInWorld.GroundC);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
		}
	}

	public class Pickup
	{
		public Vector3 Position { get; private set; }
		public Vector3 Rotation { get; private set; }
		public Weapon Weapon { get; private set; }
		public int Ammo { get; private set; }
		public int CurrentRoom { get; set; }

		public static Pickup CreateWeaponPickup(Vector3 position, Weapon weapon, int ammo, Vector3 rotation)
		{
			var pickup = new Pickup { Position = position, Weapon = weapon, Ammo = ammo, Rotation = rotation };
			StandInWorld.Pickups.Add(pickup);
			return pickup;
		}

		public void Delete()
		{
			StandInWorld.Pickups.Remove(this);
		}
	}

	public class Model
	{
		private readonly Weapon weapon;

		private Model(Weapon weapon)
		{
			this.weapon = weapon;
		}

		public static Model GetWeaponModel(Weapon weapon)
		{
			return new Model(weapon);
		}

		/// <summary>
		/// Melee models are long along Z, the others along X.
		/// </summary>
		public Vector3 GetDimensions()
		{
			return CarriedWeapon.SlotOf(weapon) == WeaponSlot.Melee ? new Vector3(0.1f, 0.1f, 0.9f) : new Vector3(0.8f, 0.1f, 0.25f);
		}
	}
}

namespace GTA.Native
{
	public static class Function
	{
		public static void Call(string name, params object[] args)
		{
			var ped = (Ped)args[0];

			if (name == "SET_CHAR_MOVE_ANIM_SPEED_MULTIPLIER")
			{
				ped.MoveSpeedMultiplier = (float)args[1];
			}
			else if (name == "SET_CURRENT_CHAR_WEAPON")
			{
				ped.CurrentWeapon = (Weapon)(int)args[1];
			}
			else
			{
				throw new NotSupportedException(name);
			}
		}
	}
}
