/*
 * Base for the xUnit mission tests. Build or Load registers scene builders by name and loads one.
 * The builder creates the player, two enemies and the GUI, fills their private fields by name, and
 * stores the created objects in protected fields for the tests to drive and inspect. Record turns
 * each GUI event into a name appended to Raised, so tests can assert event order. Because Engine
 * is static, the assembly runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes on the engine stand-in as a scene file would, from an empty engine for each test.
/// </summary>
public abstract class GameTest {
    /// <summary>
    /// Names in the order their events fired. Every event made by Record appends to this one list,
    /// and Engine.Reset does not clear it.
    /// </summary>
    protected readonly List<string> Raised = new List<string>();
    protected GameManager      Manager;
    protected LevelData[]      Levels;
    protected InGameGUIManager Gui;
    protected GameObject       Player;
    protected Gun              Gun;
    protected Status[]         Enemies;
    protected Text             Countdown;
    protected Text             Spare;
    protected Image            Scope;
    protected RectTransform    AmmoRoot;
    protected Animator[]       Markers;
    protected Slider           Slider;

    protected GameTest()
    {
        // Engine holds static state, so each test instance, which xUnit creates per test, starts
        // from an empty engine.
        Engine.Reset();
    }

    protected static T Add<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    protected static void Set(object target, string field, object value)
    {
        Engine.SetField(target, field, value);
    }

    protected UnityEvent Record(string name)
    {
        // Each call makes a fresh event whose only listener appends name to Raised, so the four
        // GUI events share one ordered log.
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(() => Raised.Add(name));
        return unityEvent;
    }

    protected static void Load(Action build)
    {
        Engine.RegisterScene("Test", build);
        Application.LoadLevel("Test");
    }

    /// <summary>
    /// The Status, Animator and splineMove all sit on one object tagged Enemy. Each is handed to
    /// the DinoController, along with one animation name per list.
    /// </summary>
    protected static DinoController Dino()
    {
        var status = Add<Status>();
        status.gameObject.tag = "Enemy";
        var dino = status.gameObject.AddComponent<DinoController>();
        Set(dino, "_dinoAnimator", status.gameObject.AddComponent<Animator>());
        Set(dino, "_splineMove", status.gameObject.AddComponent<SWS.splineMove>());
        Set(dino, "_status", status);
        Set(dino, "_idleAnimations", new[] { "Idle" });
        Set(dino, "_attackAnimations", new[] { "Bite" });
        Set(dino, "_dieAnimations", new[] { "Die" });
        return dino;
    }

    protected static LevelData Level(string name, int bullets, float seconds)
    {
        var specification = ScriptableObject.CreateInstance<CustomData.MissionSpecification>();
        // Bullets are always limited, but the limit on time applies only when seconds is above
        // zero. So Level("L", 1, 0) gives an untimed mission with one bullet.
        Set(specification, "_isTimed", seconds > 0);
        Set(specification, "_timeLimit", seconds);
        Set(specification, "_areBulletsLimited", true);
        Set(specification, "_numberOfBulletsAvailable", bullets);
        var mission = new CustomData.Mission();
        Set(mission, "_specification", specification);
        var level = ScriptableObject.CreateInstance<LevelData>();
        Set(level, "_name", name);
        Set(level, "_mission", mission);
        return level;
    }

    /// <summary>
    /// Loads the first of the levels through the GameManager; each is a mission scene with a
    /// player, two dinosaurs and the GUI, plus what extra builds. A seconds of 0 is untimed.
    /// </summary>
    protected void Build(int bullets = 12, float seconds = 60, int levels = 1, Action extra = null)
    {
        Manager = Singleton<GameManager>.Instance;
        Levels = new LevelData[levels];
        for (int i = 0; i < levels; i++) {
            Levels[i] = Level("Level" + i, bullets, seconds);
            // Every level name (Level0, Level1, …) gets the same builder, so loading any level
            // rebuilds the whole mission and reassigns Player, Gun, Gui and the other fields.
            Engine.RegisterScene(Levels[i].Name, () => BuildMission(extra));
        }
        Set(Manager, "_levels", Levels);
        Set(Manager, "_levelSelectSceneName", "Select");
        // The protected fields are only set once this call has run the Level0 builder.
        Manager.LoadLevel(0);
    }

    protected void BuildMission(Action extra)
    {
        Player = new GameObject("Player");
        // The player starts inactive, so its behaviours are not woken until something activates
        // it; the first mission test checks that StartMission does.
        Player.SetActive(false);
        var controller = Player.AddComponent<FPSController>();
        Player.AddComponent<GunHanddle>();
        Gun = Player.AddComponent<Gun>();
        Enemies = new[] { Dino(), Dino() }.Select(d => d.GetComponent<Status>()).ToArray();
        Countdown = Add<Text>();
        Spare = Add<Text>();
        Scope = Add<Image>();
        var ammo = Add<AmmoGUI>();
        // Adding a Transform replaces the one the GameObject constructor made, so AmmoRoot becomes
        // this object's transform. MissionTests finds the bullet icons as the RectTransforms
        // parented to it.
        AmmoRoot = ammo.gameObject.AddComponent<RectTransform>();
        var icon = Add<RectTransform>();
        icon.gameObject.AddComponent<Image>();
        Set(ammo, "_rootRectTransform", AmmoRoot);
        Set(ammo, "_spareBulletsText", Spare);
        // The prefab carries a RectTransform and an Image. The icons tests inspect are
        // RectTransforms parented to AmmoRoot, and their Image colours are checked.
        Set(ammo, "_bulletPrefab", icon.gameObject);
        Markers = new[] { Add<Animator>(), Add<Animator>() };
        var enemyGUI = Add<EnemyGUI>();
        Set(enemyGUI, "_enemyDownAnimators", Markers);
        var zoom = Add<ZoomSlider>();
        Slider = zoom.gameObject.AddComponent<Slider>();
        Set(zoom, "_slider", Slider);

        Gui = Add<InGameGUIManager>();
        // One second between the mission's end and the completion. The tests run 0.9 s and then
        // 0.2 s to fall either side of it.
        Set(Gui, "_delayBeforeWinScreen", 1f);
        Set(Gui, "_player", controller);
        Set(Gui, "_countdownTimerTextBox", Countdown);
        Set(Gui, "_scopeImage", Scope);
        Set(Gui, "_ammoGUI", ammo);
        Set(Gui, "_enemyGUI", enemyGUI);
        Set(Gui, "_zoomSlider", zoom);
        Set(Gui, "_onMissionStarted", Record("started"));
        Set(Gui, "_onMissionCompleted", Record("completed"));
        Set(Gui, "_onMissionFailed", Record("failed"));
        Set(Gui, "_onGameCompleted", Record("game completed"));
        // extra runs last, once the GUI is wired, so whatever it adds is built into the same
        // scene.
        if (extra != null) {
            extra();
        }
    }

    protected void KillAll()
    {
        foreach (Status enemy in Enemies) {
            // 100 damage without a headshot; every test that uses this treats it as killing both
            // enemies.
            enemy.ApplyDamage(100, false);
        }
    }
}
