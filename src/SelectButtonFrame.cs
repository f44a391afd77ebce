/*
 * Drives a selection cursor made of a parent group, a frame sized to the button and an optional
 * arrow. Initialize caches the RectTransforms and Image the other methods use, so it must run
 * first. DoEffect shows the cursor and starts a blinking frame and a bouncing arrow, and
 * InvalidCursor stops both and hides the cursor. Move and SwitchButtonFrameActive reposition and
 * recolor the cursor in between.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

//カーソルを制御
public class SelectButtonFrame : MonoBehaviour
{
    /* カーソルのカーソル機能が含まれた親親 */
    [SerializeField]
    private CanvasGroup _parentCanvasGroup;
    private RectTransform _parentRectTransform;

    /* カーソルのカーソル機能が含まれた親 */
    [SerializeField]
    private CanvasGroup _frameCanvasGroup;
    private RectTransform _frameRectTransform;
    private Image _frameImage;
    [SerializeField]
    private Color _frameActiveColor;
    [SerializeField]
    private Color _frameInactiveColor;

    /* カーソルの先端である矢印 */
    [SerializeField]
    private CanvasGroup _pointerCanvasGroup;
    private RectTransform _pointerRectTransform;

    [SerializeField]
    private bool _is_use_pointer = true;

    /* 点滅アニメーションと跳ねるアニメーション保持用 */
    private Tween _frameTween;
    private Tween _pointerTween;

    [SerializeField]
    private float _pointer_pos_y;

    /// <summary>
    /// Initialize sets this to true only on the pointer path, and SwitchButtonFrameActive
    /// overwrites it.
    /// </summary>
    public bool _is_active_button { get; private set; }

    /// <summary>
    /// カーソルの初期化関数
    /// buttonSizeをもとにカーソルの初期位置を決める
    /// </summary>
    /// <param name="buttonSize">ボタンの矩形</param>
    public void Initialize(Vector2 buttonSize)
    {
        _parentRectTransform = _parentCanvasGroup.GetComponent<RectTransform>();
        _frameRectTransform = _frameCanvasGroup.GetComponent<RectTransform>();
        _frameImage = _frameCanvasGroup.GetComponent<Image>();

        /* 矩形サイズを保持 */
        _frameRectTransform.sizeDelta = buttonSize;

        if (!_is_use_pointer)
        {
            // Without the pointer, the arrow is hidden and its RectTransform is never cached, so
            // DoEffect returns before touching it.
            _pointerCanvasGroup.alpha = 0;
            return;
        }

        _pointerRectTransform = _pointerCanvasGroup.GetComponent<RectTransform>();

        /* 矩形がある程度大きい場合、矩形サイズの半分のサイズにする */
        /* 最大値と最小値は適当に決める */
        Vector2 targetPointreSize;
        // The arrow side is half the button height, clamped to 50–100. For example, a height of 80
        // gives 50, 150 gives 75, and 300 gives 100.
        if (buttonSize.y/2 < 50)
        {
            targetPointreSize = new Vector2(50, 50);
        }
        else if (buttonSize.y / 2 > 100)
        {
            targetPointreSize = new Vector2(100, 100);
        }
        else
        {
            targetPointreSize = new Vector2(buttonSize.y / 2, buttonSize.y / 2);
        }

        /* カーソルの矢印の機能が含まれたオブジェクトのサイズを指定 */
        _pointerRectTransform.sizeDelta = targetPointreSize;

        /* ボタンの矩形サイズの4分の１の位置に矢印を表示するようにする */
        var local_pointer_pos_y = _pointer_pos_y == 0.0f ? buttonSize.y * (1.0f / 4.0f) : _pointer_pos_y;
        // A serialized _pointer_pos_y of zero means a quarter of the button height is used, e.g. a
        // height of 120 places the arrow at 30.
        _pointerRectTransform.anchoredPosition = new Vector2(0, local_pointer_pos_y);

        _is_active_button = true;
    }

    /// <summary>
    /// カーソルのボタン移動処理を記述した場所
    /// </summary>
    /// <param name="movePos">ボタンの座標</param>
    public void Move(Vector2 movePos)
    {
        _parentRectTransform.localPosition = movePos;
    }

    /// <summary>
    /// アクティブボタンの場合、カーソルを白にして、インアクティブボタンの場合は赤塗りにする
    /// </summary>
    /// <param name="is_active_button">アクティブならtrue、インアクティブはfalse</param>
    public void SwitchButtonFrameActive(bool is_active_button)
    {
        if (is_active_button)
        {
            _frameImage.color = _frameActiveColor;
        }
        else
        {
            _frameImage.color = _frameInactiveColor;
        }
        _is_active_button = is_active_button;
    }

    /// <summary>
    /// カーソルのサイズを変更する
    /// </summary>
    /// <param name="size">カーソルのサイズ</param>
    public void ChangeFrameSize(Vector2 size)
    {
        _frameRectTransform.sizeDelta = size;
    }

    /// <summary>
    /// カーソルの点滅処理と矢印の跳ねる処理を記述した場所
    /// </summary>
    public void DoEffect()
    {
        // Returns while a blink is still running, so repeated calls don't stack tweens.
        if (_frameTween != null && _frameTween.IsActive())
        {
            return;
        }

        /* カーソルを見えるようにする */
        _parentCanvasGroup.alpha = 1;
        _frameCanvasGroup.alpha = 1;

        /* フレームの点滅開始 */
        _frameTween = UITween.DoBlink(_frameCanvasGroup, 0, 1, -1, Ease.Flash);

        if (!_is_use_pointer)
        {
            return;
        }

        // The arrow bounces toward a point 10 units above its current anchored position, and the
        // tween is kept so InvalidCursor can kill it.
        _pointerTween = UITween.DoShakeSprite(_pointerRectTransform,
            new Vector2(_pointerRectTransform.anchoredPosition.x, _pointerRectTransform.anchoredPosition.y + 10), 0.3f, -1);
    }

    /// <summary>
    /// ボタンにカーソルを合わさない時カーソルを見えないようにする
    /// </summary>
    public void InvalidCursor()
    {
        if (_frameTween != null && _frameTween.IsActive())
        {
            // Killing the tweens makes IsActive false, so the next DoEffect passes its guard and
            // starts them fresh.
            _frameTween.Kill();
        }
        if (_pointerTween != null && _pointerTween.IsActive())
        {
            _pointerTween.Kill();
        }

        // Only the parent is hidden, and the frame's alpha and color stay as they were.
        _parentCanvasGroup.alpha = 0;
    }
}
