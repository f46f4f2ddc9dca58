using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: the scenes that example/ builds, in the stand-in engine.
/// </summary>
public static class Game
{
    public static void Open(string scene)
    {
        UnityEngine.Random.InitState(1);
        Engine.quit = false;
        Engine.buildScene = Scenes.Build;
        Engine.LoadScene(scene);
    }

    // Runs the game and gives back the sound lines it printed.
    public static string Run(float seconds) => Output(() => Engine.Run(seconds));

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
}
