/*
 * Tests game scripts by adding components through the base test class, writing their private
 * fields by name with Set, capturing UnityEvents with Record, and then advancing a simulated clock
 * with Engine.Frame or Engine.Run. Assertions check animator states, hit points, active flags, or
 * the order of entries in Raised. Setup that has to exist before components start is wrapped in
 * Load. The last test builds its countdowns directly and calls their Update itself.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScriptTests : GameTest {
    [Fact]
    public void ScriptedOutcomesFailOnADeathBeforeOthersAnyDeathAndAfterADelay()
    {
        var other = Add<Status>();
        var last = Add<Status>();
        var dieAfterOthers = last.gameObject.AddComponent<DieAfterOthers>();
        // The last status watches the other one, so it counts as dying before the others only
        // while the other still has hit points.
        Set(dieAfterOthers, "m_statusList", new[] { other });
        Set(dieAfterOthers, "_onConditionFailed", Record("died before others"));
        Set(other.gameObject.AddComponent<LooseIfDead>(), "_onConditionFailed", Record("died"));
        var triggerLoss = Add<TriggerLoss>();
        Set(triggerLoss, "_onConditionFailed", Record("triggered"));
        Engine.Frame(0.1f);
        last.ApplyDamage(100, false);
        other.ApplyDamage(100, false);
        // The loss is delayed by 1 s. After 0.9 s it has not fired yet, and after a further 0.2 s
        // (1.1 s in total) it has.
        triggerLoss.TriggerMissionFail(1f);
        Engine.Run(0.9f);
        Assert.Equal(new[] { "died before others", "died" }, Raised);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "died before others", "died", "triggered" }, Raised);
    }

    [Fact]
    public void ExplosionLogicFailsOnTheAttackOrAnEarlyDoorAndSucceedsAtABrokenDoor()
    {
        DinoController tyranosaur = Dino();
        var animator = tyranosaur.GetComponent<Animator>();
        var lastDino = Add<Status>();
        var door = Add<Status>();
        var logic = Add<ExplosionLogic>();
        Set(logic, "m_tyranosaurController", tyranosaur);
        Set(logic, "m_lastDinoStatus", lastDino);
        Set(logic, "m_doorStatus", door);
        Set(logic, "_onConditionFailed", Record("failed"));
        Set(logic, "_onConditionSucceded", Record("succeeded"));

        // The tyrannosaur arrives before the car is allowed to explode, so it bites. The last
        // dinosaur reaches 0 hp within 0.5 s, and the failure is recorded some time between 0.5 s
        // and 1.1 s.
        logic.OnTyranosaurReachedDinosaurs();
        Assert.Equal("Bite", animator.State);
        Engine.Run(0.5f);
        Assert.Equal(0, lastDino.hp);
        Assert.Empty(Raised);
        Engine.Run(0.6f);
        Assert.Equal(new[] { "failed" }, Raised);

        // While CarCanExplode is false, the explosion leaves the animation as it was. Once the
        // flag is set, arriving plays Surprised instead of Bite.
        logic.OnCarExploded();
        Assert.Equal("Bite", animator.State);
        logic.CarCanExplode = true;
        logic.OnCarExploded();
        logic.OnTyranosaurReachedDinosaurs();
        Assert.Equal("Surprised", animator.State);

        // Between the first failure and the final success, this run of door events records exactly
        // two more failures. Success is recorded by the end of the 2 s that follow the tyrannosaur
        // reaching the door at 0 hp.
        logic.OnDoorClosed();
        Engine.Run(1.3f);
        logic.OnLastDinosaurReachedDoor();
        logic.OnDoorClosed();
        logic.OnTyranosaurReachedDoor();
        door.ApplyDamage(100, false);
        logic.OnTyranosaurReachedDoor();
        Engine.Run(2f);
        Assert.Equal(new[] { "failed", "failed", "failed", "succeeded" }, Raised);
    }

    [Fact]
    public void AHitActivatesItsConditionAndTheSequenceStepRuns()
    {
        HitCondition part = null;
        Load(() =>
        {
            part = Add<HitCondition>();
            part.gameObject.AddComponent<Status>();
            // Step is a non-public type nested in Sequence, so it is created through reflection.
            // Array.CreateInstance gives the array Step as its element type, which the _sequence
            // field needs.
            var step = Activator.CreateInstance(typeof(Sequence).GetNestedType("Step", BindingFlags.NonPublic));
            Set(step, "Condition", part.gameObject.AddComponent<Condition>());
            Set(step, "Action", Record("step"));
            var steps = Array.CreateInstance(step.GetType(), 1);
            steps.SetValue(step, 0);
            Set(Add<Sequence>(), "_sequence", steps);
        });
        var bullet = Add<AS_Bullet>();
        bullet.Damage = 30;
        // With bullet damage of 30, hp falls to 70. The hit also satisfies the Condition on the
        // same object, so the step's action runs.
        part.OnHit(new RaycastHit(), bullet);
        Assert.Equal(new[] { "step" }, Raised);
        Assert.Equal(70, part.GetComponent<Status>().hp);
    }

    [Fact]
    public void SequentialTargetsTakeTheirPartsInOrderAndTheLastHitKills()
    {
        Status status = null;
        SequentialHitter[] parts = null;
        GameObject[] canvases = null;
        Load(() =>
        {
            DinoController dino = Dino();
            status = dino.GetComponent<Status>();
            status.hp = 150;
            parts = new[] { Add<SequentialHitter>(), Add<SequentialHitter>() };
            canvases = new[] { new GameObject("Canvas 1"), new GameObject("Canvas 2") };
            var target = dino.gameObject.AddComponent<SequentialTarget>();
            Set(target, "_status", status);
            Set(target, "_dinoController", dino);
            Set(target, "_animations", new[] { "Flinch" });
            Set(target, "_targets", parts);
            Set(target, "_canvases", canvases);
        });
        // Only the first part's canvas starts out active.
        Assert.Equal(new[] { true, false }, canvases.Select(c => c.activeSelf));
        // Part 1 is hit before part 0 and changes nothing. The hp and canvas asserts further down
        // show that non-final hits do no damage and only move the active canvas and enabled part
        // forward.
        parts[1].OnHit(new RaycastHit(), null);
        parts[0].OnHit(new RaycastHit(), null);
        parts[0].OnHit(new RaycastHit(), null);
        Assert.Equal("Flinch", status.GetComponent<Animator>().State);
        Assert.Equal(new[] { false, true }, parts.Select(p => p.enabled));
        Assert.Equal(new[] { false, true }, canvases.Select(c => c.activeSelf));
        Assert.Equal(150, status.hp);
        // Hitting the last part in the order takes all 150 hp and hides its canvas.
        parts[1].OnHit(new RaycastHit(), null);
        Assert.Equal(0, status.hp);
        Assert.False(canvases[1].activeSelf);
    }

    [Fact]
    public void TheDinosaurAnimatesAndItsPathResumesOnlyWhileItIsAlive()
    {
        DinoController dino = Dino();
        var animator = dino.GetComponent<Animator>();
        var path = dino.GetComponent<SWS.splineMove>();
        Engine.Frame(0.1f);
        path.StartMove();
        dino.Attack();
        Assert.Equal("Bite", animator.State);
        Assert.True(path.IsPaused);
        // The bite pauses the path, and it has resumed within 2 s.
        Engine.Run(2f);
        Assert.False(path.IsPaused);
        dino.Surprised();
        Assert.Equal("Surprised", animator.State);
        Engine.Run(2.5f);
        Assert.False(path.IsPaused);
        dino.Pause(1f);
        Assert.Equal("Idle", animator.State);
        // Damage first makes the animation Die. After 1.5 s, which is past the 1 s pause, the path
        // is still paused, so a dead dinosaur's path does not resume.
        dino.GetComponent<Status>().ApplyDamage(100, false);
        Assert.Equal("Die", animator.State);
        Engine.Run(1.5f);
        Assert.True(path.IsPaused);
    }

    [Fact]
    public void TheBillboardTurnsTheCamerasWay()
    {
        var camera = Add<Camera>();
        // The camera sits at the origin looking toward (1,0,1), so its forward is (√0.5, 0, √0.5).
        camera.transform.LookAt(new Vector3(1, 0, 1), Vector3.up);
        var billboard = Add<Billboard>();
        billboard.transform.position = new Vector3(5, 2, -3);
        Set(billboard, "_cameraToFace", camera);
        Engine.Frame(0.1f);
        // The billboard's forward ends up equal to the camera's forward. It is not the direction
        // from (5,2,-3) toward the camera, so the result does not depend on where the billboard
        // is.
        Vector3 facing = billboard.transform.rotation * Vector3.forward;
        Assert.Equal(Math.Sqrt(0.5), facing.x, 4);
        Assert.Equal(0, facing.y, 4);
        Assert.Equal(Math.Sqrt(0.5), facing.z, 4);
    }

    [Fact]
    public void TheBriefIsTypedLetterByLetterOrWordByWordInUpperCaseWithSounds()
    {
        Text letters = null;
        Text words = null;
        Load(() =>
        {
            letters = TypingEffect("Letter", Record("letters typed"));
            words = TypingEffect("Word", Record("words typed"));
        });
        // Times are cumulative: 0.2 s, then 0.7 s, then 1.7 s, each advanced in 0.05 s steps. The
        // source "Go  on" has two spaces and is forced to "GO  ON".
        Engine.Run(0.2f, 0.05f);
        Assert.Equal(new[] { "GO", "GO" }, new[] { letters.text, words.text });
        Engine.Run(0.5f, 0.05f);
        Assert.Equal(new[] { "GO ", "O" }, new[] { letters.text, words.text });
        Engine.Run(1f, 0.05f);
        Assert.Equal(new[] { "GO  ON", "" }, new[] { letters.text, words.text });
        // Word mode finishes first and leaves empty text, and then letter mode finishes with the
        // full upper-case string.
        Assert.Equal(new[] { "words typed", "letters typed" }, Raised);
        var audio = letters.GetComponent<AudioSource>();
        Assert.Equal(6, audio.Played.Count);
        // Zipping the list against itself shifted by one pairs each clip with the one before it.
        // Every pair must differ, so with two clips the six plays alternate.
        Assert.All(audio.Played.Skip(1).Zip(audio.Played, (a, b) => a != b), Assert.True);
    }

    /// <summary>
    /// Builds a Text driven by a MyTypingEffect whose _effectMode is the given mode string. Both
    /// delays and both clips are the same for each mode, so only the mode differs between the two
    /// texts.
    /// </summary>
    private Text TypingEffect(string mode, UnityEngine.Events.UnityEvent finished)
    {
        var text = Add<Text>();
        var typing = text.gameObject.AddComponent<MyTypingEffect>();
        Set(typing, "_text", "Go  on");
        Set(typing, "_effectMode", mode);
        Set(typing, "_playOnAwake", true);
        Set(typing, "_forceUppercase", true);
        Set(typing, "_letterDelay", 0.1f);
        Set(typing, "_wordDelay", 0.5f);
        Set(typing, "_sounds", new[] { new AudioClip(), new AudioClip() });
        Set(typing, "_tweenFinished", finished);
        return text;
    }

    [Fact]
    public void FailedOrDismissedAdsAreAskedForAgain()
    {
        Load(() => Add<AdmobAdListener>());
        // The requests made during Load are cleared, so only the callbacks below are counted.
        AdmobAd.Instance().Requests.Clear();
        AdmobAdAgent.ReceiveAd();
        AdmobAdAgent.FailToReceiveAd("no fill");
        AdmobAdAgent.FailToReceiveAdInterstitial("no fill");
        AdmobAdAgent.DismissScreenInterstitial();
        // A received banner adds no request. The banner failure, the interstitial failure and the
        // dismissal each add one request, in call order.
        Assert.Equal(new[] { "Banner SmartBanner Bottom True", "Interstitial True", "Interstitial True" }, AdmobAd.Instance().Requests);
    }

    [Fact]
    public void TheCountdownClampsAtZeroOrRunsPastItFinishesOnceAndLeavesPausesOut()
    {
        var clamped = new CountdownUnityTime(1);
        var pastZero = new CountdownUnityTime(1, true);
        int finished = 0;
        clamped.OnFinished += (sender, e) => finished++;
        pastZero.OnFinished += (sender, e) => finished++;
        clamped.Start();
        pastZero.Start();
        Engine.Frame(0.5f);
        clamped.Pause();
        Engine.Frame(5f);
        clamped.UnPause();
        // The 5 s frame passes while the countdown is paused and is left out, so 0.5 s of the 1 s
        // remains.
        clamped.Update();
        Assert.Equal(0.5, clamped.TimeRemaining.TotalSeconds, 3);
        for (int i = 0; i < 2; i++) {
            Engine.Frame(1f);
            clamped.Update();
            pastZero.Update();
        }
        // The clamped countdown goes 0.5 → 0 on the first loop update and stays at 0. The other
        // counts all 7.5 s, including the pause, so 1 − 7.5 = −6.5.
        Assert.Equal(TimeSpan.Zero, clamped.TimeRemaining);
        Assert.Equal(-6.5, pastZero.TimeRemaining.TotalSeconds, 3);
        // Each countdown fires OnFinished once, even though it is updated again after reaching
        // zero.
        Assert.Equal(2, finished);
    }
}
