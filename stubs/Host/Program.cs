// Stand-in of the game's script host: it creates WeaponWeightPickups.Main as the game does when it
// loads the script, then reads one command a line from standard input to set the player, hold and
// press keys and tick the script, and prints what the script shows and changes.
using System;
using System.Globalization;
using System.Windows.Forms;
using GTA;

namespace ScriptHostExample
{
	static class Program
	{
		static void Main()
		{
			WeaponWeightPickups.Main script = null;
			var player = StandInWorld.Player;
			var ped = player.Character;
			string line;

			while ((line = Console.ReadLine()) != null)
			{
				var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}

				Console.WriteLine("> " + line.Trim());

				if (script == null && (words[0] == "press" || words[0] == "tick"))
				{
					Console.WriteLine("Type start first.");
					continue;
				}

				try
				{
					switch (words[0])
					{
						case "bags": player.Skin.Component.Bags.AvailableModels = int.Parse(words[1]); break;
						case "start": script = new WeaponWeightPickups.Main(); break;
						case "money": player.Money = int.Parse(words[1]); break;
						case "armor": ped.Armor = int.Parse(words[1]); break;
						case "health": ped.Health = int.Parse(words[1]); break;
						case "velocity": ped.Velocity = new Vector3(Number(words[1]), Number(words[2]), 0f); break;
						case "position": Stand(ped, Number(words[1]), Number(words[2])); break;
						case "room": ped.CurrentRoom = int.Parse(words[1]); break;
						case "ground":
							StandInWorld.GroundA = Number(words[1]);
							StandInWorld.GroundB = Number(words[2]);
							StandInWorld.GroundC = Number(words[3]);
							Stand(ped, ped.Position.X, ped.Position.Y);
							break;
						case "vehicle": ped.InVehicle = words[1] == "on"; break;
						case "ragdoll": ped.isRagdoll = words[1] == "on"; break;
						case "crouch": StandInWorld.Crouching = words[1] == "on"; break;
						case "give": ped.Weapons.Give((Weapon)Enum.Parse(typeof(Weapon), words[1], true), int.Parse(words[2])); break;
						case "hold": StandInWorld.HeldKeys.Add(Key(words[1])); break;
						case "release": StandInWorld.HeldKeys.Remove(Key(words[1])); break;
						case "press": script.RaiseKeyDown(Key(words[1])); break;
						case "tick": Tick(script, words.Length > 1 ? int.Parse(words[1]) : 1); break;
						default: Console.WriteLine("Unknown command: " + words[0]); break;
					}
				}
				catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
				{
					Console.WriteLine("Could not read: " + line.Trim());
				}
			}
		}

		static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		static Keys Key(string word)
		{
			return (Keys)Enum.Parse(typeof(Keys), word, true);
		}

		static void Stand(Ped ped, float x, float y)
		{
			ped.Position = new Vector3(x, y, 0f).ToGround() + new Vector3(0f, 0f, 1f);
		}

		/// <summary>
		/// The real host raises Tick by itself every Interval milliseconds and PerFrameDrawing
		/// every frame; here both come only from the tick command, one drawing into a new Graphics
		/// after each tick, and only the last frame's rectangles are printed.
		/// </summary>
		static void Tick(WeaponWeightPickups.Main script, int count)
		{
			var graphics = new GTA.Graphics();

			for (int i = 0; i < count; i++)
			{
				script.RaiseTick();
				graphics = new GTA.Graphics();
				script.RaisePerFrameDrawing(graphics);
			}

			var ped = StandInWorld.Player.Character;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "speed {0:0.####}  bag {1}  armor {2}  weapon {3} ammo {4}",
				ped.MoveSpeedMultiplier, StandInWorld.Player.Skin.Component.Bags.ModelIndex, ped.Armor,
				ped.CurrentWeapon, ped.Weapons.Current.Ammo));

			foreach (var pickup in StandInWorld.Pickups)
			{
				Console.WriteLine("pickup {0} ammo {1} at {2} rotation {3} room {4}",
					pickup.Weapon, pickup.Ammo, pickup.Position, pickup.Rotation, pickup.CurrentRoom);
			}

			foreach (var drawn in graphics.Rectangles)
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "rectangle centre ({0:0.#}, {1:0.#}) size {2:0.#} x {3:0.#} {4}",
					drawn.Item1.X, drawn.Item1.Y, drawn.Item1.Width, drawn.Item1.Height, drawn.Item2.Name));
			}
		}
	}
}
