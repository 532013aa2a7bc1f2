/*
 * Runs a mission's lifecycle and HUD. Awake finds the player's gun handle, the tagged enemies and
 * allies and every MissionSuccessCondition, then subscribes to their kill and condition events.
 * StartMission sets Running, configures the guns and ammo display from the mission specification
 * and starts a countdown for timed missions. Kills, shots, time-outs and condition events move
 * _missionState to Completed or Failed and start MissionOver. After a delay, MissionOver disables
 * the player scripts and reports the result to the level data and the UnityEvents.
 */
using System;
using System.Collections;
using VelraVel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class InGameGUIManager : MonoBehaviour {
    [SerializeField] private float _delayBeforeWinScreen;

    [SerializeField] private FPSController  _player;
    [SerializeField] private Text           _countdownTimerTextBox;
    [SerializeField] private Text           _descriptionTextBox;
    [SerializeField] private Image          _scopeImage;
    [SerializeField] private AmmoGUI        _ammoGUI;
    [SerializeField] private EnemyGUI       _enemyGUI;
    [SerializeField] private ZoomSlider     _zoomSlider;
    [SerializeField] private UnityEvent     _onMissionStarted;
    [SerializeField] private UnityEvent     _onMissionCompleted;
    [SerializeField] private UnityEvent     _onMissionFailed;
    [SerializeField] private UnityEvent     _onGameCompleted;

    /// <summary>
    /// Starts as Paused, so Update does nothing and kills cannot win the mission until StartMission
    /// sets Running.
    /// </summary>
    private CustomEnum.MissionState               _missionState = CustomEnum.MissionState.Paused;
    /// <summary>
    /// Shots left for the whole mission; it is set only when bullets are limited.
    /// </summary>
    private uint                                  _numberOfBulletsLeft;
    private uint                                  _numberOfEnemiesLeft;
    private CountdownUnityTime                    _countdown;
    private GunHanddle                            _gunHandle;
    private GameManager                           _gameManager;
    private CustomData.MissionSpecification         _missionSpecification;
    private LevelData                             _levelData;
    private Gun[]                                 _guns;
    private GameObject[]                          _enemies;

    public UnityEvent OnMissionStarted                 { get { return _onMissionStarted; } }
    public UnityEvent OnMissionCompleted                 { get { return _onMissionCompleted; } }

    private void Awake()
    {
        _gameManager = Singleton<GameManager>.Instance;

        _gunHandle = _player.GetComponent<GunHanddle>();
        _zoomSlider.Initialise(_gunHandle);

        _enemies         = GameObject.FindGameObjectsWithTag("Enemy");
        // The count is taken once from the objects tagged Enemy when Awake runs; only those with a
        // Status subscribe, so only their kills decrement it.
        _numberOfEnemiesLeft = (uint) _enemies.Length;

        _levelData = _gameManager.CurrentLevelData;
        // Without current level data, a specification is loaded from Resources instead, and the
        // later level start, completion and exit calls are skipped.
        if (_levelData != null) {
            _missionSpecification = _levelData.Mission.Specification;
        } else {
            _missionSpecification = Resources.Load("testing-specs") as CustomData.MissionSpecification;
        }

        if (_descriptionTextBox != null && _levelData != null) {
            _descriptionTextBox.text = _levelData.Mission.Description;
        }

        foreach (GameObject enemy in _enemies) {
            var enemyStatus = enemy.GetComponent<Status>();
            if (enemyStatus == null) {
                continue;
            }
            enemyStatus.OnKilled += HandleOnEnemyKilled;
        }

        foreach (GameObject ally in GameObject.FindGameObjectsWithTag("Ally")) {
            var allyStatus = ally.GetComponent<Status>();
            if (allyStatus != null) {
                allyStatus.OnKilled += HandleOnAllyKilled;
            }
        }

        foreach (var condition in FindObjectsOfType<MissionSuccessCondition>())
        {
            // Any condition in the scene can end the mission as a success or as a failure.
            condition.OnConditionFailed.AddListener(() => HandleOnConditionFailed());
            condition.OnConditionSucceded.AddListener(() => HandleOnConditionSucceded());
        }
    }

    private void Update()
    {
        // Once the mission leaves Running, the countdown is no longer polled and the timer text
        // stops changing.
        if (_missionState != CustomEnum.MissionState.Running) return;

        if (_missionSpecification.IsTimed) {
            _countdown.Update();
            TimeSpan remainingTime = _countdown.TimeRemaining;
            if (_countdownTimerTextBox == null) return;
            // The text turns red in the last quarter of the limit; with a 60 s limit that means at
            // 15 s or less.
            if (remainingTime.TotalSeconds <= (_missionSpecification.TimeLimit / 4d)) {
                _countdownTimerTextBox.color = Color.red;
            }
            _countdownTimerTextBox.text = VelraVel.Utils.GetFormattedTimeSpan(remainingTime);
        }
    }

    private IEnumerator MissionOver()
    {
        yield return new WaitForSeconds(_delayBeforeWinScreen);

        // Disabling every MonoBehaviour on the player stops further input and shooting once the
        // result is shown.
        foreach (MonoBehaviour playerScript in _player.GetComponents<MonoBehaviour>()) playerScript.enabled = false;

        Screen.lockCursor = false;
        // The state is read after the delay, so a state change during the wait decides which
        // outcome is reported.
        if (_missionState == CustomEnum.MissionState.Completed)
        {
            // Without level data, a completed mission fires none of the completion events.
            if (_levelData == null)
                yield break;

            _levelData.CompleteLevel();
            _onMissionCompleted.Invoke();
            if (_gameManager.IsLastLevel)
                _onGameCompleted.Invoke();
        }
        else
        {
            if (_levelData != null)
                _levelData.ExitLevel();

            _onMissionFailed.Invoke();
        }
    }

    private void HandleOnEnemyKilled(bool headshot)
    {
        _numberOfEnemiesLeft--;
        if (_enemyGUI != null) {
            _enemyGUI.HandleOnEnemyKilled(headshot);
        }

        // The win is declared only by the kill that brings the count to zero while the mission is
        // running.
        if (_numberOfEnemiesLeft != 0 || _missionState != CustomEnum.MissionState.Running) return;
        _missionState = CustomEnum.MissionState.Completed;
        StartCoroutine(MissionOver());
    }

    private void HandleOnAllyKilled(bool headshot)
    {
        // Only a Running state turns into Failed; in any state other than Failed, MissionOver
        // still starts with the state left as it was.
        if (_missionState == CustomEnum.MissionState.Failed) return;
        if (_missionState == CustomEnum.MissionState.Running) _missionState = CustomEnum.MissionState.Failed;
        StartCoroutine(MissionOver());
    }

    private void HandleOnConditionFailed()
    {
        if (_missionState == CustomEnum.MissionState.Failed) return;
        if (_missionState == CustomEnum.MissionState.Running) _missionState = CustomEnum.MissionState.Failed;
        StartCoroutine(MissionOver());
    }

    private void HandleOnConditionSucceded()
    {
        // A success replaces any other state, including Failed.
        if (_missionState == CustomEnum.MissionState.Completed) return;
        _missionState = CustomEnum.MissionState.Completed;
        StartCoroutine(MissionOver());
    }

    private void HandleTimeIsUp(object sender, EventArgs eventArgs)
    {
        // Running out of time is ignored once all enemies are down.
        if (_numberOfEnemiesLeft <= 0) {
            return;
        }

        _missionState = CustomEnum.MissionState.Failed;
        StartCoroutine(MissionOver());
    }

    /// <summary>
    /// Running out of bullets with enemies left is a loss while running; the count must not already
    /// be zero, since uint underflows.
    /// </summary>
    private void HandleOnShotFired()
    {
        _numberOfBulletsLeft--;
        // A loss needs all three: the last bullet spent, enemies still alive and the mission still
        // running.
        if (_numberOfBulletsLeft != 0 || _numberOfEnemiesLeft <= 0 || _missionState != CustomEnum.MissionState.Running) {
            return;
        }
        _missionState = CustomEnum.MissionState.Failed;
        StartCoroutine(MissionOver());
    }

    private void AdjustGunSettings(Gun gun)
    {
        gun.InfinityAmmo = false;
        // The mission's bullet total is split between the clip and the ammo pack; 12 bullets with
        // a clip size of 5 give Clip 5 and AmmoPack 7.
        gun.Clip         = Mathf.Clamp(_missionSpecification.NumberOfBulletsAvailable, 0, gun.ClipSize);
        gun.AmmoPackMax  = _missionSpecification.NumberOfBulletsAvailable;
        gun.AmmoPack     = Mathf.Clamp(_missionSpecification.NumberOfBulletsAvailable - gun.Clip, 0, gun.AmmoPackMax);
        gun.OnShotFired += HandleOnShotFired;
    }

    public void StartMission()
    {
        _player.gameObject.SetActive(true);
        _missionState = CustomEnum.MissionState.Running;

        if (_levelData != null)
            _levelData.StartLevel();

        // Guns are looked up when the mission starts, so only guns present at that moment are
        // configured and subscribed.
        _guns = FindObjectsOfType<Gun>();
        if (_missionSpecification.IsTimed) {
            // A new countdown is made on each start, and HandleTimeIsUp fails the mission when it
            // finishes.
            _countdown           =  new CountdownUnityTime(_missionSpecification.TimeLimit);
            _countdown.OnFinished += HandleTimeIsUp;
            _countdown.Start();
        }

        foreach (Gun gun in _guns) {
            gun._scopeImage = _scopeImage;
            if (_missionSpecification.AreBulletsLimited) {
                _zoomSlider.AddGun(gun);
                AdjustGunSettings(gun);
            }
        }
        if (_missionSpecification.AreBulletsLimited) {
            _numberOfBulletsLeft = (uint)_missionSpecification.NumberOfBulletsAvailable;
            // The ammo display is sized from the first gun found and listens to every gun, so at
            // least one Gun must exist when bullets are limited.
            _ammoGUI.Initialise(_guns[0].Clip, _guns[0].AmmoPack, _guns);
        }

        _onMissionStarted.Invoke();
    }

    public void GoToNextMission()
    {
        _gameManager.LoadNextLevel();
    }

    public void RetryMission()
    {
        _gameManager.ReloadLevel();
    }

    public void GoToMain()
    {
        _gameManager.LoadLevelSelect(false);
    }

    public void GoToMainWithoutLoading()
    {
        _gameManager.LoadLevelSelect(true);
    }

    public void ShootButtonPressed()
    {
        if (_gunHandle != null) {
            _gunHandle.Shoot();
        }
    }
}
