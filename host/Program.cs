// The host: stands in for Unity's player. It builds the scenes, opens the menu, then carries out
// one player's command a line from standard input until the input ends.
using System;
using UnityEngine;

Scenes.Register();
Player player = new Player();
player.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    player.Do(line);
}
PlayerPrefs.Save();
