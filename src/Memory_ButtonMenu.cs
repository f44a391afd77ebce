/*
 * Drives the memory-room stage select, which has seven stage buttons and a back button. Opening
 * the menu looks up the stage info panel and recomputes which stage buttons are unlocked from the
 * player's chapter and event progress. It then syncs the focus frame and the panel to the current
 * selection. On each Execute call, left and right move the selection, and decision starts a stage
 * replay after a yes/no confirmation. Cancel first jumps to the back button and only leaves on a
 * second press while that button is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Linq;
using TMPro;
using static Prepare_ButtonMenu;

/// <summary>
/// メモリー前の回想部屋で使うボタンメニュー
/// </summary>
public class Memory_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// ボタンID定義
    /// </summary>
    public enum eMemoryButtonType
    {
        STAGE_1,
        STAGE_2,
        STAGE_3,
        STAGE_4,
        STAGE_5,
        STAGE_6,
        STAGE_7,
        BACK,
        MAX,
    }

    /// <summary>
    /// ボタンが有効化の制御用
    /// </summary>
    private bool[] _active_buttons = new bool[(int)eMemoryButtonType.MAX];
    private Image[] _buttonImages;
    private TextMeshProUGUI[] _stageTexts;
    /// <summary>
    /// Tint applied to both the image and the label of locked stage buttons; unlocked ones are
    /// reset to white.
    /// </summary>
    [SerializeField] private Color _invalidColor;

    // メニュー
    private StageInfo_Menu _stageInfoMenu;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // The last entry of _buttons is not cached, so stage buttons must come first. _buttons
        // needs at least eight entries, or UpdateMemoryButtons indexes past these arrays.
        _buttonImages = new Image[_buttons.Count - 1];
        _stageTexts = new TextMeshProUGUI[_buttonImages.Length];

        for (int i = 0; i < _buttonImages.Length; i++)
        {
            _buttonImages[i] = _buttons[i].GetComponent<Image>();
            // Each button's label is taken from its first child, so that child must carry a
            // TextMeshProUGUI.
            _stageTexts[i] = _buttons[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        }
    }

    /// <summary>
    /// シーン開始前に呼ばれる
    /// </summary>
    public async override UniTask Open(bool is_wait_open = true)
    {
        // メニューなどの取得
        if (_stageInfoMenu == null)
        {
            // Fetched once and kept. FocusButton dereferences this field, so it would throw if
            // called before Open has run.
            _stageInfoMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<StageInfo_Menu>();
        }

        // Unlock state is refreshed before the base open and before FocusButton, which reads
        // _active_buttons to decide what the stage panel shows.
        UpdateMemoryButtons();

        await base.Open(true);
        // Runs after the open completes so the frame and stage panel match whichever index is
        // selected on entry.
        FocusButton();
    }

    /// <summary>
    /// メニュー終了前に呼ばれる
    /// </summary>
    public async override UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    /// <summary>
    /// 制御
    /// </summary>
    public override void Execute()
    {
        base.Execute();

        InputExecute();
    }

    /// <summary>
    /// 操作制御
    /// </summary>
    void InputExecute()
    {
        // Only the first matching key in this chain is handled per call.
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            //戻る処理
            if (_select_button_index == (int)eMemoryButtonType.BACK)
            {
                // A second cancel while BACK is selected leaves the menu.
                DoCancel();
            }
            else
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                // The first cancel only moves the selection to BACK, so leaving takes two presses
                // unless BACK is already selected.
                _select_button_index = (int)eMemoryButtonType.BACK;
                ChangeSelectButton();
                FocusButton();
            }
        }
    }

   protected override void DoDecision()
    {
        if (_select_button_index == (int)eMemoryButtonType.BACK)
        {
            DoCancel();
        }
        else
        {
            // Locked stages only play the cancel sound; the selection and menu stay as they are.
            if (_active_buttons[_select_button_index])
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

                ChangeSneakingPart(
                    // ボタンIDをステージIDに変換
                    stage_id: _select_button_index
                    );
            }
            else
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            }
        }
    }

    /// <summary>
    /// Hides a two-level menu pop behind a 0.4 second fade to black and back. Because this is async
    /// void, callers continue before the fade finishes.
    /// </summary>
    protected async override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn(feed_time: 0.4f);

        SingletonMonobehaviour<MenuManager>.instance.BackMenu(2);

        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(feed_time: 0.4f);
    }

    /// <summary>
    /// ボタンに合わせて配置するフレームとステージ情報の蔽い
    /// </summary>
    public void FocusButton()
    {
        // The shared focus frame is resized to the selected button's rectangle.
        _buttonFrame.ChangeFrameSize(_buttonRectTransforms[_select_button_index].sizeDelta);

        //配置
        if (_select_button_index == (int)eMemoryButtonType.BACK)
        {
            // -1 makes StageInfo_Menu hide all stage info. The same value is used for locked
            // stages, so their enemies are not shown.
            _stageInfoMenu.UpdateStageInfo(stage_id: -1);
        }
        else
        {
            if (_active_buttons[_select_button_index])
            {
                _stageInfoMenu.UpdateStageInfo(stage_id: _select_button_index);
            }
            else
            {
                _stageInfoMenu.UpdateStageInfo(stage_id: -1);
            }

        }
    }

    /// <summary>
    /// セツナパートへ変更する
    /// </summary>
    async void ChangeSneakingPart(int stage_id)
    {
        // 確認メニュー表示
        CheckWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
        string text = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(100002);
        await decisionMenu.Open(text);
        // Waits for the dialog to close; the stage is entered only when this returns true.
        bool isSelectYes = await decisionMenu.WaitUntilClose();

        // キャンセルしたら終了
        if (!isSelectYes) { return; }

        // 遷移情報作成
        SneakingPartData part_data = new(stage_id, true, null, null);

        // パート変更
        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.SNEAKING, part_data);
    }

    /// <summary>
    /// メモリーのアクティブ状態更新処理
    /// </summary>
    public void UpdateMemoryButtons()
    {
        // アクティブになるべきデータ
        var prepareButtonDatas = new PrepareButton_MasterData.PrepareButtonData[(int)eMemoryButtonType.BACK];
        for (int button_id = 0; button_id < prepareButtonDatas.Length; button_id++)
        {
            // Memory entries start at GRASSLAND (14) in ePrepareButtonType, so button 0 reads
            // entry 14, button 6 reads entry 20. This loop covers stage buttons only, so BACK's
            // slot is not read.
            int prepare_button_id = button_id + (int)ePrepareButtonType.GRASSLAND;
            prepareButtonDatas[button_id] = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareButton_MasterData>().GetData((ePrepareButtonType)prepare_button_id);
        }

        ProgressData progressData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
        // Progress is packed as chapter times ten plus event step. For example, chapter 2 and
        // event 3 give 23, and every entry with a lock id of 23 or lower counts as unlocked.
        int current_progress = progressData._chapter * 10 + progressData._event_progress;

        prepareButtonDatas = prepareButtonDatas
        .Where(x => x._lock_scenario_id <= current_progress)
        .ToArray();

        // Only the number of unlocked entries is kept, not which ones they are, so the first
        // stage_counter buttons are enabled in order. For example, 4 passing entries enable
        // buttons 0 to 3 and grey out buttons 4 to 6.
        int stage_counter = prepareButtonDatas.Length;

        // 有効状態を更新
        for (int b_id = 0; b_id < _active_buttons.Length - 1; b_id++)
        {
            if (b_id < stage_counter)
            {
                _active_buttons[b_id] = true;
                _buttonImages[b_id].color = Color.white;
                _stageTexts[b_id].color = Color.white;
            }
            else
            {
                _active_buttons[b_id] = false;
                _buttonImages[b_id].color = _invalidColor;
                _stageTexts[b_id].color = _invalidColor;
            }
        }
    }
}
