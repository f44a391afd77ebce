using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Blinks groups of UI images together: the effect images of the usable buttons and cards in one group,
/// those of the unusable ones in another. PlayBlinkImage starts a group's blink; images then join and
/// leave it as their buttons change, and every image of a group blinks in step.
/// </summary>
public class BlukBlinkUI : SingletonMonobehaviour<BlukBlinkUI>
{
    public enum eBlinkUIType
    {
        USE_BUTTON,
        NOT_USE_BUTTON,
        MAX
    }

    /// <summary> Seconds of one fade, out or back. </summary>
    private const float BLINK_TIME = 0.6f;

    /// <summary> The alpha a blinking image fades down to. </summary>
    private const float BLINK_MIN_ALPHA = 0.2f;

    private Dictionary<eBlinkUIType, List<CanvasGroup>> _blinkImages = new Dictionary<eBlinkUIType, List<CanvasGroup>>();

    private Dictionary<eBlinkUIType, List<Tween>> _blinkTweens = new Dictionary<eBlinkUIType, List<Tween>>();

    /// <summary> Groups whose blink has been started. </summary>
    private HashSet<eBlinkUIType> _playingTypes = new HashSet<eBlinkUIType>();

    /// <summary> Adds an image to a group; one already in it is left alone. </summary>
    public void AddBlinkImage(CanvasGroup canvasGroup, eBlinkUIType blinkUIType)
    {
        List<CanvasGroup> images = GetImages(blinkUIType);
        if (images.Contains(canvasGroup)) return;

        images.Add(canvasGroup);

        if (_playingTypes.Contains(blinkUIType))
        {
            RestartBlink(blinkUIType);
        }
    }

    /// <summary>
    /// Takes an image out of a group and hides it: an effect image shows only while a group blinks it,
    /// so one never added is hidden too.
    /// </summary>
    public void RemoveBlinkImage(CanvasGroup canvasGroup, eBlinkUIType blinkUIType)
    {
        List<CanvasGroup> images = GetImages(blinkUIType);
        if (images.Remove(canvasGroup) && _playingTypes.Contains(blinkUIType))
        {
            RestartBlink(blinkUIType);
        }

        canvasGroup.alpha = 0f;
    }

    /// <summary> Starts the blink of a group, which goes on while images join and leave. </summary>
    public void PlayBlinkImage(eBlinkUIType blinkUIType)
    {
        _playingTypes.Add(blinkUIType);
        RestartBlink(blinkUIType);
    }

    private List<CanvasGroup> GetImages(eBlinkUIType blinkUIType)
    {
        if (!_blinkImages.TryGetValue(blinkUIType, out List<CanvasGroup> images))
        {
            images = new List<CanvasGroup>();
            _blinkImages.Add(blinkUIType, images);
        }
        return images;
    }

    /// <summary>
    /// Kills the group's tweens and starts them again from full alpha on every image now in the group,
    /// so the group blinks in step.
    /// </summary>
    private void RestartBlink(eBlinkUIType blinkUIType)
    {
        if (_blinkTweens.TryGetValue(blinkUIType, out List<Tween> tweens))
        {
            foreach (Tween tween in tweens)
            {
                tween.Kill();
            }
        }

        tweens = new List<Tween>();
        _blinkTweens[blinkUIType] = tweens;

        List<CanvasGroup> images = GetImages(blinkUIType);
        // Images destroyed with their buttons drop out.
        images.RemoveAll(x => x == null);

        foreach (CanvasGroup canvasGroup in images)
        {
            canvasGroup.alpha = 1f;
            tweens.Add(canvasGroup.DOFade(BLINK_MIN_ALPHA, BLINK_TIME).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
        }
    }
}
