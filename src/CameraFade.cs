/*
 * Fades the screen by tweening a material's color between black and white whenever a
 * CameraFadeEvent arrives. A fade-in goes from black to white, and any other type goes from white
 * to black, over the event's duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uFrame.Kernel;
using uFrame.MVVM;

public class CameraFade : uFrameComponent
{
    
    [SerializeField]
    private Material _renderMaterial;

    private void Awake()
    {
        // Starts at black, the fade-in's starting color, so the first fade-in begins without a
        // jump.
        _renderMaterial.color = Color.black;
        this.OnEvent<CameraFadeEvent>().Subscribe(evt =>
        {
            if (evt.Type == CameraFadeEvent.CameraFadeType.FadeIn)
                StartCoroutine(FadeIn(evt.Duration));
            else
                StartCoroutine(FadeOut(evt.Duration));
        }).DisposeWith(this);
    }

    private IEnumerator FadeIn(float duration)
    {
        LeanTween.value(gameObject, Color.black, Color.white, duration).setOnUpdate(UpdateColor);
        // The tween drives UpdateColor by itself, so the coroutine can end at once.
        yield break;
    }

    private IEnumerator FadeOut(float duration)
    {
        LeanTween.value(gameObject, Color.white, Color.black, duration).setOnUpdate(UpdateColor);
        yield break;
    }

    public void UpdateColor(Color color)
    {
        _renderMaterial.color = color;
    }
}
