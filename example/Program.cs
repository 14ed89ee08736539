using System;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. Builds the scene, runs its first frame (Game.Start shows the
/// welcome screen), then reads the player's actions from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene scene = GameScene.Build();
        Engine.Step();
        Player player = new Player(scene);
        Console.WriteLine("> start [" + player.AnimState + "]");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Do(line, Console.Out))
            {
                return;
            }
        }
        Application.Quit();
    }
}
