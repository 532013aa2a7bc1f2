/*
 * Plays whole missions through the GameTest builders and checks what the player sees and which
 * events fire. It covers ammo split and icons, countdown text and colour, the zoom slider, success
 * and failure, level progression, moving paths and the typed header. Each test builds a scene,
 * calls Gui.StartMission, and then advances time with Engine.Run while acting through the GUI's
 * button and event methods. Timings are picked to fall just before or after the one-second win
 * delay and the time limits given to Build.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : GameTest {
    private RectTransform[] Icons()
    {
        // The bullet icons are the RectTransforms under AmmoRoot. FindObjectsOfType returns only
        // those on active objects.
        return UnityEngine.Object.FindObjectsOfType<RectTransform>().Where(t => t.parent == AmmoRoot).ToArray();
    }

    [Fact]
    public void StartingAMissionSplitsTheAmmoStartsTheCountdownAndMarksTheLevelPlayed()
    {
        Build();
        Gui.StartMission();
        Engine.Run(0.5f);
        Assert.True(Player.activeSelf);
        // Build's default of 12 bullets splits into 5 in the clip and 7 spare, so the spare text
        // reads 7 and there is one icon per round in the clip.
        Assert.Equal(new[] { 5, 7 }, new[] { Gun.Clip, Gun.AmmoPack });
        // 60 s minus 0.5 s leaves 59.5 s, shown as 00:59, so the display drops the fraction.
        Assert.Equal("00:59", Countdown.text);
        Assert.Equal("7", Spare.text);
        Assert.Equal(5, Icons().Length);
        Assert.Equal(new[] { "started" }, Raised);
        Assert.True(Levels[0].IsBeingPlayed);
    }

    [Fact]
    public void AMissionSceneRunOnItsOwnTakesTheTestSpecification()
    {
        Load(() => BuildMission(null));
        Gui.StartMission();
        Engine.Run(0.5f);
        // With no LevelData chosen by GameManager, the mission gives 5 in the clip and 5 spare and
        // a 90 s limit; 89.5 s left reads 01:29.
        Assert.Equal(new[] { 5, 5 }, new[] { Gun.Clip, Gun.AmmoPack });
        Assert.Equal("01:29", Countdown.text);
    }

    [Fact]
    public void KillingEveryEnemyCompletesTheMissionAfterTheDelayAndTheGameOnTheLastLevel()
    {
        Build(levels: 2);
        Gui.StartMission();
        Enemies[0].ApplyDamage(100, true);
        Enemies[1].ApplyDamage(100, false);
        // Each kill sets Headshot on the next enemy-down marker in kill order, and triggers Show
        // on it exactly once.
        Assert.True(Markers[0].Bools["Headshot"]);
        Assert.False(Markers[1].Bools["Headshot"]);
        Assert.All(Markers, m => Assert.Equal(new[] { "Show" }, m.Triggers));
        // 0.9 s is inside the one-second delay, so the gun still works. After 1.1 s in all,
        // completion has fired and every behaviour on the player is off.
        Engine.Run(0.9f);
        Assert.True(Gun.enabled);
        Engine.Run(0.2f);
        Assert.All(Player.GetComponents<MonoBehaviour>(), b => Assert.False(b.enabled));
        Assert.True(Levels[0].IsCompleted);
        Assert.False(Levels[0].IsBeingPlayed);
        Assert.Equal(new[] { "started", "completed" }, Raised);

        // Level1 is the last of two levels, so completing it raises completed and then game
        // completed.
        Gui.GoToNextMission();
        Gui.StartMission();
        KillAll();
        Engine.Run(1.1f);
        Assert.Equal(new[] { "started", "completed", "started", "completed", "game completed" }, Raised);
    }

    [Theory]
    [InlineData("out of bullets")]
    [InlineData("time up")]
    [InlineData("ally killed")]
    [InlineData("condition failed")]
    public void LosingFailsTheMissionAndExitsTheLevel(string cause)
    {
        Status ally = null;
        MissionSuccessCondition condition = null;
        // Two bullets and ten seconds keep every cause short: two shots empty the gun, and
        // Run(10f) reaches the time limit. The ally is a Status tagged Ally.
        Build(bullets: 2, seconds: 10, extra: () =>
        {
            ally = Add<Status>();
            ally.gameObject.tag = "Ally";
            condition = Add<MissionSuccessCondition>();
        });
        Gui.StartMission();
        if (cause == "out of bullets") {
            Gui.ShootButtonPressed();
            Gui.ShootButtonPressed();
        } else if (cause == "time up") {
            Engine.Run(10f);
        } else if (cause == "ally killed") {
            ally.ApplyDamage(100, false);
        } else {
            condition.OnConditionFailed.Invoke();
        }
        Engine.Run(1.1f);
        // Each cause on its own raises failed after started, and leaves the level neither played
        // nor completed.
        Assert.Equal(new[] { "started", "failed" }, Raised);
        Assert.False(Levels[0].IsBeingPlayed);
        Assert.False(Levels[0].IsCompleted);
    }

    [Theory]
    [InlineData("kill after failure", "failed")]
    [InlineData("success after failure", "completed")]
    [InlineData("time up after last kill", "completed")]
    [InlineData("last bullet after success", "completed")]
    public void AResultStandsUnlessSuccessFollowsAFailure(string order, string result)
    {
        MissionSuccessCondition condition = null;
        // With one bullet, a single shot empties the gun. Only the time-up case has a limit (1 s),
        // which Run(3f) passes after the kills.
        Build(bullets: 1, seconds: order == "time up after last kill" ? 1 : 0, extra: () => condition = Add<MissionSuccessCondition>());
        Gui.StartMission();
        // Killing everyone after the last bullet is spent keeps the failure. The condition
        // succeeding after it failed gives completion instead.
        if (order == "kill after failure") {
            Gui.ShootButtonPressed();
            KillAll();
        } else if (order == "success after failure") {
            condition.OnConditionFailed.Invoke();
            condition.OnConditionSucceded.Invoke();
        } else if (order == "last bullet after success") {
            condition.OnConditionSucceded.Invoke();
            Gui.ShootButtonPressed();
        } else {
            KillAll();
        }
        Engine.Run(3f);
        Assert.Contains(result, Raised);
        // Whichever outcome is expected, the other is never raised, so a later event cannot add a
        // second result.
        Assert.DoesNotContain(result == "completed" ? "failed" : "completed", Raised);
        Assert.Equal(result == "completed", Levels[0].IsCompleted);
    }

    [Fact]
    public void TheCountdownShowsMinutesAndSecondsAndTurnsRedAtAQuarterOfTheLimit()
    {
        Build(seconds: 80);
        Gui.StartMission();
        Engine.Run(0.5f);
        // 80 s minus 0.5 s leaves 79.5 s, which reads 01:19.
        Assert.Equal("01:19", Countdown.text);
        Engine.Run(59f);
        Assert.Equal("00:20", Countdown.text);
        // A quarter of 80 s is 20 s. With 20.5 s left the text is still white; after another 0.6
        // s, 19.9 s are left and it is red.
        Assert.Equal(Color.white, Countdown.color);
        Engine.Run(0.6f);
        Assert.Equal("00:19", Countdown.text);
        Assert.Equal(Color.red, Countdown.color);
    }

    [Fact]
    public void TheGameManagerGoesToTheNextLevelRetriesAndShowsTheLoadingScreenOnlyWhenAsked()
    {
        Build(levels: 2);
        var loading = new GameObject("Loading");
        loading.SetActive(false);
        // Under the manager, the loading screen's Kept follows the manager's through the parent
        // chain of GameObject.Kept.
        loading.transform.SetParent(Manager.transform, false);
        Set(Manager, "_loadingScreen", loading);
        bool shownWhileLoading = false;
        // The Select builder records whether the loading screen was active while that scene was
        // being built.
        Engine.RegisterScene("Select", () => shownWhileLoading = loading.activeSelf);

        Gui.GoToNextMission();
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Same(Levels[1], Manager.CurrentLevelData);
        InGameGUIManager previous = Gui;
        Gui.RetryMission();
        Assert.Equal("Level1", Application.loadedLevelName);
        // previous == null uses the overloaded operator, which is true once the old GUI is
        // destroyed. Gui now holds the one made by the reloaded Level1 builder.
        Assert.True(previous == null && Gui != null);
        Gui.GoToNextMission();
        // After the last of the two levels, the next mission is the Select scene. The loading
        // screen shows while it loads and is hidden afterwards.
        Assert.Equal("Select", Application.loadedLevelName);
        Assert.True(shownWhileLoading);
        Assert.False(loading.activeSelf);

        Manager.LoadLevel(0);
        Gui.GoToMainWithoutLoading();
        Assert.Equal("Select", Application.loadedLevelName);
        // The Select builder runs again here and overwrites shownWhileLoading, so false means the
        // loading screen stayed hidden.
        Assert.False(shownWhileLoading);
    }

    [Fact]
    public void TheShootButtonFiresTheGun()
    {
        Build();
        Gui.StartMission();
        Gui.ShootButtonPressed();
        // One shot takes the clip of 5 down to 4.
        Assert.Equal(4, Gun.Clip);
    }

    [Fact]
    public void TheAmmoDisplayFollowsShotsChamberingAndAReload()
    {
        Build();
        Gui.StartMission();
        RectTransform[] icons = Icons();
        Gui.ShootButtonPressed();
        Engine.Run(0.5f);
        // After one shot, the first icon is fully transparent, the next is white, and the ones
        // behind it are at half alpha.
        Assert.Equal(0f, icons[0].GetComponent<Image>().color.a);
        Assert.Equal(-320f, icons[0].anchoredPosition.x);
        Assert.Equal(-20f, icons[1].anchoredPosition.x);
        Assert.Equal(Color.white, icons[1].GetComponent<Image>().color);
        Assert.Equal(0.5f, icons[2].GetComponent<Image>().color.a);
        for (int i = 0; i < 4; i++) {
            Gui.ShootButtonPressed();
        }
        // Five shots empty the clip of 5, and the reload moves 5 of the 7 spare rounds in, leaving
        // 2.
        Assert.Equal("2", Spare.text);
        Assert.Equal(new Vector2(0, 25), icons[1].anchoredPosition);
        Assert.Equal(0.5f, icons[1].GetComponent<Image>().color.a);
        Assert.Equal(Color.white, icons[0].GetComponent<Image>().color);
    }

    [Fact]
    public void TheZoomSliderTogglesAndAdjustsTheZoomByWholeStepsAndAReloadSetsItBackToZero()
    {
        // Six bullets give a clip of 5 and 1 spare, so the fifth shot empties the clip and a
        // reload follows.
        Build(bullets: 6);
        Gui.StartMission();
        Slider.value = 1.4f;
        Assert.True(Gun.Zooming);
        Assert.True(Scope.enabled);
        // The slider's 1.4 and 2.3 become the whole zoom levels 1 and 2.
        Assert.Equal(1, Gun.ZoomLevel);
        Slider.value = 2.3f;
        Assert.Equal(2, Gun.ZoomLevel);
        for (int i = 0; i < 5; i++) {
            Gui.ShootButtonPressed();
        }
        // The reload after the fifth shot puts the slider back to 0, which ends zooming and hides
        // the scope.
        Assert.Equal(0f, Slider.value);
        Assert.False(Gun.Zooming);
        Assert.False(Scope.enabled);
        Assert.Equal(0, Gun.ZoomLevel);
    }

    [Fact]
    public void PathsStartWhenTheMissionStartsAfterTheirDelayAndWhenItIsCompleted()
    {
        SWS.splineMove atStart = null;
        SWS.bezierMove atCompletion = null;
        Build(extra: () =>
        {
            atStart = Add<SWS.splineMove>();
            // The start path waits 1 s after StartMission. The completion mover picks the
            // bezierMove on its object by the name in _movementType.
            Set(atStart.gameObject.AddComponent<MoveAtMissionStart>(), "m_delay", 1f);
            atCompletion = Add<SWS.bezierMove>();
            Set(atCompletion.gameObject.AddComponent<MoveAtMissionComplete>(), "_movementType", "bezierMove");
        });
        Engine.Frame(0.1f);
        Gui.StartMission();
        Engine.Run(0.9f);
        // 0.9 s is short of the 1 s delay, and the following 0.2 s passes it.
        Assert.False(atStart.IsMoving);
        Engine.Run(0.2f);
        Assert.True(atStart.IsMoving);
        Assert.False(atCompletion.IsMoving);
        KillAll();
        Engine.Run(1.1f);
        // The completion path moves once the one-second win delay after the kills has run out.
        Assert.True(atCompletion.IsMoving);
    }

    [Fact]
    public void TheOperationHeaderIsTypedWithTheLevelNameOrAsATestAndThenFinishes()
    {
        Text text = null;
        Action buildTypewriter = () =>
        {
            text = Add<Text>();
            var typewriter = text.gameObject.AddComponent<TypewriterTween>();
            Set(typewriter, "_text", text);
            Set(typewriter, "_message", "Go");
            Set(typewriter, "_tweenDuration", 1f);
            Set(typewriter, "_onFinished", Record("typed"));
        };
        Build(extra: buildTypewriter);
        Engine.Run(0.5f);
        Assert.InRange(text.text.Length, 1, 20);
        // The full text, "> Operation Level0\nGo", is 21 characters, so a length of at most 20
        // means typing is not finished. The arguments are ordered so that the typed text must be a
        // prefix of the full text.
        Assert.StartsWith(text.text, "> Operation Level0\nGo");
        Engine.Run(0.6f);
        Assert.Equal("> Operation Level0\nGo", text.text);
        Assert.Equal(new[] { "typed" }, Raised);

        // The engine restarts without a GameManager level, so the header reads Test Operation.
        // Raised is not cleared, so a second typed is appended.
        Engine.Reset();
        Load(buildTypewriter);
        Engine.Run(1.1f);
        Assert.Equal("> Test Operation\nGo", text.text);
        Assert.Equal(new[] { "typed", "typed" }, Raised);
    }
}
