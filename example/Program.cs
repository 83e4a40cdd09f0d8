// Plays the game's part, which these machines lack: loads a save of the maps given as arguments,
// creates the mod's game components as the game does and ticks them, then shows each pawn.
// Usage: dotnet run --project example -- human,animal,human human ""
using System;
using System.Collections.Generic;
using System.Linq;
using NLFAAutoRefresh;
using Verse;

var game = new Game();
var words = new List<string[]>();
Find.Maps = new List<Map>();
foreach (string arg in args)
{
    var map = new Map();
    words.Add(arg.Split(',', StringSplitOptions.RemoveEmptyEntries));
    foreach (string word in words[^1])
    {
        map.mapPawns.AllPawnsSpawned.Add(new Pawn { RaceProps = new RaceProperties { Humanlike = word == "human" } });
    }
    Find.Maps.Add(map);
}

Current.ProgramState = ProgramState.Loading;
var components = typeof(AutoRefreshComponent).Assembly.GetTypes()
    .Where(type => typeof(GameComponent).IsAssignableFrom(type) && !type.IsAbstract)
    .Select(type => (GameComponent)Activator.CreateInstance(type, game))
    .ToList();
components.ForEach(component => component.LoadedGame());
components.ForEach(component => component.GameComponentTick());
Current.ProgramState = ProgramState.Playing;
components.ForEach(component => component.GameComponentTick());
components.ForEach(component => component.GameComponentTick());

for (int m = 0; m < Find.Maps.Count; m++)
{
    var pawns = Find.Maps[m].mapPawns.AllPawnsSpawned;
    for (int p = 0; p < pawns.Count; p++)
    {
        string state = pawns[p].Drawer.renderer.GraphicsDirty ? "dirty" : "not dirty";
        Console.WriteLine($"map {m + 1} pawn {p + 1} {words[m][p]}: {state}");
    }
}
