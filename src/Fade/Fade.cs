using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Fade : MonoBehaviour
{
    public Image image;

    static Fade instance = null;

    private float fadeToAlpha;
    private float fadeFromAlpha;
    private float fadeTime;
    private Color fadeColor;
    private Action onFadeComplete;

    private bool fading = false;

    void Start()
    {
        // Start covers only the first fade of a new canvas. Later fades on a reused instance are
        // started from FadeScreen.
        StartCoroutine(FadeRoutine());
    }

    /// <summary>
    /// Create and the Fade with Singleton pattern
    /// It will not create the fade if there is currently one playing.
    /// (Use case: fade to black then scene change. If fade prefab is in the scene then use below calls but for a seamless fade do not use from)
    /// </summary>
    /// <param name="fromAlpha">Starts fading here</param>
    /// <param name="toAlpha">Fades to this alpha value</param>
    /// <param name="time">Time in seconds</param>
    /// <param name="color">Color of the fade</param>
    public static void FadeScreen(float fromAlpha, float toAlpha, float time, Color color, Action onComplete)
    {
        // Setup runs right after Instantiate and before Start, so the first fade uses the
        // requested values.
        if(instance == null)
        {
            GameObject fadeInstance = (GameObject)Instantiate(Resources.Load("BaseComponent2/FadeCanvas"));
            instance = fadeInstance.GetComponent<Fade>();
            instance.Setup(fromAlpha, toAlpha, time, color, onComplete);
        } else if(!instance.fading)
        {
            instance.Setup(fromAlpha, toAlpha, time, color, onComplete);
            instance.StartCoroutine(instance.FadeRoutine());
        }
    }

    void ScaleToScreenSize()
    {
        var screenBounds = Camera.main.ViewportToWorldPoint(Vector3.one);
        transform.localScale = new Vector3(screenBounds.x * 2 / 10, 1, screenBounds.y * 2 / 10);
        transform.position = new Vector3(0f, 0f, Camera.main.transform.position.z + 0.5f);
    }

    void Setup(float fromAlpha, float ToAlpha, float time, Color color, Action onComplete)
    {
        fadeToAlpha = ToAlpha;
        fadeFromAlpha = fromAlpha;
        fadeTime = time;
        fadeColor = color;
        onFadeComplete = onComplete;

        image.color = new Color(color.r, color.g, color.b, fadeFromAlpha);
    }

    IEnumerator FadeRoutine()
    {
        // Clicks are blocked during the fade, and only a fade ending at alpha 0 unblocks them.
        image.raycastTarget = true;
        fading = true;
        float elapsedTime = 0f;
        while(elapsedTime < fadeTime)
        {
            float alpha = Mathf.Lerp(fadeFromAlpha, fadeToAlpha, elapsedTime / fadeTime);
            image.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
            yield return null;
            // Time is added after the yield, so the first frame shows fromAlpha. With time 0 the
            // loop never runs and the image keeps fromAlpha.
            elapsedTime += Time.smoothDeltaTime;
        }

        if (Mathf.Approximately(fadeToAlpha,0))
        {
            image.raycastTarget = false;
        }
        if(onFadeComplete != null)
        {
            onFadeComplete();
        }

        // This is cleared after the callback, so a FadeScreen call made inside onComplete is
        // ignored.
        fading = false;
    }

    void OnDestroy()
    {
        // Lets the next FadeScreen instantiate a new canvas after this one is destroyed.
        instance = null;
    }
}
