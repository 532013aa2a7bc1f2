/*
 * Countdown that runs on Unity's Time.time and must be polled. Start records the start time. Each
 * Update then recomputes the time remaining and raises OnFinished once it reaches zero. Pause and
 * UnPause shift the start time so that paused time is not counted. Nothing advances unless the
 * owner calls Update.
 */
using System;
using VelraVel;
using UnityEngine;

internal class CountdownUnityTime {
    /// <summary>
    /// When true, the remaining time is not clamped at zero and Update keeps recomputing after
    /// finishing, so the value goes negative.
    /// </summary>
    private readonly bool     _continueAfterReachingZero;
    private readonly TimeSpan _duration;
    private          bool     _paused   = false;
    private          bool     _finished = false;
    private          float    _start;
    private          float    _pausedAt;
    private          TimeSpan _timeRemaining;

    internal CountdownUnityTime(double seconds)
        : this(seconds, false)
    {
    }

    internal CountdownUnityTime(double seconds, bool continueAfterReachingZero)
    {
        _continueAfterReachingZero = continueAfterReachingZero;
        _duration                  = TimeSpan.FromSeconds(seconds);
    }

    internal event EventHandler OnStarted;
    internal event EventHandler OnFinished;
    internal event EventHandler OnPaused;
    internal event EventHandler OnUnpaused;

    internal TimeSpan TimeRemaining { get { return _timeRemaining; } }

    /// <summary>
    /// Clears the finished and paused state, raising OnUnpaused, before it resets the start time
    /// and raises OnStarted.
    /// </summary>
    internal void Start()
    {
        _finished = false;
        _paused   = false;
        if (OnUnpaused != null) {
            OnUnpaused(this, null);
        }
        _start = Time.time;
        if (OnStarted != null) {
            OnStarted(this, null);
        }
    }

    internal void Update()
    {
        if (_paused || (_finished && !_continueAfterReachingZero)) {
            return;
        }
        // Remaining time is the duration minus the elapsed time; a 60 s countdown started at 10 s
        // reads 15 s when Time.time is 55.
        _timeRemaining = TimeSpan.FromSeconds(_duration.TotalSeconds - (Time.time - _start));
        if (!_continueAfterReachingZero) {
            _timeRemaining = _timeRemaining < TimeSpan.Zero ? TimeSpan.Zero : _timeRemaining;
        }
        // OnFinished fires only on the first Update where the value is zero or less; _finished
        // blocks repeats until Start runs again.
        if (_finished || (_timeRemaining > TimeSpan.Zero)) {
            return;
        }
        _finished = true;
        if (OnFinished != null) {
            OnFinished(this, null);
        }
    }

    internal void Pause()
    {
        _paused = true;
        _pausedAt = Time.time;
        if (OnPaused != null) {
            OnPaused(this, null);
        }
    }

    internal void UnPause()
    {
        // The start moves by the time spent paused, so the countdown goes on from where it paused.
        if (_paused) {
            _start += Time.time - _pausedAt;
        }
        _paused = false;
        if (OnUnpaused != null) {
            OnUnpaused(this, null);
        }
    }

    internal void Restart()
    {
        Start();
    }
}
