using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeaponWeightPickups.Tests
{
	/// <summary>
	/// Each test gets a new stand-in world and a Main started as the host starts it, with the ini
	/// below in scripts/ of a temporary working directory. Texts shown on screen go to Shown.
	/// </summary>
	public abstract class ScriptTest : IDisposable
	{
		protected const string Ini = "[FEATURES]\nUseHurry=true\nUseWeaponBag=true\nUseWeaponDrop=true\n" +
			"[HURRY]\nHurrySpeedBoost=20\nAdrenDrainPerSec=20\nAdrenRegenPerSec=4\nAdrenRestingBonus=6\n" +
			"[SPEED PENALTIES]\nPistolPenalty=2\nPistolRoundPenalty=0.1\nArmorPenalty=5\nThousandDollarPenalty=1\n" +
			"GrenadePenalty=1\nMolotovPenalty=2\nKnifePenalty=3\nBatPenalty=4\nOtherMeleePenalty=5\n" +
			"RocketLauncherPenalty=10\nRocketPenalty=10\n" +
			"[BAGS]\nPistolBag=1\nRifleBag=2\nKnifeBag=1\nBackpackCashAmount=5000\nDuffelCashAmount=20000\n";

		private readonly string oldDirectory = Directory.GetCurrentDirectory();
		private readonly TextWriter oldOut = Console.Out;
		private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		protected readonly StringWriter Shown = new StringWriter();
		protected Main Script;

		protected ScriptTest()
		{
			Directory.CreateDirectory(Path.Combine(directory, "scripts"));
			Directory.SetCurrentDirectory(directory);
			Console.SetOut(Shown);
			Start(Ini);
		}

		protected Ped Ped
		{
			get { return StandInWorld.Player.Character; }
		}

		protected void Start(string ini, int bagModels = 3)
		{
			StandInWorld.Reset();
			StandInWorld.Player.Skin.Component.Bags.AvailableModels = bagModels;
			File.WriteAllText(Path.Combine("scripts", "WeaponWeight_Pickups.ini"), ini);
			Main.INI = new Settings();
			Script = new Main();
		}

		protected void Tick(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				Script.RaiseTick();
			}
		}

		protected void Press(Keys key, bool modifier = false)
		{
			if (modifier) StandInWorld.HeldKeys.Add(Keys.Next);
			Script.RaiseKeyDown(key);
			StandInWorld.HeldKeys.Remove(Keys.Next);
		}

		protected GTA.Graphics Frame()
		{
			var graphics = new GTA.Graphics();
			Script.RaisePerFrameDrawing(graphics);
			return graphics;
		}

		/// <summary>
		/// The adrenaline meter as the bar shows it: the fill's share of the track, 100 with no bar.
		/// </summary>
		protected double Meter()
		{
			var drawn = Frame().Rectangles;
			return drawn.Count == 0 ? 100 : Math.Round(100 * drawn[2].Item1.Width / drawn[1].Item1.Width);
		}

		public void Dispose()
		{
			Console.SetOut(oldOut);
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(directory, true);
		}
	}
}
