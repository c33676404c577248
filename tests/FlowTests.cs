/*
 * Runs the game's scenes through the Play helper: each test sets input or calls game methods,
 * steps frames, and then checks which components exist, how often a sound line was written, or
 * what a value became. Sound lines have the form "[object] plays clip", as AudioSource writes
 * them, so counting a line counts how many times a sound was played.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu, the level flow, the camera, the sounds, and the boss and report that end the game.
/// </summary>
public class FlowTests
{
    [Fact]
    public void AKeyOnTheMenuStartsTheGameOnce()
    {
        Play.Start("Menu");
        Input.PressKey(KeyCode.Space);
        // After one frame the menu's line renderer must hold 10 positions. A second key pressed
        // later must not play the start sound again, and after 40 frames the menu's
        // StartGameFromMenui is gone.
        Play.Steps(1);
        Assert.Equal(10, Play.Find<LineRenderer>().positionCount);
        Input.PressKey(KeyCode.A);
        Play.Steps(40);
        Assert.Equal(1, Play.Count("[Menu] plays Start"));
        Assert.NotNull(Play.Find<GameLogic>());
        Assert.Null(Play.Find<StartGameFromMenui>());
    }

    [Fact]
    public void EscapeQuitsTheMenu()
    {
        Play.Start("Menu");
        Input.PressKey(KeyCode.Escape);
        // One frame is enough for Escape to quit, and no start sound is played.
        Play.Steps(1);
        Assert.True(Engine.HasQuit);
        Assert.Equal(0, Play.Count("[Menu] plays Start"));
    }

    [Fact]
    public void DyingReloadsTheLevelAndTheExitMovesOn()
    {
        Play.Level(0);
        var logic = Play.Find<GameLogic>();
        PlayerMovement player = Play.Find<PlayerMovement>();
        logic.KillPlayer();
        Play.Steps(64);
        // The destroyed player compares equal to null through the overloaded operator, while a new
        // player has been found.
        Assert.True(player == null);
        Assert.NotNull(Play.Find<PlayerMovement>());
        Assert.Equal(1, Play.Count("[KingAudio] plays Death"));
        logic.PlayerReachedExit();
        Play.Steps(64);
        Assert.Equal(1, Play.Count("[KingAudio] plays Teleporter"));
        Assert.NotNull(Play.Find<BossLogic>());
    }

    [Fact]
    public void DeathsAndExitsCountOnlyWhileTheLevelRuns()
    {
        Play.Start("Level1");
        Play.Steps(1);
        var logic = Play.Find<GameLogic>();
        logic.KillPlayer();
        // The first death came one frame in. 31 frames later the reload is still pending, so these
        // calls must add no death sound, play no teleporter sound, and leave the level index at 0.
        Play.Steps(31);
        logic.KillPlayer();
        logic.KillPlayer();
        logic.PlayerReachedExit();
        Assert.Equal(1, Play.Count("[KingAudio] plays Death"));
        Assert.Equal(0, Play.Count("[KingAudio] plays Teleporter"));
        Assert.Equal(0, logic.CurrentLevel);
    }

    [Fact]
    public void TheCameraFollowsInsideTheGridSnapped()
    {
        Play.Level(0);
        Transform camera = Camera.main.transform;
        Play.Player().position = new Vector3(17.03f, -10);
        Play.Steps(1);
        // The x of 17.03 is snapped to 17. At x 36 the camera is held at 30. In both cases y stays
        // at -7.5 and z at -10.
        Assert.Equal(new Vector3(17, -7.5f, -10), camera.position);
        Play.Player().position = new Vector3(36, -3);
        Play.Steps(1);
        Assert.Equal(new Vector3(30, -7.5f, -10), camera.position);
    }

    [Fact]
    public void EverySoundComesFromTheOneKingAudio()
    {
        Play.Level(0);
        Play.Aim(new Vector3(-5, -10));
        Input.MouseButton = true;
        Play.Steps(20);
        Assert.Single(Play.FindAll<KingAudio>());
        Assert.Contains("[KingAudio] plays LaunchTentacle", Play.Sounds());
        Assert.All(Play.Sounds(), _sound => Assert.StartsWith("[KingAudio] ", _sound));
    }

    [Fact]
    public void FlippedMissilesBeatTheBoss()
    {
        Play.Level(1);
        Play.Aim(Play.Find<BossLogic>().transform.position);
        Input.MouseButton = true;
        // The limit is 60 * 60 frames, one minute at 60 frames a second.
        Assert.True(Play.StepUntil(() => Play.Find<FinalText>() != null, 60 * 60));
        Assert.Equal(3, Play.Count("[KingAudio] plays ExplodeBig"));
        Assert.Equal(1, Play.Count("[KingAudio] plays BossDestroyed"));
        Assert.Equal(0, Play.Count("[KingAudio] plays Death"));
    }

    [Fact]
    public void AMissileThatReachesThePlayerKillsIt()
    {
        Play.Level(1);
        // 15 * 60 frames is fifteen seconds at 60 frames a second.
        Assert.True(Play.StepUntil(() => Play.Count("[KingAudio] plays Death") == 1, 15 * 60));
        Assert.Equal(1, Play.Count("Missile hit player"));
    }

    [Fact]
    public void AMissileFlipsOnceAndOnlyItsEndFreesTheBoss()
    {
        Play.Level(1);
        var boss = Play.Find<BossLogic>();
        Assert.True(Play.StepUntil(() => Play.Find<BossMissile>() != null, 15 * 60));
        var missile = Play.Find<BossMissile>();
        Vector2 velocity = missile.Velocity;
        missile.FlipDirection();
        missile.FlipDirection();
        // Two flips leave the velocity reversed just once, so a missile flips only the first time.
        Assert.Equal(-velocity, missile.Velocity);
        boss.CurrentState = BossLogic.BossState.FireMissile;
        // In FireMissile the notice must change nothing; in WaitMissileResult the missile's end
        // must lower the health to 2 and start the wobble.
        boss.NotifyMissileDestroyed();
        Assert.Equal(BossLogic.BossState.FireMissile, boss.CurrentState);
        boss.CurrentState = BossLogic.BossState.WaitMissileResult;
        Assert.True(Play.StepUntil(() => boss.Health == 2, 5 * 60));
        Assert.Equal(BossLogic.BossState.Wobble, boss.CurrentState);
    }

    [Fact]
    public void TheReportIsTypedAndTheEndShows()
    {
        Play.Level(2);
        var report = Play.Find<FinalText>();
        Text text = report.GetComponent<Text>();
        int typed = text.text.Length;
        Play.Steps(10);
        // Each frame types one more character: after 10 frames the text is the first typed + 10
        // characters, and the end object stays disabled until the whole string is shown.
        Assert.Equal(report.FinalTextString.Substring(0, typed + 10), text.text);
        Assert.False(report.MakeVisibleAtEnd.enabled);
        Play.Steps(report.FinalTextString.Length);
        Assert.Equal(report.FinalTextString, text.text);
        Assert.True(report.MakeVisibleAtEnd.enabled);
    }
}
