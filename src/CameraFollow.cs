/*
 * Scrolls the camera downward after a target, moving only along y while x and z stay at their
 * starting values. After BeginGameEvent, two coroutines lower the shared _currentY. Follow pulls
 * it down to the target's height plus _offset each frame, and Descend steps it down a sixteenth of
 * a unit every descentRate seconds. Both loops end once _currentY is clamped at minHeight + 4.5.
 * Update ends play when the target stays too far above the camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uFrame.Kernel;
using uFrame.MVVM;

public class CameraFollow : uFrameComponent {
    private float _startX;
    private float _startZ;
    private float _currentY;

    [SerializeField]
    private Transform _target;
    public float minHeight;
    /// <summary>
    /// Set when the floor is reached; it ends both coroutine loops and nothing here clears it.
    /// </summary>
    private bool minHeightReached;
    [SerializeField]
    private float _offset;
    private float _lookOffset;

    public float currentOutOfBoundsDuration;

    public float Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    public float LookOffset
    {
        get { return _lookOffset; }
        set { _lookOffset = value; }
    }

    [SerializeField]
    private float descentRate = 3.0f;

    public float delayBeforeOutOfBounds = 1.25f;

    public float outOfBoundsOffset = 5.625f;

    private bool isPaused = true;

    private void Awake()
    {
        this.OnEvent<BeginGameEvent>().Subscribe(evt =>
        {
            isPaused = false;
            StartCoroutine(Follow());
            StartCoroutine(Descend());

            Debug.Log("SHoudl unpause");
        }).DisposeWith(this);

        this.OnEvent<GameOverEvent>().Subscribe(evt =>
        {
            isPaused = true;
            StopAllCoroutines();
        }).DisposeWith(this);

        _currentY = transform.position.y;
        _startZ = transform.position.z;
        _startX = transform.position.x;
    }

    private IEnumerator Descend()
    {
        if (!isPaused && _target != null)
        {
            while (!minHeightReached)
            {
                yield return new WaitForEndOfFrame();

                if (_target == null)
                {
                    yield break;
                }

                // Steps down 1/16 unit and snaps to the 1/16 grid, e.g. 10.0 becomes 9.9375.
                _currentY = Mathf.Round((_currentY - 0.0625f) * 16f) / 16f;

                AdjustForMinHeight();
                transform.position = new Vector3(this._startX, this._currentY - this._lookOffset, this._startZ);
                yield return new WaitForSeconds(descentRate);
            }
        }
    }

    private void AdjustForMinHeight()
    {
        // The floor sits 4.5 above minHeight, e.g. a minHeight of -20 stops _currentY at -15.5.
        if (_currentY < minHeight + 4.5f)
        {
            _currentY = minHeight + 4.5f;
            minHeightReached = true;
        }
    }

    private void Update()
    {
        if (_target != null)
        {
            // The target must stay more than outOfBoundsOffset above the camera for longer than
            // delayBeforeOutOfBounds without a break, because the timer resets as soon as it comes
            // back.
            if (_target.position.y > transform.position.y + outOfBoundsOffset)
            {
                currentOutOfBoundsDuration += Time.deltaTime;
                if (currentOutOfBoundsDuration > delayBeforeOutOfBounds)
                {
                    this.Publish(new PlayerOutOfBoundsEvent());
                    StopAllCoroutines();
                    // Disabling the component stops Update, so the event is published only once.
                    this.enabled = false;
                }
            }
            else
            {
                currentOutOfBoundsDuration = 0.0f;
            }
        }
    }

    private IEnumerator Follow()
    {
        if (!isPaused && _target != null)
        {
            while (!minHeightReached)
            {
                yield return new WaitForEndOfFrame();

                if (_target == null)
                {
                    yield break;
                }

                Vector3 position = _target.position;
                // The camera only ever moves down. It follows when target y plus _offset is below
                // _currentY, rounding to the 1/16 grid, e.g. 7.03 becomes 7.0.
                if (position.y + _offset < _currentY)
                {
                    _currentY = Mathf.Round((_target.position.y + _offset) * 16f)/16f;

                    AdjustForMinHeight();
                }
                // Position is rewritten every frame even when _currentY is unchanged, so a
                // LookOffset change takes effect at once.
                transform.position = new Vector3(_startX, _currentY - _lookOffset, _startZ);
                yield return null;
            }
        }
    }
}
