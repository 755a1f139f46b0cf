/*
 * Each half-second tick slows the player's movement animation by a weight penalty summed from
 * carried weapons, ammo, armor and cash, optionally offset by a hurry boost that drains an
 * adrenaline meter, and the meter is drawn under the radar while it is not full. A key press drops
 * the held weapon as a world pickup: DropWeapon searches ahead of the ped for ground flat enough
 * using PositionCheck, whose GetRotAngle measures the slope, then places a WeapPickup and strips
 * the weapon. Dropped pickups live in a shared list that each tick ages, prunes after a minute
 * unless marked permanent, and moves into the player's room when within 100 units.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GTA;
using GTA.Native;
using System.Collections.Generic;

namespace WeaponWeightPickups
{
    public class Main : Script
    {
        /// <summary>
        /// Lifetime in seconds of a dropped pickup; pickups age once per tick, so it is doubled
        /// into ticks to match the 500 ms Interval.
        /// </summary>
        const int PRUNE_PICKUP_SECS = 60;

        Ped pc;
        Adrenaline adren = new Adrenaline();
        PlayerBag bag = new PlayerBag();
        /// <summary>
        /// Pickups dropped since load, oldest first; the last entry is always the most recent drop,
        /// which DeleteLastPickup and DropPermanentWeapon rely on.
        /// </summary>
        List<WeapPickup> weapPickupList = new List<WeapPickup>();
        /// <summary>
        /// Static settings read by the handlers for keys, toggles and penalty values.
        /// </summary>
        public static Settings INI = new Settings();

        public Main()
        {
            // Ticks every 500 ms, so two ticks make a second; pickup ages are counted in these
            // half-second ticks.
            Interval = 500;
            Tick += new EventHandler(Main_Tick);
            KeyDown += new GTA.KeyEventHandler(Main_KeyDown);
            PerFrameDrawing += new GraphicsEventHandler(Main_PerFrameDrawing); 

            // Cached once; most later code uses this ped reference.
            pc = Player.Character;
        }

        public void Main_Tick(object sender, EventArgs e)
        {
            // A player who is not alive and well loses the bag and gets a full meter, and no speed
            // is applied that tick.
            if (!pc.isAliveAndWell)
            {
                bag.Clear();
                adren.Fill();
                return;
            }
            else if (!adren.IsDraining && !adren.IsFull)
            {
                // Regeneration runs before the vehicle check, so the meter refills while seated or
                // ragdolled too.
                adren.Regenerate();
            }

            // Speed, pickup pruning and room updates are all skipped while seated or ragdolled, so
            // pickup ages pause then as well.
            if (pc.isSittingInVehicle() || pc.isRagdoll)
            {
                return;
            }
                
            float moveAnimSpeedMultiplier = 1f;

            if (isKeyPressed(INI.HurryKey) && INI.UseHurry)
            {
                moveAnimSpeedMultiplier += GetHurryBoost();
            }
            if (INI.UseWeaponBag)
            {
                bag.Update();
            }

            // Order matters: the boost is added before penalties are subtracted, and
            // SetMovementSpeed clamps the combined result; e.g. boost 0.2 and penalties 0.5 give
            // 0.7.
            moveAnimSpeedMultiplier -= GetSpeedPenalties();
            SetMovementSpeed(moveAnimSpeedMultiplier);
            PruneWeapPickups();
            UpdatePickupRooms();
        }

        private float GetHurryBoost()
        {
            float boost = INI.HurrySpeedBoost;

            if (!Game.isGameKeyPressed(GameKey.Crouch))
            {
                // Hurrying gives no boost once the bar drops below half a second's drain, but it
                // keeps draining while the key is held. Crouching gives neither boost nor drain.
                if (adren.Amount < (INI.AdrenDrainPerSec / 2))
                {
                    // For example, an AdrenDrainPerSec of 20 puts the cutoff at 10, so any amount
                    // under 10 yields zero boost.
                    boost = 0f;
                }
                adren.Drain();
            }
            else
            {
                boost = 0f;
            }

            return boost;
        }

        private float GetSpeedPenalties()
        {
            // Each firearm class present adds a base penalty plus a per-round cost; e.g. a handgun
            // with 30 rounds adds PistolPenalty + 30 × PistolRoundPenalty.
            float penalties = 0;
            int rounds;
            int money = Player.Money;

            if (pc.Weapons.AnyHandgun.isPresent)
            {
                rounds = pc.Weapons.AnyHandgun.Ammo;
                penalties += INI.PistolPenalty + (INI.PistolRoundPenalty * rounds);
            }
            if (pc.Weapons.AnyShotgun.isPresent)
            {
                rounds = pc.Weapons.AnyShotgun.Ammo;
                penalties += INI.ShotgunPenalty + (INI.ShotgunShellPenalty * rounds);
            }
            if (pc.Weapons.AnySMG.isPresent)
            {
                rounds = pc.Weapons.AnySMG.Ammo;
                penalties += INI.SMGPenalty + (INI.SMGRoundPenalty * rounds);
            }
            if (pc.Weapons.AnyAssaultRifle.isPresent)
            {
                rounds = pc.Weapons.AnyAssaultRifle.Ammo;
                penalties += INI.RiflePenalty + (INI.RifleRoundPenalty * rounds);
            }
            if (pc.Weapons.AnySniperRifle.isPresent)
            {
                rounds = pc.Weapons.AnySniperRifle.Ammo;
                penalties += INI.SniperPenalty + (INI.SniperRoundPenalty * rounds);
            }
            if (pc.Weapons.AnyHeavyWeapon.isPresent)
            {
                rounds = pc.Weapons.AnyHeavyWeapon.Ammo;
                penalties += INI.RocketLauncherPenalty + (INI.RocketPenalty * rounds);
            }
            // Only one thrown type counts: grenades win over molotovs, which win over any other
            // thrown weapon, and these cost per item with no base penalty.
            if (pc.Weapons.Grenades.isPresent)
            {
                rounds = pc.Weapons.Grenades.Ammo;
                penalties += INI.GrenadePenalty * rounds;
            }
            else if (pc.Weapons.MolotovCocktails.isPresent)
            {
                rounds = pc.Weapons.MolotovCocktails.Ammo;
                penalties += INI.MolotovPenalty * rounds;
            }
            else if (pc.Weapons.AnyThrown.isPresent)
            {
                rounds = pc.Weapons.AnyThrown.Ammo;
                penalties += INI.OtherThrownPenalty * rounds;
            }
            // Likewise only one melee weapon is charged, as a flat penalty with no ammo term.
            if (pc.Weapons.Knife.isPresent)
            {
                penalties += INI.KnifePenalty;
            }
            else if (pc.Weapons.BaseballBat.isPresent)
            {
                penalties += INI.BatPenalty;
            }
            else if (pc.Weapons.AnyMelee.isPresent)
            {
                penalties += INI.OtherMeleePenalty;
            }
            // Armor is a flat penalty whatever its amount.
            if (pc.Armor > 0)
            {
                penalties += INI.ArmorPenalty;
            }
            if (money >= 1000)
            {
                // Integer division counts whole thousands, so $2,999 is charged as 2 thousands and
                // $999 as none.
                penalties += INI.ThousandDollarPenalty * (money / 1000);
            }

            return penalties;
        }

        private void SetMovementSpeed(float multiplier)
        {
            // Caps the slowdown at MaxTotalPenalty; e.g. with a cap of 0.5, a multiplier of 0.3
            // (slowdown 0.7) becomes 0.5. A boosted multiplier above 1 is never capped.
            if (1f - multiplier > INI.MaxTotalPenalty)
            {
                multiplier = 1f - INI.MaxTotalPenalty;
            }
            // Keeps the value positive, e.g. when the cap is 1 or more, so the native always gets
            // a tiny nonzero speed.
            if (multiplier <= 0)
            {
                multiplier = 0.0001f;
            }

            Function.Call("SET_CHAR_MOVE_ANIM_SPEED_MULTIPLIER", pc, multiplier);
        }

        public void Main_PerFrameDrawing(object sender, GraphicsEventArgs e)
        {
            // Hidden when the option is off, the meter is full, or the player is seated in a
            // vehicle.
            if (!INI.ShowAdrenalineBar || adren.IsFull || pc.isSittingInVehicle())
                return;

            RectangleF radar = e.Graphics.GetRadarRectangle(FontScaling.FontSize);
            float height = radar.Height * 0.07f;
            float width = radar.Width;
            // x sits at the radar's horizontal middle, so rectangles are placed by their centre;
            // the INI offsets shift the whole bar.
            float x = INI.AdrenBarPositionX + radar.X + (radar.Width * 0.50f);
            float y = INI.AdrenBarPositionY + radar.Bottom + (radar.Height * 0.10f);
            float margin = radar.Height * 0.025f;

            e.Graphics.DrawRectangle(x, y, width, height, Color.Black); // Draw background
            // Shrinking by the margin leaves a thin border of the black background visible around
            // the track.
            height -= margin;
            width -= margin;
            e.Graphics.DrawRectangle(x, y, width, height, adren.IsEmpty ? Color.Red : Color.FromArgb(33, 33, 33)); // Draw track

            // Amount is scaled as a percentage of the track; e.g. 50 gives half the track width.
            width *= adren.Amount / 100f;
            // Moves the fill's centre left by half the unfilled width so its left edge lines up
            // with the track's; at 100 the shift is zero.
            x -= (radar.Width - (width + margin)) / 2;
            e.Graphics.DrawRectangle(x, y, width, height, Color.White); // Draw amount
        }

        public void Main_KeyDown(object sender, GTA.KeyEventArgs e)
        {
            // No drop, armor or delete actions work from inside a vehicle.
            if (Player.Character.isInVehicle())
            {
                return;
            }
            if (e.Key == INI.DropWeaponKey && INI.UseWeaponDrop)
            {
                // Unarmed and the fire extinguisher cannot be dropped; with either held, the drop
                // key handles armor instead.
                if (pc.Weapons.Current != Weapon.Unarmed && 
                    pc.Weapons.Current != Weapon.Weapon_FIREEXTINGUISHER)
                {
                    // The modifier makes the drop permanent, so pruning never removes that pickup.
                    if (isKeyPressed(INI.ModifierKey))
                    {
                        if (DropPermanentWeapon()) Game.DisplayText("Placed permanent pickup.", 3000);
                    }
                    else DropWeapon();
                }
                else if (pc.Armor > 0)
                {
                    if (isKeyPressed(INI.ModifierKey))
                    {
                        pc.Armor = 0;
                        Game.DisplayText("Armor removed.", 3000);
                    }
                    else
                    {
                        // Without the modifier, armor is never removed; the message only says how.
                        Game.DisplayText("Must hold modifier key to remove armor permanently.", 3000);
                    }
                }
            }
            else if (e.Key == INI.DeletePickupKey &&
                isKeyPressed(INI.ModifierKey) && INI.UseWeaponDrop)
            {
                // Guards DeleteLastPickup, which indexes the last entry and needs a nonempty list.
                if (weapPickupList.Count > 0)
                {
                    DeleteLastPickup();
                    Game.DisplayText("Deleted most recently placed weapon pickup.", 3500);
                }
                else
                {
                    Game.DisplayText("No pickups placed since load.");
                }
            }
        }

        /// <summary>
        /// Pairs a placed pickup with its age in ticks; PruneWeapPickups increments Age and deletes
        /// the pickup when it reaches 120.
        /// </summary>
        public class WeapPickup
        {
            public Pickup Pickup;
            public int Age;

            public WeapPickup(Weapon weap, int ammo, Vector3 pos, Vector3 rotation)
            {
                // Lifts the spawn point slightly above the ground point found by DropWeapon.
                Vector3 offset = new Vector3(0, 0, 0.02f);
                Pickup = Pickup.CreateWeaponPickup(pos + offset, weap, ammo, rotation);
                Age = 0;
            }
        }

        private void UpdatePickupRooms()
        {
            foreach (WeapPickup weapPickup in weapPickupList)
            {
                if (Exists(weapPickup) && weapPickup.Pickup.CurrentRoom != pc.CurrentRoom)
                {
                    // Only pickups within 100 units are moved into the player's current room;
                    // farther ones keep their room.
                    if (weapPickup.Pickup.Position.DistanceTo(pc.Position) <= 100f)
                    {
                        weapPickup.Pickup.CurrentRoom = pc.CurrentRoom;
                    }
                }
            }
        }

        private void PruneWeapPickups()
        {
            // Walks backwards so removing an entry does not shift the ones still to visit.
            for (int i = weapPickupList.Count - 1; i >= 0; i--)
            {
                // Entries whose pickup no longer exists are dropped from the list without aging.
                if (!Exists(weapPickupList[i].Pickup))
                {
                    weapPickupList.Remove(weapPickupList[i]);
                }
                else if ((++weapPickupList[i].Age) == PRUNE_PICKUP_SECS * 2)
                {
                    weapPickupList[i].Pickup.Delete();
                    weapPickupList.Remove(weapPickupList[i]);
                }
            }
        }

        private void DeleteLastPickup()
        {
            int idx = weapPickupList.Count - 1;

            weapPickupList[idx].Pickup.Delete();
            weapPickupList.Remove(weapPickupList[idx]);
        }

        private bool DropWeapon()
        {
            try
            {
                // The search starts 1.6 units in front of the ped, with a -90 degree X rotation as
                // the base pose.
                Vector3 offset = new Vector3(0f, 1.6f, 0f);
                Vector3 rotation = new Vector3(-90f, 0f, 0f);
                // The first candidate is tested without jitter; later candidates are recomputed at
                // the end of each failed try.
                PositionCheck check = new PositionCheck(pc, pc.GetOffsetPosition(offset).ToGround());
                float maxZDistance = 1.7f;
                float maxXAngle = 15f;
                float maxYAngle = 10f;
                bool found = false;
                bool rotated = false;

                // Up to 100 candidates are tried; besides the height and angle limits, the test
                // rejects any point nearer the ped than the current forward offset, and a 999
                // angle from GetRotAngle always fails.
                for (int i = 0; !found && i < 100; i++)
                {
                    if (check.zDistance <= maxZDistance &&
                        Math.Abs(check.xRotAngle) <= maxXAngle &&
                        Math.Abs(check.yRotAngle) <= maxYAngle &&
                        check.position.DistanceTo(pc.Position) >= offset.Y)
                    {
                        found = true;
                    }
                    else
                    {
                        // Search phases: candidates tested from i=27 are turned 90 degrees at 1.85
                        // units; from i=52 they return unturned to 1.6 with limits loosened to 30
                        // and 20 degrees; from i=77 the turn and 1.85 reach come back with the
                        // loose limits kept.
                        if (i == 26 || i == 76)
                        {
                            rotation.Z = 90f;
                            offset.Y += 0.25f;
                            rotated = true;
                        }
                        else if (i == 51)
                        {
                            rotation.Z = 0f;
                            offset.Y -= 0.25f;
                            rotated = false;
                            maxXAngle = 30f;
                            maxYAngle = 20f;
                        }

                        // Each retry jitters the ground point within 0.15 units of the offset, so
                        // repeated tries sample nearby spots.
                        check.position = pc.GetOffsetPosition(offset).Around(0.15f).ToGround();
                        // The height gap is measured against a point 0.5 below the ped's position,
                        // as in the constructor.
                        check.zDistance = Math.Abs(check.position.Z - (pc.Position.Z - 0.5f));
                        if (rotated)
                        {
                            // A turned pickup measures width and length along swapped axes.
                            check.SetRotatedAngles();
                        }
                        else
                        {
                            check.xRotAngle = check.GetRotAngle(check.weapWidth, "x");
                            check.yRotAngle = check.GetRotAngle(check.weapLength, "y");
                        }
                    }
                }

                if (!found)
                {
                    Game.DisplayText("Find a more level area", 3000);
                    return false;
                }

                Weapon weap = pc.Weapons.Current;
                // Places the pickup at the midpoint of the span sampled by the last GetRotAngle
                // call rather than at the jittered point.
                check.position = check.linearInterp;
                if (rotated)
                {
                    // In the turned pose the Y tilt comes from the x-axis measurement, whose sign
                    // rule is the opposite of the y-axis one, so it is flipped.
                    check.yRotAngle = -check.yRotAngle;
                }
                rotation += new Vector3(check.xRotAngle, check.yRotAngle, 0f);

                // Ammo is read before Remove, and the new entry becomes the list's last, which the
                // next line and DropPermanentWeapon use.
                weapPickupList.Add(new WeapPickup(weap, pc.Weapons.Current.Ammo, check.position, rotation));
                weapPickupList[weapPickupList.Count - 1].Pickup.CurrentRoom = pc.CurrentRoom;
                pc.Weapons.Current.Remove();
                // Non-melee weapons also have their ammo zeroed after removal.
                if (pc.Weapons.FromType(weap).Slot != WeaponSlot.Melee)
                {
                    pc.Weapons.FromType(weap).Ammo = 0;
                }
                // Switches the ped to weapon 0 after the drop.
                Function.Call("SET_CURRENT_CHAR_WEAPON", pc, 0, 1);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure during the search or placement is reported and returns false, so
                // DropPermanentWeapon applies no permanent mark.
                Game.Console.Print("WeaponWeight error! " + ex);
                Game.DisplayText("WeaponWeight error! See console.");
                return false;
            }
        }

        private bool DropPermanentWeapon()
        {
            if (DropWeapon())
            {
                // Age 121 is already past the 120-tick match in PruneWeapPickups, so this pickup
                // is never aged out; the delete key can still remove it.
                weapPickupList[weapPickupList.Count - 1].Age = PRUNE_PICKUP_SECS * 2 + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Holds one candidate spot and its slope angles for DropWeapon, which overwrites the
        /// public fields directly between tries.
        /// </summary>
        public class PositionCheck
        {
            public Vector3 position;
            /// <summary>
            /// Midpoint of the two ground samples, overwritten by every GetRotAngle call that
            /// reaches the sampling, even one that then returns 999.
            /// </summary>
            public Vector3 linearInterp;
            public float weapWidth;
            public float weapLength;
            public float zDistance;
            public float xRotAngle;
            public float yRotAngle;

            public PositionCheck(Ped pc, Vector3 pos)
            {
                GetWeapDimensions(pc);
                position = pos;
                // Vertical gap from the candidate to a point 0.5 below the ped's position.
                zDistance = Math.Abs(position.Z - (pc.Position.Z - 0.5f));
                xRotAngle = GetRotAngle(weapWidth, "x");
                yRotAngle = GetRotAngle(weapLength, "y");
            }

            public void GetWeapDimensions(Ped pc)
            {
                // Melee models use X as width and Z as length; other weapons swap the two.
                if (pc.Weapons.Current.Slot == WeaponSlot.Melee)
                {
                    weapWidth = Model.GetWeaponModel(pc.Weapons.Current).GetDimensions().X;
                    weapLength = Model.GetWeaponModel(pc.Weapons.Current).GetDimensions().Z;
                }
                else
                {
                    weapWidth = Model.GetWeaponModel(pc.Weapons.Current).GetDimensions().Z;
                    weapLength = Model.GetWeaponModel(pc.Weapons.Current).GetDimensions().X;
                }
            }

            // Returns angle between dimension*0.5 and weapon center
            // measured from the perpendicular vector of the weapon
            //
            // x---x
            // | O |
            // x---x
            // x-A      A = angle
            public float GetRotAngle(float dimension, string rotationAxis)
            {
                Vector3 vecPc, vecOff, vecGround;
                int angleMultiplier = 1;
                double sideC, sideB, sideA;

                switch (rotationAxis)
                {
                    case "x":
                    case "X":
                        // Samples the ground half a dimension either side along world Y; these
                        // offsets ignore the ped's heading.
                        vecPc = (position + new Vector3(0f, dimension / 2, 0f)).ToGround();
                        vecOff = (position + new Vector3(0f, -(dimension / 2), 0f)).ToGround();
                        // The sign records which end is higher, so the tilt direction survives the
                        // unsigned acos.
                        if (vecPc.Z < vecOff.Z)
                        {
                            angleMultiplier = -1;
                        }
                        break;

                    case "y":
                    case "Y":
                        vecPc = (position + new Vector3(dimension / 2, 0f, 0f)).ToGround();
                        vecOff = (position + new Vector3(-(dimension / 2), 0f, 0f)).ToGround();
                        if (vecPc.Z > vecOff.Z)
                        {
                            angleMultiplier = -1;
                        }
                        break;

                    default:
                        // Unknown axis names return 999, which fails every angle limit.
                        return 999.0f;
                }

                // Interpolated position
                linearInterp = Vector3.Lerp(vecPc, vecOff, 0.5f);
                // Either sample more than 0.15 above or below the candidate rejects it with 999,
                // so uneven ground under one end is refused.
                if (Math.Abs(vecPc.Z - position.Z) > 0.15f || Math.Abs(vecOff.Z - position.Z) > 0.15f)
                {
                    return 999.0f;
                }

                // Horizontal vector
                vecGround = new Vector3(vecPc.X, vecPc.Y, vecOff.Z);

                // Right triangle: sideC joins the two ground points, sideB is horizontal and sideA
                // vertical; e.g. ends 0.4 apart horizontally and 0.1 in height give sideC ≈ 0.412
                // and cosine ≈ 0.970, about 14 degrees, which fails the 10-degree Y limit but
                // passes 15 on X.
                sideC = vecPc.DistanceTo(vecOff);
                sideB = vecOff.DistanceTo(vecGround);
                sideA = vecGround.DistanceTo(vecPc);

                // The law of cosines gives the tilt angle between the ground-to-ground span and
                // the horizontal, converted to degrees, the unit of the 15/10 and 30/20 limits.
                return (float)(angleMultiplier * 180 / Math.PI * (Math.Acos(
                       (Math.Pow(sideC, 2) + Math.Pow(sideB, 2) - Math.Pow(sideA, 2)) /
                       (2 * sideC * sideB))));
            }

            public void SetRotatedAngles()
            {
                // For the turned pose, width is measured along world X and length along world Y.
                xRotAngle = GetRotAngle(weapWidth, "y");
                yRotAngle = GetRotAngle(weapLength, "x");
            }
        }
    }
}
