// Stand-in of the game's script host (ScriptHookDotNet), not the real one: the script base class,
// its events and the game's screen, with only the members that src/ calls, plus a way for a host
// to raise the events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GTA
{
	public delegate void KeyEventHandler(object sender, KeyEventArgs e);
	public delegate void GraphicsEventHandler(object sender, GraphicsEventArgs e);

	public enum GameKey
	{
		Crouch
	}

	public enum FontScaling
	{
		FontSize
	}

	public class KeyEventArgs : EventArgs
	{
		public Keys Key { get; private set; }

		public KeyEventArgs(Keys key)
		{
			Key = key;
		}
	}

	public class GraphicsEventArgs : EventArgs
	{
		public Graphics Graphics { get; private set; }

		public GraphicsEventArgs(Graphics graphics)
		{
			Graphics = graphics;
		}
	}

	/// <summary>
	/// One frame's drawing: it keeps each rectangle drawn (x and y are its centre).
	/// </summary>
	public class Graphics
	{
		public readonly List<Tuple<RectangleF, Color>> Rectangles = new List<Tuple<RectangleF, Color>>();

		public RectangleF GetRadarRectangle(FontScaling scaling)
		{
			return new RectangleF(40f, 560f, 200f, 140f);
		}

		public void DrawRectangle(float x, float y, float width, float height, Color color)
		{
			Rectangles.Add(Tuple.Create(new RectangleF(x, y, width, height), color));
		}
	}

	public abstract class Script
	{
		public int Interval { get; set; }
		public event EventHandler Tick;
		public event KeyEventHandler KeyDown;
		public event GraphicsEventHandler PerFrameDrawing;

		public Player Player
		{
			get { return Game.LocalPlayer; }
		}

		public bool isKeyPressed(Keys key)
		{
			return StandInWorld.HeldKeys.Contains(key);
		}

		public bool Exists(object thing)
		{
			var pickup = thing as Pickup;
			return pickup != null ? StandInWorld.Pickups.Contains(pickup) : thing != null;
		}

		public void RaiseTick()
		{
			if (Tick != null) Tick(this, EventArgs.Empty);
		}

		public void RaiseKeyDown(Keys key)
		{
			if (KeyDown != null) KeyDown(this, new KeyEventArgs(key));
		}

		public void RaisePerFrameDrawing(Graphics graphics)
		{
			if (PerFrameDrawing != null) PerFrameDrawing(this, new GraphicsEventArgs(graphics));
		}
	}

	/// <summary>
	/// Texts that the game would show on screen are written to standard output.
	/// </summary>
	public static class Game
	{
		public static Player LocalPlayer
		{
			get { return StandInWorld.Player; }
		}

		public static bool isGameKeyPressed(GameKey key)
		{
			return key == GameKey.Crouch && StandInWorld.Crouching;
		}

		public static void DisplayText(string text)
		{
			System.Console.WriteLine(text);
		}

		public static void DisplayText(string text, int duration)
		{
			DisplayText(text);
		}

		public static class Console
		{
			public static void Print(string text)
			{
				System.Console.WriteLine(text);
			}
		}
	}
}
