/*
 * Runs a countdown that starts on BeginGameEvent, stops on GameOverEvent and gains seconds from
 * BonusTimeCollectedEvent. Update subtracts frame time and publishes TimesUpEvent at zero. While
 * the clock runs, one coroutine redraws the minutes and seconds text every 0.02 seconds, and a
 * separate loop alternates their color between white and gray in the last ten seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uFrame.Kernel;
using uFrame.MVVM;

public class Clock : uFrameComponent
{
    [SerializeField]
    private float _gameDuration = 30f;

    private float _currentTime = 30f;

    private bool _isRunning;

    [SerializeField]
    private tk2dTextMesh _minutes;

    [SerializeField]
    private tk2dTextMesh _seconds;

    private int _textPaletteIndex = -1;
    private int _colorIndex = 2;
    private bool _inOvertime;
    private bool _flashing;
    private int flashcounter;
    private bool _finalQuarterReached;

    public void Awake()
    {
        // Replaces the field's default so the countdown starts from the serialized _gameDuration.
        _currentTime = _gameDuration;
        this.OnEvent<BeginGameEvent>().Subscribe(evt =>
        {
            StartClock();
        }).DisposeWith(this);

        this.OnEvent<GameOverEvent>().Subscribe(evt =>
        {
            StopClock();
        }).DisposeWith(this);

        this.OnEvent<BonusTimeCollectedEvent>().Subscribe(evt =>
        {
            // Bonus time is added even while the clock is stopped.
            _currentTime += evt.BonusTime;
        }).DisposeWith(this);

        StartCoroutine(HandleFlash());
    }

    private void Update()
    {
        if (!_isRunning)
        {
            return;
        }

        _currentTime -= Time.deltaTime;

        if (_currentTime <= 0.0f)
        {
            _flashing = false;
            _currentTime = 0.0f;
            StopClock();
            // Redrawn here because StopClock has already ended UpdateClock, which would otherwise
            // never show 0:00.
            UpdateTime();
            this.Publish(new TimesUpEvent());
        }
        else if(_currentTime > 10)
        {
            _flashing = false;
        } else if(_currentTime <= 10)
        {
            //turn on flashing
            _flashing = true;
        }
    }

    private IEnumerator HandleFlash()
    {
        while (enabled)
        {
            if (_flashing && _isRunning)
            {
                // Toggles between 0 and 1 on each 0.1-second tick, so the text blinks five times a
                // second.
                flashcounter = (flashcounter == 0) ? 1 : 0;
            } else
            {
                flashcounter = 0;
            }

            _minutes.color = (flashcounter == 0) ? Color.white : Color.gray;
            _seconds.color = (flashcounter == 0) ? Color.white : Color.gray;
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void StartClock()
    {
        _isRunning = true;
        // Started by name so that StopClock can stop it with the string overload.
        StartCoroutine("UpdateClock");
    }

    private void StopClock()
    {
        _isRunning = false;
        StopCoroutine("UpdateClock");
    }

    private IEnumerator UpdateClock()
    {
        while (_isRunning)
        {
            yield return new WaitForSeconds(0.02f);
            UpdateTime();
        }
    }

    private void UpdateTime()
    {
        // For example, 65.2 seconds gives minute 1 and second 5, shown as "1:" and "05".
        int minute = Mathf.FloorToInt(_currentTime/60.0f);
        int second = Mathf.FloorToInt(_currentTime % 60.0f);

        _minutes.text = minute + ":";
        _minutes.Commit();

        _seconds.text = second.ToString("d2");
        _seconds.Commit();


    }
}
