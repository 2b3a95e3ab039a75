// The start: does the host's part that Unity does and no more. It fills each scene as its scene file
// would, runs frames at 60 a second, plays the player's input and the physics, and prints what a player
// would see, read from the game's own objects and events.
using System;
using System.Collections.Generic;
using Cinemachine;
using FMOD;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One frame's length; Move steps by it, and Print turns the frame count into seconds with it.
    /// </summary>
    public const float FrameTime = 1f / 60;
    /// <summary>
    /// The pile starts at x 0 and walks toward this at 5 units a second, 1/12 of a unit a frame, so
    /// it arrives after 240 frames, 4.00s.
    /// </summary>
    public const float FinishX = -20;
    private const float WalkSpeed = 5;
    private const float FallSpeed = 12;

    /// <summary>
    /// Holds the last text printed for each key of Show, so a state is printed only when it
    /// changes.
    /// </summary>
    private static readonly Dictionary<string, string> shown_ = new Dictionary<string, string>();
    private static int frame_;

    public static void Main(string[] args)
    {
        string first = args.Length > 0 ? args[0] : "TestScene";
        bool fall = args.Length > 1 && args[1] == "fall";
        bool started = false;
        bool over = false;
        // Fill is added before the printing handler, so a scene is filled before its load is
        // reported.
        SceneManager.sceneLoaded += Fill;
        SceneManager.sceneLoaded += (scene, mode) => Print($"scene loaded: {scene.name}");
        SceneChanger.OnLevelsLoaded += () =>
        {
            Print("section loaded");
            started = true;
            // A section without an active PlayerInput ends the run at once.
            over = Object.FindObjectOfType<PlayerInput>() == null;
        };
        // Rounds down to tens, so 37 prints as 30%, and Show prints only when that step changes.
        DistanceTraveled.OnPercentChanged.AddListener(percent => Show("percent", $"travelled {(int)(percent / 10) * 10}%"));
        King.OnKingDeath += () => Print("the King is dead");
        DeathAnimation.OnDeathAnimationPlayed.AddListener(() =>
        {
            Print("death animation over");
            over = true;
        });
        ZoneFinish.OnZoneEnter += () =>
        {
            Print("finish zone entered");
            over = true;
        };
        // The load is only queued here; it completes inside the first Engine.Frame below.
        SceneManager.LoadSceneAsync(first, new LoadSceneParameters(LoadSceneMode.Single));

        // Only the handlers above set over; until one does, frames keep running.
        while (!over)
        {
            if (started)
            {
                Move(fall);
            }
            frame_++;
            Engine.Frame(FrameTime);
            Report();
        }
    }

    /// <summary>
    /// What the scene files would hold, with the inspector's values.
    /// </summary>
    public static void Fill(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == SceneChanger.nameSceneChanger)
        {
            GameObject changer = new GameObject("SceneChanger");
            changer.AddComponent<SceneChanger>().levelSectionLoadFirst = TypeLevelSection.MainMenu;
            changer.AddComponent<SettingsHolder>();
            changer.AddComponent<SoundsFirstScene>().soundClickS.reference.Path = "event:/UI/Click";
        }
        else if (scene.name == "TestScene")
        {
            // Objects made here go into the scene being loaded, and their Awake waits until this
            // fill returns, so the values set below are in place by then.
            new GameObject("LoadFirstScene").AddComponent<LoadFirstScene>();
            GameObject player = new GameObject("Pile");
            player.AddComponent<PlayerInput>();
            player.AddComponent<Collider2D>();
            player.AddComponent<FallingCheckerFensanix>().gameObjectCheck = player;
            // The dust sits half a unit below the pile and the King one unit above it; both move
            // with the pile as its children.
            GameObject dust = Child("Dust", player, -0.5f);
            dust.AddComponent<SpriteRenderer>();
            dust.AddComponent<Animator>();
            dust.AddComponent<DustEffects>();
            dust.AddComponent<DustEffectAngleHandler>();
            GameObject king = Child("King", player, 1);
            king.AddComponent<SpriteRenderer>();
            // Added before King, whose Awake looks for it on the same object.
            FallingChecker checker = king.AddComponent<FallingChecker>();
            // Private fields are set by name through reflection; a misspelt name is not found and
            // Set throws.
            Engine.Set(checker, "verticalChangeForFalling_", 0.05f);
            Engine.Set(checker, "verticalChangeForFallingLoud_", 0.1f);
            Engine.Set(checker, "durationOfChangeForFalling_", 0.5f);
            king.AddComponent<King>();
            GameObject finish = new GameObject("ZoneFinish");
            finish.transform.position = new Vector3(FinishX, 0);
            finish.AddComponent<ZoneFinish>();
            GameObject game = new GameObject("Game");
            game.AddComponent<DistanceTraveled>();
            DeathAnimation death = game.AddComponent<DeathAnimation>();
            // Report compares the King's sprite color with this to tell whether he flashes.
            death.colorFlashing = new Color(1, 0, 0);
            death.soundDeath.reference.Path = "event:/Death";
            game.AddComponent<SoundGame>().soundGameplayMusic.reference.Path = "event:/Music/Gameplay";
            GameObject camera = new GameObject("Camera");
            camera.AddComponent<CinemachineVirtualCamera>().Follow = king.transform;
            camera.AddComponent<CameraFollowerStopper>();
            GameObject background = new GameObject("Background");
            Follower follower = background.AddComponent<Follower>();
            Engine.Set(follower, "transformToFollow_", king.transform);
            // The dotted path sets transform_ inside the object held in mover_, which must already
            // exist when Set runs.
            Engine.Set(follower, "mover_.transform_", background.transform);
        }
    }

    private static GameObject Child(string name, GameObject parent, float y)
    {
        GameObject child = new GameObject(name);
        // The position is set before parenting; SetParent keeps the world position, and later
        // moves of the parent carry the child along.
        child.transform.position = parent.transform.position + new Vector3(0, y);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Input and physics: the pile walks the King toward the finish and enters its zone there; with fall,
    /// the King drops off halfway and falls until he lands far below.
    /// </summary>
    private static void Move(bool fall)
    {
        Transform player = Object.FindObjectOfType<PlayerInput>().transform;
        Transform king = Object.FindObjectOfType<King>().transform;
        // With fall, the King is detached once the pile reaches x -10, after about 120 frames;
        // from then on he no longer moves with the pile.
        if (fall && player.position.x <= FinishX / 2 && king.parent != null)
        {
            king.SetParent(null);
        }
        if (king.parent == null)
        {
            // Drops 0.2 a frame and stops at -10, so from y 1 this takes 55 frames; the pile
            // stands still meanwhile, since this returns before it walks.
            king.position = new Vector3(king.position.x, Math.Max(-10, king.position.y - FallSpeed * FrameTime));
            return;
        }
        player.position = new Vector3(Math.Max(FinishX, player.position.x - WalkSpeed * FrameTime), player.position.y);
        if (player.position.x <= FinishX)
        {
            // Stands in for the physics trigger: ZoneFinish raises OnZoneEnter, whose handler sets
            // over, so the loop ends after this frame.
            Object.FindObjectOfType<ZoneFinish>().gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        }
    }

    private static void Report()
    {
        // Nothing is reported until a scene with the King is loaded.
        King king = Object.FindObjectOfType<King>();
        if (king == null)
        {
            return;
        }
        DeathAnimation death = Object.FindObjectOfType<DeathAnimation>();
        GameObject dust = Object.FindObjectOfType<PlayerInput>().transform.Find("Dust").gameObject;
        Show("King", king.GetComponent<SpriteRenderer>().color == death.colorFlashing ? "the King flashes" : "the King looks as before");
        Show("dust", dust.activeSelf && dust.GetComponent<SpriteRenderer>().enabled ? "dust shown" : "dust hidden");
        // An error result, as from an invalid instance, counts as stopped.
        RESULT result = Object.FindObjectOfType<SoundGame>().soundGameplayMusic.instance.getPlaybackState(out PLAYBACK_STATE state);
        Show("music", result == RESULT.OK && state == PLAYBACK_STATE.PLAYING ? "music playing" : "music stopped");
        Show("camera", Object.FindObjectOfType<CinemachineVirtualCamera>().Follow != null ? "camera follows the King" : "camera no longer follows");
    }

    private static void Show(string what, string text)
    {
        // The first text for a key is always printed, later ones only when they differ.
        if (!shown_.TryGetValue(what, out string old) || old != text)
        {
            shown_[what] = text;
            Print(text);
        }
    }

    private static void Print(string text)
    {
        // Seconds with two decimals in six places: frame 90 prints as "  1.50s".
        Console.WriteLine($"{frame_ * FrameTime,6:0.00}s  {text}");
    }
}
