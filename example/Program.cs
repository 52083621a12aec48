// The host's part: boots the stand-in TABS, lets the stand-in BepInEx load MedievalPlus, runs frames until the load
// is done, loads a scene, and prints the Medieval faction's units as the game's unit menu shows them.
using System;
using BepInEx.Bootstrap;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SLMACore.LLogic;

Game.Boot();
Chainloader.Start(typeof(MedievalPlus.UManager).Assembly);
for (int frame = 0; frame < 100 && !SLMATool.SLMADic.ContainsKey("Subjugator"); frame++)
    Engine.RunFrames(1);
SceneManager.LoadScene("MainMenu");

Faction medieval = (Faction)SLMALoader.SDic["factions"]["Medieval"];
Console.WriteLine("Medieval faction:");
for (int place = 0; place < medieval.Units.Length; place++)
{
    UnitBlueprint unit = medieval.Units[place];
    Console.WriteLine($"{place,3}  {unit.Entity.Name,-20}{unit.cost,6} gold{unit.health,7} health  {(unit.Entity.UnlockKey == "" ? "" : "locked")}");
}
