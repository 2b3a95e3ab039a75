/*
 * These tests drive the simulated engine frame by frame through the World helpers and check what
 * the gameplay components leave behind: the king's death and its flashing, sound and camera
 * effects, the dust under the pile, the progress percentage, the finish zone's music handling, the
 * FallingChecker's event stream, tilemap boundaries and the Follower's approach. Some tests open
 * TestScene and find components in it. Others build bare GameObjects and set private fields with
 * Engine.Set before the first frame. Positions are moved by hand between Run calls, so each
 * assertion reads the state after a known number of frames.
 */
using System.Collections.Generic;
using Cinemachine;
using FMOD;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class GameplayTests : World
{
    [Fact]
    public void AHardFallKillsTheKingAndEndsTheRun()
    {
        Open("TestScene");
        King king = Find<King>();
        DeathAnimation death = Find<DeathAnimation>();
        SpriteRenderer sprite = king.GetComponent<SpriteRenderer>();
        Color normal = sprite.color;
        GameObject dust = Find<PlayerInput>().transform.Find("Dust").gameObject;
        int frame = 0, deaths = 0, deathFrame = 0, playedFrame = 0, flashes = 0;
        bool flashing = false;
        EventInstance deathSound = default;
        King.OnKingDeath += () => deaths++;
        // Handlers run in subscription order, so deaths is already incremented here, and
        // deathFrame keeps the frame of the first death only.
        King.OnKingDeath += () => deathFrame = deaths == 1 ? frame : deathFrame;
        DeathAnimation.OnDeathAnimationPlayed.AddListener(() => playedFrame = frame);
        // Unparented so the king's world position is set only by the edits below.
        king.transform.SetParent(null);

        for (frame = 0; frame < 200; frame++)
        {
            // The king falls 0.2 per frame for frames 0 to 39 (8 units), rests for 100 frames,
            // then falls again from frame 140 to 179; the asserts expect one death from each fall,
            // the first reported on frame 40, the first frame without movement.
            if (frame < 40 || frame >= 140 && frame < 180)
            {
                king.transform.position -= new Vector3(0, 0.2f);
            }
            Run(1);
            // Counts only the frames where the sprite turns to the flashing colour, using the
            // previous frame's state kept in flashing.
            flashes += sprite.color == death.colorFlashing && !flashing ? 1 : 0;
            flashing = sprite.color == death.colorFlashing;
            // Keeps the death sound instance seen on the first death frame so it can be compared
            // after the second death.
            deathSound = frame == 40 ? death.soundDeath.instance : deathSound;
        }

        Assert.Equal(2, deaths);
        Assert.Equal(40, deathFrame);
        Assert.Equal(death.times, flashes);
        Assert.Equal(normal, sprite.color);
        // The played event must come about 1.2 seconds (1.19 to 1.24) after the first death,
        // measured as frames times the frame time.
        Assert.InRange((playedFrame - deathFrame) * Program.FrameTime, 1.19f, 1.24f);
        // The second death leaves the same death sound instance in place, and it is still playing.
        Assert.Equal(deathSound, death.soundDeath.instance);
        Assert.Equal(RESULT.OK, deathSound.getPlaybackState(out PLAYBACK_STATE state));
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);
        Assert.Null(Find<CinemachineVirtualCamera>().Follow);
        // ERR_INVALID_HANDLE shows the gameplay music instance has been released, not merely
        // stopped.
        Assert.Equal(RESULT.ERR_INVALID_HANDLE, Find<SoundGame>().soundGameplayMusic.instance.getPlaybackState(out _));
        Assert.False(dust.activeSelf);
    }

    [Fact]
    public void DustHidesWhileThePileMovesUpOrDownAndFadesInAfterLanding()
    {
        Open("TestScene");
        Transform player = Find<PlayerInput>().transform;
        GameObject dust = player.Find("Dust").gameObject;
        SpriteRenderer sprite = dust.GetComponent<SpriteRenderer>();

        // Each direction is tried in turn: a 0.1 shift hides the dust object and its renderer for
        // that frame, and a 0.05 shift up on the next frame shows them again.
        foreach (float move in new[] { 0.1f, -0.1f })
        {
            player.position += new Vector3(0, move);
            Run(1);
            Assert.False(dust.activeSelf);
            Assert.False(sprite.enabled);
            player.position += new Vector3(0, 0.05f);
            Run(1);
            Assert.True(dust.activeSelf);
            Assert.True(sprite.enabled);
        }
        // The dust is fully transparent six frames after the last shift and has started to fade in
        // twelve frames later.
        Run(6);
        Assert.Equal(0, sprite.color.a);
        Run(12);
        Assert.InRange(sprite.color.a, 0.01f, 1);
    }

    [Fact]
    public void DustTurnsTowardItsMovement()
    {
        GameObject effect = new GameObject("Effect");
        effect.AddComponent<DustEffectAngleHandler>();
        GameObject rotated = new GameObject("Rotated");
        rotated.AddComponent<DustRotation>();
        Run(1);

        // Both objects move every frame, the effect diagonally down-left and the other straight
        // left.
        for (int frame = 1; frame <= 7; frame++)
        {
            effect.transform.position += new Vector3(-0.1f, -0.1f);
            rotated.transform.position += new Vector3(-0.1f, 0);
            Run(1);
            // After three moves the effect still has its starting angle of zero; by the seventh it
            // faces 225 degrees, the direction of (-1, -1), while DustRotation faces 180 for a
            // leftward move.
            if (frame == 3)
            {
                Assert.Equal(0, effect.transform.rotation.eulerAngles.z, 3);
            }
        }
        Assert.Equal(225, effect.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(180, rotated.transform.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void ProgressRunsFromStartToFinish()
    {
        Open("TestScene");
        Transform player = Find<PlayerInput>().transform;
        List<float> reported = new List<float>();
        DistanceTraveled.OnPercentChanged.AddListener(reported.Add);

        // Places the pile at the start, halfway and at Program.FinishX, one frame each; the
        // listener must receive exactly 0, 50 and 100 in that order.
        foreach (float x in new[] { 0, Program.FinishX / 2, Program.FinishX })
        {
            player.position = new Vector3(x, 0);
            Run(1);
        }

        Assert.Equal(new[] { 0f, 50f, 100f }, reported);
        Assert.Equal(100, DistanceTraveled.percentTraveled);
    }

    [Fact]
    public void MusicPlaysUntilTheFinishAndTheSharedSettingsAreKept()
    {
        // Cleared first so the final path check shows that opening the scene sets the master bus
        // again.
        SettingsHolder.fmodBusMaster = default;
        Open("TestScene");
        Sound music = Find<SoundGame>().soundGameplayMusic;
        music.instance.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);

        // Delivers the finish-zone trigger directly by message, passing whichever Collider2D is
        // found first in the scene.
        Find<ZoneFinish>().gameObject.SendMessage("OnTriggerEnter2D", Find<Collider2D>());

        Assert.Equal(RESULT.ERR_INVALID_HANDLE, music.instance.getPlaybackState(out _));
        // The static click sound must be the same object as the SoundsFirstScene instance's field
        // and must still hold a valid instance after the finish.
        Assert.Same(Find<SoundsFirstScene>().soundClickS, SoundsFirstScene.soundClick);
        Assert.Equal(RESULT.OK, SoundsFirstScene.soundClick.instance.getPlaybackState(out _));
        SettingsHolder.fmodBusMaster.getPath(out string bus);
        Assert.Equal("bus:/", bus);
    }

    [Fact]
    public void FallingCheckerReportsEachFrameAndOnlyALongFastDropAsAFall()
    {
        GameObject body = new GameObject("Body");
        GameObject watcher = new GameObject("Watcher");
        watcher.transform.position = new Vector3(0, 10);
        // Kept inactive while the private fields are set, so they are in place before the
        // component is activated.
        watcher.SetActive(false);
        FallingChecker checker = watcher.AddComponent<FallingChecker>();
        Engine.Set(checker, "verticalChangeForFalling_", 0.05f);
        Engine.Set(checker, "verticalChangeForFallingLoud_", 0.1f);
        Engine.Set(checker, "durationOfChangeForFalling_", 0.25f);
        Engine.Set(checker, "transformToCheck", body.transform);
        watcher.SetActive(true);
        string events = "";
        checker.OnGround += () => events += "g";
        checker.OnFly += () => events += "f";
        checker.OnFall += () => events += "F";

        // Phases of (drop per frame, frame count), separated by | in the event string. Still
        // frames give g. Drops of 0.2 and 0.07 both exceed the 0.05 threshold and give f. The
        // 20-frame 0.2 drop is followed by F on the first frame after it ends, while the 5-frame
        // 0.2 drop produces no F.
        foreach ((float drop, int frames) in new[] { (0f, 20), (0.2f, 20), (0.07f, 20), (0.2f, 5), (0f, 1) })
        {
            for (int i = 0; i < frames; i++)
            {
                body.transform.position -= new Vector3(0, drop);
                Run(1);
            }
            events += "|";
        }

        string fly = new string('f', 20);
        Assert.Equal(new string('g', 20) + "|" + fly + "|F" + fly + "|fffff|g|", events);
    }

    [Fact]
    public void BoundsEndAtThePlatformEdgeOrAWallAboveIt()
    {
        Tilemap tilemap = new GameObject("Tilemap").AddComponent<Tilemap>();
        Tile tile = new Tile();
        // Row 0 is a platform from x = -3 to 4, with one extra tile at (3, 1) standing as a wall
        // above it.
        for (int x = -3; x <= 4; x++)
        {
            tilemap.SetTile(new Vector3Int(x, 0), tile);
        }
        tilemap.SetTile(new Vector3Int(3, 1), tile);

        // Starting above the platform, the right bound stops at (2, 1), the cell before the wall,
        // while the left bound is the platform's end at (-3, 0).
        BoundariesFinder finder = new BoundariesFinder(tilemap, new Vector3(0.5f, 1.5f));
        Assert.Equal(new Vector3Int(-3, 0), finder.LeftBoundaryPosition);
        Assert.Equal(new Vector3Int(2, 1), finder.RightBoundaryPosition);

        // With the wall removed, both bounds are the platform's end cells.
        tilemap.SetTile(new Vector3Int(3, 1), null);
        Assert.Equal(new[] { new Vector3Int(-3, 0), new Vector3Int(4, 0) }, new BoundariesFinder(tilemap).FindBoundaries(new Vector3Int(0, 1)));
    }

    [Fact]
    public void FollowerClosesInWithoutOvershooting()
    {
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(10, 0);
        GameObject background = new GameObject("Background");
        Follower follower = background.AddComponent<Follower>();
        Engine.Set(follower, "transformToFollow_", target.transform);
        Engine.Set(follower, "mover_.transform_", background.transform);

        float last = 0;
        for (int i = 0; i < 90; i++)
        {
            Run(1);
            // Each frame must move the background closer by at least 1e-4 and never past the
            // target at x = 10.
            Assert.InRange(background.transform.position.x, last + 1e-4f, 10);
            last = background.transform.position.x;
        }
        Assert.InRange(last, 9.9f, 10);

        target.transform.position = new Vector3(20, 0);
        // A single one-second step (Engine.Frame takes the step time, unlike Run) must land
        // exactly on the new target rather than past it.
        Engine.Frame(1);
        Assert.Equal(20, background.transform.position.x);
    }
}
