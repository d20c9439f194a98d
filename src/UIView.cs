using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen panel with a CanvasGroup. Views slide or fade in and out, and the view that appears tells
/// ViewController when its transition is over. The animations run on ViewController, so that hiding
/// a view does not stop a fade that it started.
/// </summary>
public class UIView : MonoBehaviour
{
    public float transitionTime = 0.3f;
    protected CanvasGroup canvasGroup;

    // The running fade of each popup, stopped when a newer one starts on the same group.
    Dictionary<CanvasGroup, Coroutine> popupFades = new Dictionary<CanvasGroup, Coroutine>();

    public virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public virtual void ViewWillAppear()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        canvasGroup.alpha = 1f;
        ViewWillAppear();
        ViewController.instance.TransitonProcessFinished();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowAnimated(AnimationDirection direction)
    {
        ViewController.instance.StartCoroutine(Transition(true, direction, false, transitionTime));
    }

    public void HideAnimated(AnimationDirection direction)
    {
        ViewController.instance.StartCoroutine(Transition(false, direction, false, transitionTime));
    }

    public void FadeIn(float seconds)
    {
        ViewController.instance.StartCoroutine(Transition(true, AnimationDirection.right, true, seconds));
    }

    public void FadeOut(float seconds)
    {
        ViewController.instance.StartCoroutine(Transition(false, AnimationDirection.right, true, seconds));
    }

    /// <summary>
    /// Slides the panel in from, or out towards, the side the direction names, or fades its alpha.
    /// The view that appears runs ViewWillAppear once in place and reports the end of the
    /// transition; the view that leaves ends hidden.
    /// </summary>
    IEnumerator Transition(bool show, AnimationDirection direction, bool fade, float seconds)
    {
        float side = direction == AnimationDirection.right ? Screen.width : -Screen.width;

        if (!fade)
        {
            ViewController.instance.swipeAudio.Play();
        }

        gameObject.SetActive(true);

        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            float shown = show ? t / seconds : 1f - t / seconds;
            transform.localPosition = fade ? Vector3.zero : new Vector3(side * (1f - shown), 0, 0);
            canvasGroup.alpha = fade ? shown : 1f;
            yield return null;
        }

        transform.localPosition = Vector3.zero;
        canvasGroup.alpha = 1f;

        if (show)
        {
            ViewWillAppear();
            ViewController.instance.TransitonProcessFinished();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Fades a group's alpha to shown or hidden over the seconds given, at once for 0. The group is
    /// interactable only while shown.
    /// </summary>
    public void Popup(CanvasGroup group, bool show, float seconds)
    {
        Coroutine running;
        if (popupFades.TryGetValue(group, out running) && running != null)
        {
            ViewController.instance.StopCoroutine(running);
        }

        group.interactable = show;
        group.blocksRaycasts = show;
        popupFades[group] = ViewController.instance.StartCoroutine(FadeGroup(group, show ? 1f : 0f, seconds));
    }

    IEnumerator FadeGroup(CanvasGroup group, float target, float seconds)
    {
        float start = group.alpha;
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            group.alpha = Mathf.Lerp(start, target, t / seconds);
            yield return null;
        }
        group.alpha = target;
    }

    public void PopupActivate(CanvasGroup group)
    {
        group.gameObject.SetActive(true);
        Popup(group, true, transitionTime);
    }

    public void PopupDeactivate(CanvasGroup group)
    {
        Popup(group, false, 0f);
        group.gameObject.SetActive(false);
    }
}
