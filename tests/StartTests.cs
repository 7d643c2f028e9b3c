/*
 * Runs Program.Main in-process through Output and checks the returned text, the final game state
 * and Engine.exceptions, once with no arguments and once with the demo switch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartPlaysARoundFromTheMenusToItsEnd()
    {
        string output = Output(() => Assert.Equal(0, Program.Main(new string[0])));

        Assert.Contains("loaded CrashOfCars_A, state GAMEPLAY", output);
        Assert.Contains("player got into car 0", output);
        // A round may end by crashing or by completing the level, so either final state passes.
        Assert.True(Current == GameManager.GameState.CRASHED || Current == GameManager.GameState.LEVELCOMPLETE);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheDemoSwitchShowsTheDemoArenaWithItsCameraSwitching()
    {
        string output = Output(() => Assert.Equal(0, Program.Main(new[] { "--demo" })));

        // Both camera names must appear, so the demo has to use each view at least once.
        Assert.Contains("camera: GivingRoundView", output);
        Assert.Contains("camera: FollowCar", output);
        Assert.Empty(Engine.exceptions);
    }
}
