/*
 * Main gives the Jungle and Canyon scenes the one builder BuildMission, fills the GameManager's
 * private level list and level select name by reflection, loads level 0, then plays missions until
 * the level select scene is current. Each scene load runs BuildMission, which makes new objects
 * and overwrites the static fields below, so PlayMission reads only the scene loaded last.
 * PlayMission waits for the GUI's start, hits each dinosaur once, then waits for the result the
 * GUI's events write into _result.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part on the engine stand-in: builds each mission scene in code as its scene file
/// would hold it, then plays both levels, shooting every dinosaur, and prints what the screen shows.
/// </summary>
internal static class Program {
    private static InGameGUIManager _gui;
    private static Text             _header;
    private static Text             _brief;
    private static Text             _countdown;
    private static Text             _spareBullets;
    /// <summary>
    /// One Animator per dinosaur; PlayMission prints X for each whose Triggers holds "Show" and -
    /// otherwise, so "X-" means one kill shown.
    /// </summary>
    private static Animator[]       _killMarkers;
    private static Hit_Body[]       _dinosaurs;
    private static AS_Bullet        _bullet;
    /// <summary>
    /// Null while a mission runs; the GUI's _onMissionCompleted or _onMissionFailed listener sets
    /// it to "completed" or "failed".
    /// </summary>
    private static string           _result;

    private static void Main()
    {
        Engine.RegisterScene("Jungle", BuildMission);
        Engine.RegisterScene("Canyon", BuildMission);
        // No GameManager exists yet, so Singleton makes one on a new GameObject kept across loads,
        // and it keeps its level list through each scene swap.
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Jungle gives 12 bullets and 60 seconds, Canyon 8 bullets and 45 seconds; each level's
        // Name is also the scene name that gets loaded.
        Engine.SetField(gameManager, "_levels", new[] {
            Level("Jungle", "Two raptors guard the river. Take them down.", 12, 60),
            Level("Canyon", "Two more wait in the canyon. Be quick.", 8, 45)
        });
        Engine.SetField(gameManager, "_levelSelectSceneName", "LevelSelect");
        // This loads Jungle, whose build runs inside the call, so the static fields are set before
        // the first PlayMission.
        gameManager.LoadLevel(0);
        // LevelSelect has no registered builder, so loading it builds nothing new and the loop
        // ends there.
        while (Application.loadedLevelName != "LevelSelect") {
            PlayMission(gameManager.CurrentLevelData);
        }
        Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
    }

    private static void PlayMission(LevelData level)
    {
        Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
        bool started = false;
        _result = null;
        // Added before any frame runs, so the start cannot be missed; started is local to this
        // call.
        _gui.OnMissionStarted.AddListener(() => started = true);
        // Frames of 0.05 s until the start; in the built scene the header typewriter's _onFinished
        // is wired to StartMission.
        while (!started) {
            Engine.Frame(0.05f);
        }
        Console.WriteLine(_header.text);
        // Two seconds at the default 0.02 s step is 100 frames before the brief is read.
        Engine.Run(2f);
        Console.WriteLine("Brief: " + _brief.text);
        foreach (Hit_Body dinosaur in _dinosaurs) {
            // The hit goes straight to the dinosaur with a default RaycastHit; the bullet's 100
            // damage takes the Status's 100 hp to 0, a kill in one hit.
            _gui.ShootButtonPressed();
            dinosaur.OnHit(new RaycastHit(), _bullet);
            Engine.Run(0.5f);
            Console.WriteLine("Countdown " + _countdown.text + ", spare bullets " + _spareBullets.text + ", kills " +
                string.Concat(_killMarkers.Select(m => m.Triggers.Contains("Show") ? "X" : "-")));
        }
        // The result arrives only through the GUI's events; _delayBeforeWinScreen is 1 s in the
        // built scene.
        while (_result == null) {
            Engine.Frame(0.05f);
        }
        Console.WriteLine("Mission " + _result + ": " + level.Name + " completed " + level.IsCompleted + ", being played " + level.IsBeingPlayed);
        // Any scene load this causes reruns BuildMission and replaces every static field, so it
        // comes after the result is printed.
        _gui.GoToNextMission();
    }

    /// <summary>
    /// Level("Canyon", ..., 8, 45) gives a timed, bullet-limited level with 8 bullets, 45 seconds
    /// and description "Operation Canyon"; the mission is a plain serializable class made with new.
    /// </summary>
    private static LevelData Level(string name, string brief, int bullets, float seconds)
    {
        var specification = ScriptableObject.CreateInstance<CustomData.MissionSpecification>();
        Engine.SetField(specification, "_isTimed", true);
        Engine.SetField(specification, "_timeLimit", seconds);
        Engine.SetField(specification, "_areBulletsLimited", true);
        Engine.SetField(specification, "_numberOfBulletsAvailable", bullets);
        var mission = new CustomData.Mission();
        Engine.SetField(mission, "_brief", brief);
        Engine.SetField(mission, "_description", "Operation " + name);
        Engine.SetField(mission, "_specification", specification);
        var level = ScriptableObject.CreateInstance<LevelData>();
        Engine.SetField(level, "_name", name);
        Engine.SetField(level, "_mission", mission);
        return level;
    }

    /// <summary>
    /// Wraps one listener so a serialized event field can be filled through SetField.
    /// </summary>
    private static UnityEvent Event(UnityAction action)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(action);
        return unityEvent;
    }

    private static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static void BuildMission()
    {
        // The player stays inactive, so its components get no Start or Update; only its controller
        // is handed to the GUI.
        var player = new GameObject("Player");
        player.SetActive(false);
        FPSController controller = player.AddComponent<FPSController>();
        player.AddComponent<GunHanddle>();
        player.AddComponent<Gun>();
        _countdown = Add<Text>("Countdown");
        var scope = Add<Image>("Scope");
        scope.enabled = false;

        var ammo = Add<AmmoGUI>("Ammo");
        ammo.gameObject.AddComponent<RectTransform>();
        _spareBullets = Add<Text>("Spare bullets");
        var bulletIcon = Add<RectTransform>("Bullet icon");
        bulletIcon.gameObject.AddComponent<Image>();
        Engine.SetField(ammo, "_rootRectTransform", ammo.transform);
        Engine.SetField(ammo, "_spareBulletsText", _spareBullets);
        Engine.SetField(ammo, "_bulletPrefab", bulletIcon.gameObject);

        _killMarkers = new[] { Add<Animator>("Kill marker 1"), Add<Animator>("Kill marker 2") };
        var enemyGUI = Add<EnemyGUI>("Kills");
        Engine.SetField(enemyGUI, "_enemyDownAnimators", _killMarkers);
        var zoomSlider = Add<ZoomSlider>("Zoom");
        Engine.SetField(zoomSlider, "_slider", zoomSlider.gameObject.AddComponent<Slider>());

        _dinosaurs = new Hit_Body[2];
        for (int i = 0; i < _dinosaurs.Length; i++) {
            var dinosaur = new GameObject("Raptor " + (i + 1));
            dinosaur.tag = "Enemy";
            Status status = dinosaur.AddComponent<Status>();
            _dinosaurs[i] = dinosaur.AddComponent<Hit_Body>();
            var dinoController = dinosaur.AddComponent<DinoController>();
            Engine.SetField(dinoController, "_dinoAnimator", dinosaur.AddComponent<Animator>());
            Engine.SetField(dinoController, "_splineMove", dinosaur.AddComponent<SWS.splineMove>());
            Engine.SetField(dinoController, "_status", status);
            Engine.SetField(dinoController, "_idleAnimations", new[] { "Idle", "Sniff" });
            Engine.SetField(dinoController, "_attackAnimations", new[] { "Bite" });
            Engine.SetField(dinoController, "_dieAnimations", new[] { "Die" });
            Engine.SetField(dinosaur.AddComponent<MoveAtMissionStart>(), "m_delay", 0.5f);
        }
        _bullet = Add<AS_Bullet>("Bullet");

        _gui = Add<InGameGUIManager>("GUI");
        Engine.SetField(_gui, "_delayBeforeWinScreen", 1f);
        Engine.SetField(_gui, "_player", controller);
        Engine.SetField(_gui, "_countdownTimerTextBox", _countdown);
        Engine.SetField(_gui, "_descriptionTextBox", Add<Text>("Description"));
        Engine.SetField(_gui, "_scopeImage", scope);
        Engine.SetField(_gui, "_ammoGUI", ammo);
        Engine.SetField(_gui, "_enemyGUI", enemyGUI);
        Engine.SetField(_gui, "_zoomSlider", zoomSlider);
        Engine.SetField(_gui, "_onMissionCompleted", Event(() => _result = "completed"));
        Engine.SetField(_gui, "_onMissionFailed", Event(() => _result = "failed"));
        Engine.SetField(_gui, "_onGameCompleted", Event(() => Console.WriteLine("Game completed!")));

        _header = Add<Text>("Header");
        var typewriter = _header.gameObject.AddComponent<TypewriterTween>();
        Engine.SetField(typewriter, "_text", _header);
        Engine.SetField(typewriter, "_message", "> Targets: 2");
        Engine.SetField(typewriter, "_tweenDuration", 1f);
        // The method group binds to the GUI made above, so _gui must be assigned before this line.
        Engine.SetField(typewriter, "_onFinished", Event(_gui.StartMission));

        _brief = Add<Text>("Brief");
        var typing = _brief.gameObject.AddComponent<MyTypingEffect>();
        // The enum field takes the name "Letter", which SetField parses into the enum value.
        Engine.SetField(typing, "_effectMode", "Letter");
        Engine.SetField(typing, "_playOnAwake", true);
        Engine.SetField(typing, "_letterDelay", 0.02f);
        Engine.SetField(typing, "_sounds", new[] { new AudioClip() });

        Add<AdmobAdListener>("Ads");
    }
}
