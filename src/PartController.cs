/*
 * Singleton component that owns one instance of each part, indexed by ePartType, and switches
 * between them. Initialize fills the table and opens the title part. Each frame, Update adds play
 * time outside the title, lose, debug and caution parts, then runs the current part's Execute
 * unless the game is paused, a switch is running, or a menu is opening or closing. ChangePart
 * fades the black-out group in, terminates the current part, stops the BGM, opens the next part
 * with its argument and the previous type, then fades back out.
 */
using UnityEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;

/// <summary>
/// パートを切り替える為のクラス
/// </summary>
public class PartController : SingletonMonobehaviour<PartController>
{
    /// <summary>
    /// The integer value of each entry is its index into _parts, and MAX sets the array length.
    /// </summary>
    public enum ePartType
    {
        TITLE,
        HOME,
        TALK,
        DUNGEON_MAKE,
        DUNGEON_BATTLE,
        SNEAKING,
        TUTORIAL,
        PREPARE,
        LOSE,
        DEBUG_CHAR,
        CAUTION,
        MAX
    }

    [SerializeField]
    private CanvasGroup _blackOutCanvasGroup;

    /// <summary>
    /// Exposed through whiteOutCanvasGroup; Lose_Part passes it to
    /// DirectionDisplayEffectProgress.Initialize.
    /// </summary>
    [SerializeField]
    private CanvasGroup _whiteOutCanvasGroup;

    /// <summary>
    /// Lose_Part passes this to DirectionDisplayEffectProgress.Initialize together with the
    /// white-out group.
    /// </summary>
    [SerializeField]
    public Transform _dummyTr;

    public CanvasGroup blackOutCanvasGroup { get {return _blackOutCanvasGroup; } }

    public CanvasGroup whiteOutCanvasGroup { get { return _whiteOutCanvasGroup; } }

    PartBase[] _parts = new PartBase[(int)ePartType.MAX];

    /// <summary>
    /// Holds -1 until Initialize sets it to 0, which is TITLE. GetPart casts it straight back to
    /// ePartType.
    /// </summary>
    int _part_index = -1;

    /// <summary>
    /// 初期化完了時
    /// </summary>
    bool _is_initialize = false;

    /// <summary>
    /// パート切り替えフラグ
    /// </summary>
    bool _is_change_part;

    /// <summary>
    /// ポーズ中か
    /// </summary>
    public static bool _is_pose = false;

    /// <summary>
    /// 初期化完了時
    /// </summary>
    public void SetInitialize()
    {
        // Lets Update run without going through Initialize, so _parts and _part_index must already
        // hold a valid slot.
        _is_initialize = true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public async UniTask Initialize()
    {
        _parts[(int)ePartType.TITLE] = new Title_Part();
        _parts[(int)ePartType.HOME] = new Home_Part();
        _parts[(int)ePartType.TALK] = new Talk_Part();
        _parts[(int)ePartType.SNEAKING] = new Sneaking_Part();
        _parts[(int)ePartType.TUTORIAL] = new Tutorial_Part();
        _parts[(int)ePartType.PREPARE] = new Prepare_Part();
        _parts[(int)ePartType.LOSE] = new Lose_Part();
        _parts[(int)ePartType.DEBUG_CHAR]= new DebugCharSprite_Part();
        _parts[(int)ePartType.CAUTION]= new Caution_Part();

        // Index 0 is TITLE, so the title part is the first one opened.
        _part_index = 0;

        // Passes false here, while Lose_Part passes true when it returns to the title.
        OpenTitlePartData titleArg = new OpenTitlePartData(false);

        // TITLE is also passed as the previous part type, because no part ran before this one.
        await _parts[_part_index].Open(titleArg, ePartType.TITLE);

        // Set only after the title part's Open has completed, so Update never runs Execute on a
        // part that is half open.
        _is_initialize = true;
    }

    /// <summary>
    /// 実行
    /// </summary>
    private void Update()
    {
        if (!_is_initialize) return;

        // Play time is added once per frame, even while paused or switching, in every part except
        // title, lose, debug char and caution.
        if (_part_index != (int)ePartType.TITLE && _part_index != (int)ePartType.LOSE && _part_index != (int)ePartType.DEBUG_CHAR && _part_index != (int)ePartType.CAUTION)
        {
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData.AddPlayTime();
        }

        // ポーズ中は通したくない処理
        if (_is_pose) return;

        // パート切り替え中は通したくない処理
        if (_is_change_part) return;

        // The loop stops at i > 0, so element 0 of menuStackList is never checked. If any other
        // menu is waiting to open or close, this frame's Execute is skipped.
        for (int i = SingletonMonobehaviour<MenuManager>.instance.menuStackList.Count - 1; i > 0; i--)
        {
            if (SingletonMonobehaviour<MenuManager>.instance.menuStackList[i].is_wait_open_or_close)
            {
                return;
            }
        }

        // 処理中は通したくない処理
        if (SingletonMonobehaviour<MenuManager>.instance.is_wait_open_or_close) return;

        _parts[_part_index].Execute();
    }

    /// <summary>
    /// パートを切り替える
    /// </summary>
    public async void ChangePart(ePartType nextPartType, PartOpenData partOpenArg = null)
    {
        // A call made while a switch is running is dropped, not queued.
        if (_is_change_part) return;

        // This flag also makes Update skip Execute for the whole switch.
        _is_change_part = true;

        // Fades the black-out group to alpha 1 over 0.5 seconds, so the teardown and the next
        // setup happen behind it.
        await UITween.DoFadeWait(_blackOutCanvasGroup, 1.0f, 0.5f, Ease.Flash);

        // Captured before _part_index changes, so the next part's Open can branch on where it came
        // from. For example, Prepare_Part autosaves after SNEAKING.
        ePartType previousPartType = (ePartType)_part_index;

        await _parts[_part_index].Terminate();

        SingletonMonobehaviour<SoundManager>.instance.StopBGM();

        _part_index = (int)nextPartType;

        // Lose_Part requires an OpenLosePartData here, while Prepare_Part accepts null.
        await _parts[_part_index].Open(partOpenArg,previousPartType);

        await UITween.DoFadeWait(_blackOutCanvasGroup, 0, 0.5f, Ease.Flash);

        // Cleared only after the fade-out. If an awaited step throws, the flag stays set and later
        // calls return early.
        _is_change_part = false;
    }

    /// <summary>
    /// 現在のパートIDを取得
    /// </summary>
    public ePartType GetPart()
    {
        return (ePartType)_part_index;
    }
}
