/*
 * Scrolls a ticker of top scores leftward. Once the kernel loads, it requests scores through the
 * Game Jolt API and appends each one as rank, player name and score text. It then measures the
 * finished string's width. Only after that does Update start moving the text and wrapping it back
 * to the right.
 */
using UnityEngine;
using uFrame.Kernel;
using uFrame.MVVM;
using GameJolt.API;
using GameJolt.API.Objects;

public class TickerText : uFrameComponent
{
    private float _tickerStringWidth;
    private tk2dTextMesh _textMesh;
    private bool _scoresFound;

    /// <summary>
    /// Prefix that each score entry is appended to.
    /// </summary>
    private string _tickerString = "top scores: ";
    public float tickerSpeed = 1.0f;

    public override void KernelLoaded()
    {
        base.KernelLoaded();
        _textMesh = GetComponent<tk2dTextMesh>();
        if (_textMesh != null)
        {
            GameJolt.API.Scores.Get((Score[] scores) =>
            {
                if (scores != null)
                {
                    Debug.Log(scores.Length);
                    if (scores.Length > 0)
                    {
                        for (int i = 0; i < scores.Length; i++)
                        {
                            // Each entry takes the form "1. name text " with a trailing space as
                            // the separator, and the rank starts at 1.
                            _tickerString += string.Format("{0}. {1} {2} ", i + 1, scores[i].PlayerName, scores[i].Text);
                        }

                        _textMesh.text = _tickerString;
                        _textMesh.Commit();

                        // The whole string is measured so that Update knows when it has scrolled
                        // entirely past the left edge.
                        Bounds bounds = _textMesh.GetEstimatedMeshBoundsForString(_tickerString);

                        _tickerStringWidth = bounds.size.x;

                        _scoresFound = true;
                    }
                }

            }, 0, 10, false);
        }
    }

    private void Update()
    {
        // Nothing moves until scores arrive, since the wrap distance depends on the measured
        // width.
        if (_scoresFound)
        {
            if (_textMesh != null)
            {
                _textMesh.transform.position += Vector3.left * tickerSpeed * Time.deltaTime;

                Vector3 p = _textMesh.transform.position;
                // Wraps once x passes -5.5 minus the width, e.g. a width of 12 wraps at -17.5, and
                // restarts at x 5.5.
                if (p.x < -5.5f - _tickerStringWidth)
                {
                    _textMesh.transform.position = new Vector3(5.5f, _textMesh.transform.position.y, _textMesh.transform.position.z);
                }
            }
        }
    }
}
