/*
 * Checks how people spawn, respawn and die in an arena round, and how those deaths decide whether
 * the level completes or fails. Rounds are started through `Arena` and moved forward with
 * `Engine.Run`, so each check happens at a chosen time after spawning or death. The one- to
 * two-second waits after a death or respawn let the resulting state change happen.
 */
using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class PersonTests : GameTest
{
    [Fact]
    public void PersonsSpawnTwoSecondsApartAtWrappingSpawnPoints()
    {
        // Opponents arrive two seconds apart: none at 0.1 s, the first after 2 s, the second not
        // yet.
        ManagerOperations arena = Arena(setup: a => a.progressionManager.numOfEnemies = 4);
        Assert.Null(arena.personAccounts.enemies[0]);
        Engine.Run(2f);
        Assert.NotNull(arena.personAccounts.enemies[0]);
        Assert.Null(arena.personAccounts.enemies[1]);

        Engine.Run(6.1f);
        // The fifth person spawns at point 0 again, so it takes the car there.
        Assert.Same(arena.personAccounts.enemies[3].personController, Car(0).occupyingPersonStatus);
    }

    [Fact]
    public void OutsideTheMainArenaThePlayerIsSeatedOnceEveryoneHasSpawned()
    {
        // Episode 3 starts with the round-view camera and the spawning area off. After everyone
        // has spawned (16.1 s), the player is seated (`personMode` 1), the area is on and the
        // camera follows the player.
        ManagerOperations arena = Arena(episode: 3);
        Assert.Equal(CameraType.GivingRoundView, arena.personAccounts.cameraController.cameraType);
        Assert.False(arena.spawningArea.gameObject.activeSelf);

        Engine.Run(16.1f);
        Assert.Equal(1, Player.personMode);
        Assert.True(arena.spawningArea.gameObject.activeSelf && arena.spawningArea.enabled);
        Assert.Equal(CameraType.FollowPerson, arena.personAccounts.cameraController.cameraType);
    }

    [Fact]
    public void ThePlayerRespawnsWhileTheBudgetLastsThenTheLevelFails()
    {
        ManagerOperations arena = Arena();
        PersonController first = Player;

        // The first respawn creates a new player object and plays the arena's sound. The second
        // one switches to the round view and fails the level, so the budget here is one respawn.
        arena.personAccounts.RespawnPerson(first);
        Engine.Run(0.2f);
        Assert.NotSame(first, Player);
        Assert.True(Player.isPlayer);
        Assert.True(arena.GetComponent<AudioSource>().isPlaying);

        arena.personAccounts.RespawnPerson(Player);
        Assert.Equal(CameraType.GivingRoundView, arena.personAccounts.cameraController.cameraType);
        Engine.Run(1.1f);
        Assert.Equal(GameManager.GameState.CRASHED, Current);
    }

    [Fact]
    public void AnOpponentIsReplacedInItsSlot()
    {
        // 2.1 s is enough for `enemies[0]` to exist. Its replacement takes the same slot and
        // stands on one of the spawn points.
        ManagerOperations arena = Arena(seconds: 2.1f);
        PersonController opponent = arena.personAccounts.enemies[0].personController;

        arena.personAccounts.RespawnPerson(opponent);

        PersonController replacement = arena.personAccounts.enemies[0].personController;
        Assert.NotSame(opponent, replacement);
        Assert.False(replacement.isPlayer);
        Assert.Contains(replacement.transform.position, arena.personAccounts.personSpawningTransforms.Select(t => t.position));
    }

    [Fact]
    public void TheLastOpponentDownCompletesTheLevel()
    {
        ManagerOperations arena = Arena(seconds: 6.5f);
        // Two of the three opponents present at 6.5 s dying must not complete the level. Only the
        // third does.
        foreach (PersonStatus opponent in arena.personAccounts.enemies.Take(2)) arena.personAccounts.DeclareDead(opponent.personController);
        Engine.Run(1.1f);
        Assert.NotEqual(GameManager.GameState.LEVELCOMPLETE, Current);

        arena.personAccounts.DeclareDead(arena.personAccounts.enemies[2].personController);
        Engine.Run(1.1f);

        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, Current);
        // Reloading from disk shows the completion was saved: episode 1 now has two unlocked
        // levels.
        UserPrefs.Load();
        Assert.Equal(2, UserPrefs.unlockLevelsArrays[0]);
    }

    [Fact]
    public void ThePlayerDownFailsTheLevelAndShowsTheCrashScreen()
    {
        ManagerOperations arena = Arena(seconds: 2.1f);
        arena.personAccounts.DeclareDead(Player);
        Engine.Run(1.1f);

        Assert.Equal(GameManager.GameState.CRASHED, Current);
        Assert.NotNull(Find<LevelCrashMenuLocalize>());
        Assert.False(arena.HUD.activeSelf);
    }

    [Fact]
    public void WithNoPlayerLeftTheGameIsOver()
    {
        ManagerOperations arena = Arena(seconds: 6.5f);
        // This destroys the player component, not its GameObject. The step lets the destroy take
        // effect before the game-over check.
        Object.Destroy(Player);
        Engine.Step();

        arena.personAccounts.CheckIfGameOver();
        Engine.Run(1.1f);

        Assert.Equal(GameManager.GameState.CRASHED, Current);
    }
}
