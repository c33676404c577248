/*
 * Checks the first level's gameplay end to end. Each test loads level 0 through Play, steers the
 * creature by setting Input fields and pointing with Play.Aim, advances whole frames, and then
 * asserts on positions, modes and destroyed objects. Sounds are checked by counting exact lines
 * such as "[KingAudio] plays Death" in the console output that Play captures. Play.Start seeds
 * Random with 1 and swaps in a fresh output writer, so these counts include only the current
 * test's lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the player and the first level's objects do.
/// </summary>
public class LevelTests
{
    [Fact]
    public void TheAxesMoveTheCreatureUntilAWallStopsIt()
    {
        Play.Level(0);
        var movement = Play.Find<PlayerMovement>();
        Input.Horizontal = -1;
        // After 150 frames moving left, the creature rests against the wall, with x between 1.4
        // and 1.45, and its head is mirrored to face left.
        Play.Steps(150);
        Assert.Equal(-1, movement.Head.localScale.x);
        Assert.InRange(movement.transform.position.x, 1.4f, 1.45f);
        Input.Horizontal = 1;
        // The 240 frames let the rightward speed settle. One frame should then move it 3.5 units a
        // second divided by 60 frames, about 0.0583, checked to 3 decimals.
        Play.Steps(240);
        float x = movement.transform.position.x;
        Play.Steps(1);
        Assert.Equal(3.5 / 60, movement.transform.position.x - x, 3);
        Assert.Equal(1, movement.Head.localScale.x);
    }

    [Fact]
    public void TheTentacleGrowsLatchesAndLetsGo()
    {
        Play.Level(0);
        var movement = Play.Find<PlayerMovement>();
        var line = movement.LatchChain.GetComponent<LineRenderer>();
        Input.MouseButton = true;
        // A target far to the right lets the tentacle reach full length with nothing to catch, so
        // it is still Firing at LatchDistance.
        Play.Aim(new Vector3(40, -10));
        Play.Steps(40);
        Assert.Equal(PlayerMovement.LatchMode.Firing, movement.CurrentLatchMode);
        Assert.Equal(movement.LatchDistance, movement.CurrentLatchDistance);
        // With the pointer moved down and to the left, the tentacle grabs at x 1, and the line
        // renderer draws one point per chain node, ending at the anchor.
        Play.Aim(new Vector3(-5, -10));
        Play.Steps(40);
        Assert.Equal(PlayerMovement.LatchMode.Grabbing, movement.CurrentLatchMode);
        Assert.Equal(1, movement.LatchAnchor.transform.position.x, 3);
        Assert.Equal(movement.LatchChain.NodeCount, line.positionCount);
        Assert.Equal(1, line.GetPosition(line.positionCount - 1).x, 1);
        Input.MouseButton = false;
        Play.Steps(2);
        Assert.Equal(PlayerMovement.LatchMode.Off, movement.CurrentLatchMode);
        Assert.Equal(0.1f, movement.LatchChain.Constriction);

        // The pointer still holds its last aim, so the tentacle latches again. Walking right then
        // has to end the grab only after the creature is more than LatchDistance past the anchor
        // at x 1.
        Input.MouseButton = true;
        Play.Steps(20);
        Input.Horizontal = 1;
        Assert.True(Play.StepUntil(() => movement.CurrentLatchMode != PlayerMovement.LatchMode.Grabbing, 300));
        Assert.True(movement.transform.position.x - 1 > movement.LatchDistance);
    }

    [Fact]
    public void EatingTheLastScientistActivatesTheTeleporter()
    {
        Play.Level(0);
        var teleporter = Play.Find<TeleporterOutComponent>().GetComponent<Animator>();
        Input.MouseButton = true;
        // Before each scientist is eaten, the teleporter must still be inactive.
        foreach(var scientist in Play.FindAll<Scientist>())
        {
            Assert.False(teleporter.GetBool("Activated"));
            // Each frame, this returns true once the scientist is destroyed, since Unity's == null
            // is true for destroyed objects. Otherwise it aims at the scientist and walks toward
            // it, using the sign of the x gap (-1, 0 or 1). The limit is 1200 frames, which is 20
            // seconds at 60 a second.
            Assert.True(Play.StepUntil(() =>
            {
                if(scientist == null)
                {
                    return true;
                }
                Play.Aim(scientist.transform.position);
                Input.Horizontal = System.Math.Sign(scientist.transform.position.x - Play.Player().position.x);
                return false;
            }, 20 * 60));
        }
        Play.Steps(1);
        Assert.Equal(2, Play.FindAll<Transform>().Count(_t => _t.name == "CrunchFX(Clone)"));
        // Count matches whole lines, so "plays Teleporter" in the next test never counts these
        // "plays TeleportActive" lines.
        Assert.Equal(1, Play.Count("[KingAudio] plays TeleportActive"));
        Assert.True(teleporter.GetBool("Activated"));
    }

    [Fact]
    public void AnActiveTeleporterFinishesTheLevelOnce()
    {
        Play.Level(0);
        // Standing at (37, -10) plays no teleport sound while the teleporter is inactive.
        Play.Player().position = new Vector3(37, -10);
        Play.Steps(5);
        Assert.Equal(0, Play.Count("[KingAudio] plays Teleporter"));
        Play.Find<TeleporterOutComponent>().Activate();
        Play.Steps(20);
        Assert.Equal(1, Play.Count("[KingAudio] plays Teleporter"));
        // About 84 frames after activation, a BossLogic exists, so the next scene has loaded.
        Play.Steps(64);
        Assert.NotNull(Play.Find<BossLogic>());
    }

    [Fact]
    public void APusherPushesThePlayerAlongItsUpOnceAFrame()
    {
        Play.Level(0);
        var movement = Play.Find<PlayerMovement>();
        // At (14, -6.5) the pusher moves the player up 4 units a second, about 0.0667 a frame.
        movement.transform.position = new Vector3(14, -6.5f);
        Play.Steps(1);
        float y = movement.transform.position.y;
        Play.Steps(1);
        Assert.Equal(4.0 / 60, movement.transform.position.y - y, 4);
        y = movement.transform.position.y;
        // Two pushes of 60 in the same frame move the player by only 1 unit, 60 divided by 60, so
        // only one of them counts.
        movement.Push(Vector3.up * 60);
        movement.Push(Vector3.up * 60);
        Assert.Equal(y + 1, movement.transform.position.y, 4);
    }

    [Fact]
    public void DeathwallsKillAsSolidsAndAsTriggers()
    {
        Play.Level(0);
        // Holding up brings the first death. Then 64 frames pass before the player is moved to
        // (32.2, -3) and walks right into the second. Output builds up, so the target is 2.
        Input.Vertical = 1;
        Assert.True(Play.StepUntil(() => Play.Count("[KingAudio] plays Death") == 1, 240));
        Input.Vertical = 0;
        Play.Steps(64);
        Play.Player().position = new Vector3(32.2f, -3);
        Input.Horizontal = 1;
        Assert.True(Play.StepUntil(() => Play.Count("[KingAudio] plays Death") == 2, 120));
    }

    [Fact]
    public void ScientistsWanderFleeAndCalmDown()
    {
        Play.Level(0);
        Scientist scientist = Play.FindAll<Scientist>()[1];
        // This scientist starts settled between -13.5 and -13.45 before it wanders.
        Assert.InRange(scientist.transform.position.y, -13.5f, -13.45f);
        Assert.True(Play.StepUntil(() => scientist.CurrentState == Scientist.ScientistState.Wandering, 600));
        float x = scientist.transform.position.x;
        Play.Steps(5);
        Assert.NotEqual(x, scientist.transform.position.x);

        // The player appears 2 units left of and 3 above the scientist, so fleeing means moving
        // right.
        Play.Player().position = scientist.transform.position + new Vector3(-2, 3);
        Play.Steps(2);
        Assert.Equal(Scientist.ScientistState.Fleeing, scientist.CurrentState);
        Assert.True(scientist.AlarmSprite.enabled);
        x = scientist.transform.position.x;
        Play.Steps(10);
        Assert.True(scientist.transform.position.x > x);
        Play.Player().position = new Vector3(3, -10);
        // With the player moved away to (3, -10), the scientist calms down within 360 frames. One
        // more frame is needed before the alarm sprite is hidden.
        Assert.True(Play.StepUntil(() => scientist.CurrentState != Scientist.ScientistState.Fleeing, 6 * 60));
        Play.Steps(1);
        Assert.False(scientist.AlarmSprite.enabled);
    }

    [Fact]
    public void ATurretTracksThePlayerAndItsShotKills()
    {
        Play.Level(0);
        var turret = Play.Find<LaserTurretComponent>();
        // From (20, -4.5) the turret starts Tracking within 2 frames and has up to 300 frames to
        // kill with at least one shot.
        Play.Player().position = new Vector3(20, -4.5f);
        Play.Steps(2);
        Assert.Equal(LaserTurretComponent.TurretMode.Tracking, turret.CurrentMode);
        Assert.True(Play.StepUntil(() => Play.Count("[KingAudio] plays Death") == 1, 300));
        Assert.True(Play.Count("[KingAudio] plays TurretFire") >= 1);
    }

    [Fact]
    public void ThreeTentacleHitsWreckTheTurretAndNoMoreCount()
    {
        Play.Level(0);
        var turret = Play.Find<LaserTurretComponent>();
        // Holding the tentacle on the turret head for 120 frames destroys the head but not the
        // base. A later Damage call must not lower Health below 0 or play another big explosion.
        Play.Player().position = new Vector3(20, -6.2f);
        Play.Steps(1);
        Play.Aim(turret.Turret.position);
        Input.MouseButton = true;
        Play.Steps(120);
        Assert.True(turret.Turret == null);
        Assert.True(turret.Base != null);
        Assert.NotEqual(LaserTurretComponent.TurretMode.Tracking, turret.CurrentMode);
        turret.Damage();
        Assert.Equal(0, turret.Health);
        Assert.Equal(1, Play.Count("[KingAudio] plays ExplodeBig"));
    }

    [Fact]
    public void ABoxHitSetsOffAChainThatBreaksTheWall()
    {
        Play.Level(0);
        ExplosiveBox[] boxes = Play.FindAll<ExplosiveBox>();
        GameObject wall = GameObject.FindGameObjectWithTag("DestroyableWall");
        Play.Player().position = new Vector3(22, -11);
        Play.Steps(1);
        Play.Aim(boxes[0].transform.position);
        Input.MouseButton = true;
        // One hit on the first box sets off the second, and together they destroy the wall,
        // playing two small explosions.
        Assert.True(Play.StepUntil(() => wall == null, 120));
        Assert.True(boxes[0] == null && boxes[1] == null);
        Assert.Equal(2, Play.Count("[KingAudio] plays ExplodeSmall"));
    }

    [Fact]
    public void AFuseDoesNotRestart()
    {
        Play.Level(0);
        ExplosiveBox box = Play.Find<ExplosiveBox>();
        box.PrepareToKill();
        Play.Steps(6);
        // This second call comes mid-fuse. The box must still be gone 13 frames after the first
        // call.
        box.PrepareToKill();
        Play.Steps(7);
        Assert.True(box == null);
    }

    [Fact]
    public void ACrateOnADeathwallSizzlesAndIsPushedOff()
    {
        Play.Level(0);
        Assert.Contains(Play.FindAll<Transform>(), _t => _t.name == "SizzleFX(Clone)");
        // Sizzling plays at first, but no new sizzle plays in the 60 frames after frame 600.
        Play.Steps(600);
        int sizzles = Play.Count("[KingAudio] plays Sizzle");
        Play.Steps(60);
        Assert.True(sizzles > 0);
        Assert.Equal(sizzles, Play.Count("[KingAudio] plays Sizzle"));

        Rigidbody2D crate = Play.Find<Sizzlable>().GetComponent<Rigidbody2D>();
        crate.velocity = new Vector2();
        // Put back at (3, -7.1) with no velocity, the crate is given (0, -10/60), about -0.1667,
        // within one frame.
        crate.transform.position = new Vector3(3, -7.1f);
        Play.Steps(1);
        Assert.Equal(new Vector2(0, -10.0f / 60), crate.velocity);
    }

    [Fact]
    public void AWritherJittersAndTheBackgroundScrolls()
    {
        Play.Level(0);
        Rigidbody2D body = Play.Find<Writher>().GetComponent<Rigidbody2D>();
        Material material = Play.Find<MatScroller>().GetComponent<MeshRenderer>().material;
        Vector2 velocity = body.velocity;
        float offset = material.mainTextureOffset.y;
        Play.Steps(60);
        Assert.NotEqual(velocity, body.velocity);
        // Over 60 frames the background texture offset drops by 1, which is -1/60 a frame.
        Assert.Equal(-1, material.mainTextureOffset.y - offset, 3);
    }
}
