using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 擬音UI: the onomatopoeia image shown beside the player sprite during Z damage and peeks.
/// The sprite id is the player's estrus value; a silent (gagged) player gets the "close" set, any
/// other the "open" set. Each display pops the image in, holds it and fades it out, the whole taking
/// duration / speed seconds; a new display replaces the running one in the same slot.
/// </summary>
public class Onomatopia_Menu : MenuBase
{
    /// <summary>Z damage image</summary>
    [SerializeField] private Image _onomatopiaImage;
    [SerializeField] private CanvasGroup _onomatopiaCanvasGroup;

    /// <summary>Peek image</summary>
    [SerializeField] private Image _peekOnomatopiaImage;
    [SerializeField] private CanvasGroup _peekOnomatopiaCanvasGroup;

    [Tooltip("表示開始時の拡大率")]
    [SerializeField] private float _pop_start_scale = 0.6f;

    /// <summary>Shares of the display time: pop-in and fade-out; the rest is the hold.</summary>
    private const float _pop_time_rate = 0.15f;
    private const float _fade_time_rate = 0.35f;

    private Sequence _onomatopiaSequence;
    private Sequence _peekOnomatopiaSequence;

    public override void Initialize()
    {
        base.Initialize();

        HideImage(_onomatopiaImage, _onomatopiaCanvasGroup);
        HideImage(_peekOnomatopiaImage, _peekOnomatopiaCanvasGroup);
    }

    /// <summary>
    /// Zダメージ時の擬音を表示する
    /// </summary>
    /// <param name="estrus_value">発情値(スプライトid)</param>
    /// <param name="silent">口が塞がれているか</param>
    /// <param name="duration">表示時間(秒, 等速時)</param>
    /// <param name="speed">演出の速さ(何倍速か)</param>
    public void DisplayOnomatopia(int estrus_value, bool silent, float duration, float speed)
    {
        PrefabLoader.eSpriteAssetType spriteType = silent ? PrefabLoader.eSpriteAssetType.ONOMATOPIA_CLOSE : PrefabLoader.eSpriteAssetType.ONOMATOPIA_OPEN;

        _onomatopiaSequence?.Kill();
        _onomatopiaSequence = null;
        Sequence sequence = Display(_onomatopiaImage, _onomatopiaCanvasGroup, estrus_value, spriteType, duration, speed);
        // A kill reported late must not hide the display that replaced it.
        sequence.OnKill(() =>
        {
            if (_onomatopiaSequence != sequence) return;
            _onomatopiaSequence = null;
            HideImage(_onomatopiaImage, _onomatopiaCanvasGroup);
        });
        _onomatopiaSequence = sequence;
    }

    /// <summary>
    /// 覗き込み時の擬音を表示する
    /// </summary>
    /// <param name="estrus_value">発情値(スプライトid)</param>
    /// <param name="silent">口が塞がれているか</param>
    /// <param name="duration">表示時間(秒, 等速時)</param>
    /// <param name="speed">演出の速さ(何倍速か)</param>
    public void DisplayPeekOnomatopia(int estrus_value, bool silent, float duration, float speed)
    {
        PrefabLoader.eSpriteAssetType spriteType = silent ? PrefabLoader.eSpriteAssetType.ONOMATOPIA_PEEK_CLOSE : PrefabLoader.eSpriteAssetType.ONOMATOPIA_PEEK_OPEN;

        _peekOnomatopiaSequence?.Kill();
        _peekOnomatopiaSequence = null;
        Sequence sequence = Display(_peekOnomatopiaImage, _peekOnomatopiaCanvasGroup, estrus_value, spriteType, duration, speed);
        sequence.OnKill(() =>
        {
            if (_peekOnomatopiaSequence != sequence) return;
            _peekOnomatopiaSequence = null;
            HideImage(_peekOnomatopiaImage, _peekOnomatopiaCanvasGroup);
        });
        _peekOnomatopiaSequence = sequence;
    }

    private Sequence Display(Image image, CanvasGroup canvasGroup, int sprite_id, PrefabLoader.eSpriteAssetType spriteType, float duration, float speed)
    {
        if (speed <= 0f) speed = 1f;
        float total_time = Mathf.Max(0f, duration) / speed;
        float pop_time = total_time * _pop_time_rate;
        float fade_time = total_time * _fade_time_rate;
        float hold_time = total_time - pop_time - fade_time;

        image.sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(sprite_id, spriteType);
        image.gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        image.transform.localScale = Vector3.one * _pop_start_scale;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(image.transform.DOScale(Vector3.one, pop_time).SetEase(Ease.OutQuad));
        sequence.AppendInterval(hold_time);
        sequence.Append(canvasGroup.DOFade(0f, fade_time).SetEase(Ease.InQuad));
        sequence.Play();

        return sequence;
    }

    private void HideImage(Image image, CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0f;
        image.transform.localScale = Vector3.one;
        image.sprite = null;
        image.gameObject.SetActive(false);
    }

    public override async UniTask Terminate()
    {
        Sequence onomatopiaSequence = _onomatopiaSequence;
        Sequence peekOnomatopiaSequence = _peekOnomatopiaSequence;
        _onomatopiaSequence = null;
        _peekOnomatopiaSequence = null;
        onomatopiaSequence?.Kill();
        peekOnomatopiaSequence?.Kill();

        HideImage(_onomatopiaImage, _onomatopiaCanvasGroup);
        HideImage(_peekOnomatopiaImage, _peekOnomatopiaCanvasGroup);

        await base.Terminate();
    }
}
