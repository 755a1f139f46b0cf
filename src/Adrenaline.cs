/*
 * Tracks a stamina amount from 0 to 100 that starts full, loses a configured drain per Drain call
 * while the player moves fast horizontally, and gains a configured amount per Regenerate call,
 * with a bonus when nearly still. Reading IsDraining clears its flag, so only the first read after
 * a decrease returns true.
 */
using System;
using GTA;
using GTA.Native;

namespace WeaponWeightPickups
{
	public class Adrenaline
	{
		private const int MAX_AMOUNT = 100;
		private const float DRAIN_MIN_VEL = 6f;
		private const float REST_BONUS_MAX_VEL = 2.5f;
		private int amount;
		private bool isDraining;
		
		public int Amount
		{
			get { return amount; }
			private set
			{
				// Any decrease, including the drop to 0 in Drain, raises the flag; an increase or
				// an equal value clears it.
				isDraining = value < amount;
				
				// Only the top is clamped here, so 95 plus 10 becomes 100; Drain keeps the floor
				// at 0, for example 3 minus 5 becomes 0.
				if (value >= MAX_AMOUNT)
				{
					amount = MAX_AMOUNT;
					return;
				}
				
				amount = value;
			}
		}
		
		public bool IsDraining
		{
			get
			{
				if (isDraining)
				{
					isDraining = false;
					return true;
				}
				
				return false;
			}
		}
		
		public bool IsFull
		{
			get { return Amount == MAX_AMOUNT; }
		}
		
		public bool IsEmpty
		{
			get { return Amount == 0; }
		}
		
		public Adrenaline()
		{
			Fill();
		}
		
		public void Fill()
		{
			Amount = MAX_AMOUNT;
		}
		
		public void Drain()
		{
			// Stamina drains only above 6 units of speed. Below that, sprinting costs nothing. The
			// speed is the length of the horizontal velocity, whatever its direction.
			if (GetHorizontalSpeed() >= DRAIN_MIN_VEL)
			{
				var drain = Main.INI.AdrenDrainPerSec;
				
				if (Amount <= drain)
				{
					Amount = 0;
					return;
				}
				
				Amount -= drain;
			}
		}
		
		public void Regenerate()
		{
			var regen = Main.INI.AdrenRegenPerSec;
			
			if (GetHorizontalSpeed() <= REST_BONUS_MAX_VEL)
			{
				regen += Main.INI.AdrenRestingBonus;
			}
			
			Amount += regen;
		}
		
		private float GetHorizontalSpeed()
		{
			var playerChar = Game.LocalPlayer.Character;
			return (float)Math.Sqrt(playerChar.Velocity.X * playerChar.Velocity.X + playerChar.Velocity.Y * playerChar.Velocity.Y);
		}
	}
}
