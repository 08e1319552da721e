using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Lays out the example's scenes afresh for each test and drives them through the engine stand-in's
/// frames and input; sounds are read from what the game prints.
/// </summary>
public class GameTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out, errors = Console.Error;

    public GameTests()
    {
        Console.SetOut(output);
        Console.SetError(TextWriter.Null);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errors);
    }

    static void Game()
    {
        Scenes.Start(1);
        Engine.Step();
    }

    [Fact]
    public void BaseDamageLightsTheFiresAboveTheHealthLeft()
    {
        Game();
        GameController.instance.BaseDamage(60);
        Engine.Step();
        Assert.Equal(140, Scenes.baseHealth.value);
        Assert.True(Scenes.fires[0].activeSelf);
        Assert.False(Scenes.fires[1].activeSelf);
    }
}
