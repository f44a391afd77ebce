/*
 * Base for menus: it handles opening and closing animations, registration with MenuManager and the
 * lifetime of its presenters. Open pairs each presenter with the view at the same index, registers
 * the menu, shows it and runs a fade, a vertical scale or a horizontal slide. Close plays the
 * reverse, unregisters, deactivates the object and disposes the presenters through Terminate.
 * Active and InActive toggle both the flag and the GameObject, while Valid and Invalid only toggle
 * the flag. Execute is the hook subclasses override for input handling.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
public abstract class MenuBase : MonoBehaviour
{
    /// <summary>
    /// メニューのアクティブ変更時にしたに含まれるタイプのいずれかに合わせて、切り替え方法を変更する。
    /// </summary>
    public enum eMenuActiveMotionType
    {
        FADE = 0,
        SCALING,
        SLIDE,
        MAX
    }

    public bool is_active
    {
        get
        {
            return _is_active;
        }
    }
    public bool is_only_active
    {
        get
        {
            return _is_only_active;
        }
    }

    /// <summary>
    /// True only while an Open or Close called with waiting enabled is animating.
    /// </summary>
    public bool is_wait_open_or_close
    {
        get
        {
            return _is_wait_open_or_close;
        }
    }

    /// <summary>
    /// メニューの開閉が終了するまでの時間。
    /// 開閉獅のループ時間等で使用する。
    /// </summary>
    [SerializeField]
    private float _open_or_close_time = 0;

    /// <summary>
    /// メニューの開閉をアニメーションで行うタイプ。
    /// </summary>
    [SerializeField]
    private eMenuActiveMotionType _open_or_close_type = eMenuActiveMotionType.FADE;

    /// <summary>
    /// Both are fetched in Initialize, so Initialize must run before Open or Close.
    /// </summary>
    private CanvasGroup _canvasGroup;

    private RectTransform _rectTransform;

    /// <summary>
    /// ドメインレイヤーのデータを受け取るビュー
    /// Open実行時にドメインレイヤーデータの依存関係を解決して、
    /// 所有しているビューの初期化を行う。
    /// </summary>
    [SerializeField]
    protected List<PresenterBase> _presenterList = new List<PresenterBase>();

    [SerializeField]
    private List<ViewBase> _viewList = new List<ViewBase>();

    /// <summary>
    /// メニューが開いているか。
    /// </summary>
    protected bool _is_active;

    /// <summary>
    /// メニュー上で入力を受け取れるか。
    /// </summary>
    [SerializeField]
    protected bool _is_only_active = false;

    /// <summary>
    /// メニュー開閉の演出を待つかを表すフラグ
    /// </summary>
    private bool _is_wait_open_or_close = false;

    /// <summary>
    /// メニューの下準備を行う。
    /// </summary>
    public virtual void Initialize()
    {
        _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        _rectTransform = this.gameObject.GetComponent<RectTransform>();
    }

    /// <summary>
    /// メニューのアクティブ化
    /// アクティブ化にはある程度の時間がかかる
    /// </summary>
    public virtual async UniTask Open(bool is_wait_open = true)
    {
        // Set from the argument before presenters are initialized and reset after the tween, so
        // callers can poll is_wait_open_or_close.
        _is_wait_open_or_close = is_wait_open;

        // Presenter i is given view i, so _viewList needs at least as many entries as
        // _presenterList.
        for (int i = 0; i < _presenterList.Count; i++)
        {
            _presenterList[i].Initialize(_viewList[i]);
        }

        MenuManager.instance.AddMenu(this);

        this.gameObject.SetActive(true);

        // スケール値と透過率を初期化しておく。
        _rectTransform.localScale = Vector2.one;
        _canvasGroup.alpha = 1f;

        // MAX matches no case, so the menu appears at once without a tween.
        switch (_open_or_close_type)
        {
            // メニューのアクティブ化
            // 演出指定がフェードの場合、通常状態にてメニューを表示する。
            case eMenuActiveMotionType.FADE:
                _canvasGroup.alpha = 0f;
                await UITween.DoFadeWait(_canvasGroup, 1f, _open_or_close_time, Ease.Linear);
                break;
            
            // メニューのアクティブ化
            // 演出指定がスケールの場合、拡大縮小演出を行う。
            case eMenuActiveMotionType.SCALING:
                // Starts with zero height and grows vertically to full size.
                _rectTransform.localScale = new Vector2(1f, 0f);
                // await では演出が完了するまで待機する。
                await UITween.DoScaleWait(_rectTransform, Vector2.one, _open_or_close_time, Ease.Linear);
                break;
            
            // メニューのアクティブ化
            // 演出指定がスライドの場合、移動演出を行う。
            case eMenuActiveMotionType.SLIDE:
                // Starts one screen width to the left and slides to the origin; Close continues it
                // off to the right.
                _rectTransform.localPosition = new Vector2(-Screen.width, 0f);
                await UITween.DoMoveWait(_rectTransform, Vector2.zero, _open_or_close_time, Ease.Linear);
                break;
        }

        _is_wait_open_or_close = false;

        // 演出を掛け終わったら、完了したことを知らせるフラグを変更する。
        _is_active = true;
    }

    /// <summary>
    /// メニューの非アクティブ化
    /// アクティブ化にはある程度の時間がかかる
    /// </summary>
    public virtual async UniTask Close(bool is_wait_close = true)
    {
        // 演出後にパーツ切り替えをする可能性があるので、
        // 並列的に開閉演出を行うが、値が代入されるのは演出後になる。
        _is_wait_open_or_close = is_wait_close;

        // Closing starts from whatever state Open left, so each case only tweens toward the hidden
        // value.
        switch (_open_or_close_type)
        {
            // メニューの非アクティブ化
            // 演出指定がフェードの場合、メニューの透過率を0にすることでメニューを非表示にする。
            case eMenuActiveMotionType.FADE:
                await UITween.DoFadeWait(_canvasGroup, 0f, _open_or_close_time, Ease.Linear);
                break;
            
            // メニューの非アクティブ化
            // 演出指定がスケールの場合、拡大縮小演出を行う。
            case eMenuActiveMotionType.SCALING:
                await UITween.DoScaleWait(_rectTransform, new Vector2(1f, 0f), _open_or_close_time, Ease.Linear);
                break;
            
            // メニューアの非アクティブ化
            // 演出指定がスライドの場合、移動演出を行う。
            case eMenuActiveMotionType.SLIDE:
                await UITween.DoMoveWait(_rectTransform, new Vector2(Screen.width, 0f), _open_or_close_time, Ease.Linear);
                break;
        }

        _is_wait_open_or_close = false;

        // Unregistered only after the animation, so the menu stays in MenuManager while it closes.
        MenuManager.instance.RemoveMenu(this);
        
        // InActive clears _is_active and hides the object, then Terminate disposes each presenter
        // in _presenterList.
        InActive();

        await Terminate();
    }

    public virtual async UniTask Terminate()
    {
        foreach (var presenter in _presenterList)
        {
            presenter.Dispose();
        }
    }

    /// <summary>
    /// メニューの操作を有効に
    /// </summary>
    public virtual void Active()
    {
        _is_active = true;

        // ゲームオブジェクトのアクティブ化
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// メニューの非アクティブ化
    /// 操作をさせなく、メニューを非表示にする。
    /// </summary>
    public virtual void InActive()
    {
        _is_active = false;

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// メニューのアクティブ化だが、
    /// 実際にオブジェクトは実体化しない
    /// 通常の操作しか受け付けない。
    /// </summary>
    public virtual void Valid()
    {
        // Unlike Active, leaves the GameObject's active state untouched.
        _is_active = true;
    }

    /// <summary>
    /// メニューの自動処理を停止する。
    /// </summary>
    public virtual void Invalid()
    {
        _is_active = false;
    }

    /// <summary>
    /// メニューが操作を受け付け続けるときの挙動。
    /// メニューのアクティブ化中に常に呼ばれる。
    /// </summary>
    public virtual void Execute()
    {

    }


    /// <summary>
    /// Waits on a condition that holds once _is_active is false, such as after Invalid or InActive,
    /// then runs the full Close.
    /// </summary>
    public virtual async UniTask WaitUntilClose()
    {
        // メニューを消そうとするまでアクティブ状態にしておく。
        await Utility.WaitGeneralProcess(() => { return !_is_active; }, () => { _is_active = false; });

        await Close();
    }

    /// <summary>
    /// Same wait as WaitUntilClose, but Close is not called afterwards.
    /// </summary>
    public async UniTask WaitUntil()
    {
        await Utility.WaitGeneralProcess(() => { return !_is_active; }, () => { _is_active = false; });
    }
}
