/*
 * Checks the auto-refresh component against the game's call order, LoadedGame followed by
 * GameComponentTick. A tick in the Loading state does nothing. The first tick in Playing clears
 * the portrait cache once and marks graphics dirty on humanlike pawns across all maps. The
 * constructor resets the shared static counter, program state and maps, so each test starts in
 * Loading with no maps.
 */
using System.Collections.Generic;
using NLFAAutoRefresh;
using RimWorld;
using Verse;
using Xunit;

namespace NLFAAutoRefresh.Tests
{
    // One class: the stand-in's state is static.
    public class AutoRefreshComponentTests
    {
        public AutoRefreshComponentTests()
        {
            PortraitsCache.Clears = 0;
            Current.ProgramState = ProgramState.Loading;
            // Leaving maps null lets a test that sets none check that the component copes without
            // them.
            Find.Maps = null;
        }

        private static Pawn NewPawn(bool humanlike)
        {
            return new Pawn { RaceProps = new RaceProperties { Humanlike = humanlike } };
        }

        [Fact]
        public void FirstPlayingTickRefreshesHumanlikePawnsOnEveryMap()
        {
            Pawn human1 = NewPawn(true), animal = NewPawn(false), human2 = NewPawn(true);
            Map map1 = new Map(), map2 = new Map();
            map1.mapPawns.AllPawnsSpawned.AddRange(new[] { human1, animal });
            map2.mapPawns.AllPawnsSpawned.Add(human2);
            Find.Maps = new List<Map> { map1, map2 };
            var component = new AutoRefreshComponent(new Game());

            component.LoadedGame();
            // In Loading this tick changes nothing, so the refresh stays pending until the Playing
            // tick below.
            component.GameComponentTick();
            Assert.Equal(0, PortraitsCache.Clears);
            Assert.False(human1.Drawer.renderer.GraphicsDirty);

            Current.ProgramState = ProgramState.Playing;
            component.GameComponentTick();
            Assert.Equal(1, PortraitsCache.Clears);
            Assert.True(human1.Drawer.renderer.GraphicsDirty);
            Assert.True(human2.Drawer.renderer.GraphicsDirty);
            // Only humanlike pawns are marked; the animal on map1 stays clean.
            Assert.False(animal.Drawer.renderer.GraphicsDirty);
        }

        [Fact]
        public void TwoLoadsBeforeTheRefreshStillRefreshOnce()
        {
            var component = new AutoRefreshComponent(new Game());
            component.LoadedGame();
            component.LoadedGame();
            Current.ProgramState = ProgramState.Playing;

            // Only the first of these three ticks refreshes, because the second load queued no
            // extra refresh.
            component.GameComponentTick();
            component.GameComponentTick();
            component.GameComponentTick();

            Assert.Equal(1, PortraitsCache.Clears);
        }

        [Fact]
        public void MissingMapsOrMapPawnsEndWithoutAThrow()
        {
            var component = new AutoRefreshComponent(new Game());
            Current.ProgramState = ProgramState.Playing;

            // Find.Maps is still null from the constructor here.
            component.LoadedGame();
            component.GameComponentTick();
            Find.Maps = new List<Map> { new Map { mapPawns = null } };
            component.LoadedGame();
            component.GameComponentTick();

            // Each load-then-tick pair clears the cache once, even when no pawn can be reached.
            Assert.Equal(2, PortraitsCache.Clears);
        }
    }
}
