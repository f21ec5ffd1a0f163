using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SeedSearchTmp : GameTest
{
    readonly ITestOutputHelper o;
    public SeedSearchTmp(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Search()
    {
        for (int seed = 1; seed < 120; seed++)
        {
            Game.Start(dataDir + seed);
            UnityEngine.Random.InitState(seed);
            Game.Load("ultrajumper");
            Click("TutorialController.StopTutorial");
            Click("UltraJumperSceneController.Play");
            Wait(3);
            var sc = Find<UltraJumperSceneController>();
            Touches.Pinch(new Vector2(512, 384), 200, 200, 0, 0.4f);
            Wait(4);
            Touches.Pinch(new Vector2(512, 384), 200, 200, 0, 0.6f);
            Wait(4);
            if (sc.score >= 100) o.WriteLine($"{seed} score {sc.score} y {sc.player.transform.position.y}");
        }
    }
}
