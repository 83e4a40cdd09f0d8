/*
 * Arms a one-entry countdown when a save finishes loading. On each game tick it decrements that
 * countdown, and when it hits zero while the game is playing it clears the portrait cache and
 * marks the graphics of every spawned humanlike pawn on each map dirty. The load hook and the tick
 * method share the scheduled flag and the countdown list.
 */
using System;
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace NLFAAutoRefresh
{
    public class AutoRefreshComponent : GameComponent
    {
        private bool scheduled = false;
        /// <summary>
        /// Each entry is the number of ticks still to wait, and ScheduleRefreshes fills the list
        /// with a single entry of 1.
        /// </summary>
        private readonly List<int> refreshSchedule = new List<int>();

        public AutoRefreshComponent(Game game)
        {
        }

        // Called after the game is loaded from a save
        public override void LoadedGame()
        {
            base.LoadedGame();
            this.ScheduleRefreshes();
            Log.Message("[NLFA Auto Refresh] Save loaded. Refresh scheduled.");
        }

        // Schedule a refresh attempt (single pass shortly after load).
        private void ScheduleRefreshes()
        {
            // Clearing first means a second load before the refresh runs still leaves only one
            // pending entry, not two.
            refreshSchedule.Clear();
            // Do one refresh on the next game tick
            refreshSchedule.Add(1);
            // The flag lets each later tick exit early once nothing is pending.
            scheduled = true;
        }

        // Called once per game tick by the game component
        public override void GameComponentTick()
        {
            base.GameComponentTick();

            if (!scheduled)
                return;

            // Only run when the game is actually ticking/playing
            if (Current.ProgramState != ProgramState.Playing)
                return;

            // Iterate backward so we can safely remove indices we've executed.
            for (int i = refreshSchedule.Count - 1; i >= 0; i--)
            {
                // An entry of 1 drops to 0 on the first playing tick, which runs the refresh and
                // removes the entry. Ticks outside Playing return earlier, so the countdown does
                // not advance during them.
                refreshSchedule[i]--;
                if (refreshSchedule[i] <= 0)
                {
                    // Time to refresh
                    this.DoRefreshAllPawnGraphics();

                    // Remove that refresh slot
                    refreshSchedule.RemoveAt(i);
                }
            }

            // If nothing scheduled remains, mark done
            if (refreshSchedule.Count == 0)
            {
                // Nothing runs again until the next load arms the flag once more.
                scheduled = false;
                Log.Message("[NLFA Auto Refresh] All scheduled refreshes completed.");
            }
        }

        // Perform the refresh: clear cached portraits and force pawn drawers to recompute graphics
        private void DoRefreshAllPawnGraphics()
        {
            int refreshed = 0;

            // Clear portraits cache
            try
            {
                // A failure here is only logged, so the pawn graphics are still marked dirty.
                PortraitsCache.Clear();
            }
            catch (Exception e)
            {
                Log.Warning("[NLFA Auto Refresh] Failed to clear PortraitsCache: " + e);
            }

            if (Find.Maps == null)
                return;

            foreach (Map map in Find.Maps)
            {
                if (map == null || map.mapPawns == null)
                    continue;

                // Use AllPawnsSpawned; this returns a collection ref we can iterate.
                var spawnedPawns = map.mapPawns.AllPawnsSpawned;
                if (spawnedPawns == null)
                    continue;

                foreach (Pawn pawn in spawnedPawns)
                {
                    if (pawn == null)
                        continue;

                    // Only refresh humanlike pawns.
                    if (pawn.RaceProps == null || !pawn.RaceProps.Humanlike)
                        continue;

                    try
                    {
                        // SetAllGraphicsDirty forces pawn graphics to rebuild on the next draw cycle.
                        pawn.Drawer?.renderer?.SetAllGraphicsDirty();
                        // This counts each humanlike pawn reached whose call did not throw.
                        refreshed++;
                    }
                    catch (Exception e)
                    {
                        Log.Warning("[NLFA Auto Refresh] Failed refreshing pawn: " + e);
                    }
                }
            }

            Log.Message("[NLFA Auto Refresh] Refreshed graphics for " + refreshed + " spawned pawns.");
        }
    }
}
