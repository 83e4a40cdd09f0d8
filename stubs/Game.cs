// Stand-in for the game, which these machines lack: only the types and members the mod calls,
// plus the setters a host needs to fill its state. The real game supplies Assembly-CSharp.
using System;
using System.Collections.Generic;

namespace Verse
{
    public class Game
    {
    }

    public abstract class GameComponent
    {
        public virtual void LoadedGame()
        {
        }

        public virtual void GameComponentTick()
        {
        }
    }

    public enum ProgramState
    {
        Loading,
        Playing
    }

    public static class Current
    {
        public static ProgramState ProgramState { get; set; }
    }

    public static class Log
    {
        public static void Message(string text)
        {
            Console.WriteLine(text);
        }

        public static void Warning(string text)
        {
            Console.WriteLine(text);
        }
    }

    public static class Find
    {
        public static List<Map> Maps { get; set; }
    }

    public class Map
    {
        public MapPawns mapPawns = new MapPawns();
    }

    public class MapPawns
    {
        public List<Pawn> AllPawnsSpawned { get; } = new List<Pawn>();
    }

    public class Pawn
    {
        public RaceProperties RaceProps { get; set; }
        public Pawn_DrawTracker Drawer { get; } = new Pawn_DrawTracker();
    }

    public class RaceProperties
    {
        public bool Humanlike { get; set; }
    }

    public class Pawn_DrawTracker
    {
        public PawnRenderer renderer = new PawnRenderer();
    }

    public class PawnRenderer
    {
        public bool GraphicsDirty { get; private set; }

        public void SetAllGraphicsDirty()
        {
            GraphicsDirty = true;
        }
    }
}

namespace RimWorld
{
    public static class PortraitsCache
    {
        // Nothing fills the stand-in's cache, so emptying it is only counted.
        public static int Clears { get; set; }

        public static void Clear()
        {
            Clears++;
        }
    }
}
