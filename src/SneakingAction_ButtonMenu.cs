/*
 * Runs the two-button sneaking action menu (draw or move) that sits beside the card-selection
 * menu. On each Execute, while the direction controller allows selection changes, it hides or
 * restores the button frame around playing directions and routes input through InputExecute. Arrow
 * keys move focus, or hand control to SelectUseCard_ButtonMenu when they go past either end and
 * the hand has cards. The decision key draws or opens SelectMove_ButtonMenu, and the cancel key
 * opens the help window. Focusing a button writes its description into the card menu's focus text
 * and updates the player's estimated hide value.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using KeyType = MenuInput.eKeyType;
using SI = SoundManager.eSEType;
using MI = HelpWindow_Menu;

/// <summary>
/// Tutorial checks go through ITutorialMenu casts and use _tutorialProgressState, which
/// SetTutorialState sets and ClearTutorialState nulls; DoDecision, DoDraw and OpenHelpWindow all
/// consult it.
/// </summary>
public class SneakingAction_ButtonMenu : ButtonMenuBase, ITutorialMenu
{
    private SelectUseCard_ButtonMenu _selectUseCardMenu;
    private MoveProgress _moveProgress;
    private TutorialProgressState _tutorialProgressState;

    /// <summary>
    /// One entry per button, indexed like _buttons. Initialize fills each from the button's first
    /// child: child 0 is the usable blink image and child 1 the unusable one. The fixed length of 2
    /// means Initialize needs at least two buttons.
    /// </summary>
    private CanvasGroup[] _usableWaitEffectImage = new CanvasGroup[2];
    private CanvasGroup[] _notUsableWaitEffectImage = new CanvasGroup[2];

    /// <summary>
    /// Cast directly from _select_button_index, so button order must match: index 0 is DRAW and
    /// index 1 is MOVE. MAX is not a button.
    /// </summary>
    public enum eSneakingActionType
    {
        DRAW,       // ドロー
        MOVE,       // 移動
        MAX,
    }

    /// <summary>
    /// Must run before Open, because Open calls FocusButton, which writes into the card menu's text
    /// and asks MoveProgress for escape values.
    /// </summary>
    public void SetClass(SelectUseCard_ButtonMenu selectUseCardMenu, MoveProgress moveProgress)
    {
        _selectUseCardMenu = selectUseCardMenu;
        _moveProgress = moveProgress;
    }

    public override void Initialize()
    {
        base.Initialize();

        //ボタンの待機演出用オブジェクトをセット
        for (int i = 0; i < _usableWaitEffectImage.Length; i++)
        {
            _usableWaitEffectImage[i] = _buttons[i].transform.GetChild(0).GetChild(0).GetComponent<CanvasGroup>();
        }
        for (int i = 0; i < _notUsableWaitEffectImage.Length; i++)
        {
            _notUsableWaitEffectImage[i] = _buttons[i].transform.GetChild(0).GetChild(1).GetComponent<CanvasGroup>();
        }
    }

    public override void Execute()
    {
        // Everything here, including the frame toggle, is skipped while selection changes are not
        // allowed.
        if (SneakingDirectionPlayController.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT))
        {
            // Hides the focus frame while a direction is playing and restores it, with refreshed
            // focus text, once none remain. Checking the active flag keeps each switch from
            // repeating on every call.
            if (_buttonFrame._is_active_button && SneakingDirectionPlayController.instance.ExistDirection())
            {
                _buttonFrame.SwitchButtonFrameActive(false);
            }
            else if (!_buttonFrame._is_active_button && !SneakingDirectionPlayController.instance.ExistDirection())
            {
                _buttonFrame.SwitchButtonFrameActive(true);
                FocusButton();
            }

            InputExecute();
        }
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        SetButtonMatrix();
        await base.Open();

        // Focus is refreshed after opening so the description text and the hide estimate match the
        // current selection.
        FocusButton();

        return;
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();

        return;
    }


    //入力処理
    private void InputExecute()
    {
        if (MenuInput.instance.GetButton(KeyType.RIGHT_ARROW))
        {
            //左下のボタンで右が入力された場合
            if (_select_button_index == _buttons.Count - 1 && _selectUseCardMenu.ExistHandCard())
            {
                // Pressing right on the last button passes control to the card menu instead of
                // moving focus here. This happens only when the hand has cards; otherwise
                // SelectNextButton handles the key.
                ChangeOperateCardMenu();
                return;
            }
            
            //次のボタンをフォーカス
            SelectNextButton(SI.SELECT_01);

            FocusButton();

            return;
        }
        else if (MenuInput.instance.GetButton(KeyType.LEFT_ARROW))
        {
            //左下のボタンで左が入力された場合
            if (_select_button_index == 0 && _selectUseCardMenu.ExistHandCard())
            {
                // Pressing left on button 0 also passes control to the card menu when the hand has
                // cards.
                ChangeOperateCardMenu();
                return;
            }
            
            //前のボタンをフォーカス
            SelectBackButton(SI.SELECT_01);

            FocusButton();

            return;
        }
        else if (MenuInput.instance.GetButton(KeyType.DECISION))
        {
            DoDecision();

            return;
        }
        else if(MenuInput.instance.GetButton(KeyType.CANCEL))
        {
            // The cancel key opens the help window instead of closing this menu.
            OpenHelpWindow();

            return;
        }
    }

    protected override void DoDecision()
    {
        // In a tutorial, only the button the current step allows can be decided. A valid decision
        // also flags Tutorial_Part to update its state before the action runs.
        if (((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
        {
            if (!((ITutorialMenu)this).IsTutorialOperate(_tutorialProgressState, TutorialProgressState.eOperatableMenuType.SNEAKING_ACTION_MENU, _select_button_index))
            {
                return;
            }
            Tutorial_Part.SetUpdateStateFlag();
        }

        eSneakingActionType actionType = (eSneakingActionType)_select_button_index;

        switch (actionType)
        {
            case eSneakingActionType.DRAW: //ドロー
                // Both actions need full operation rights. If a direction still blocks them, only
                // the cancel sound plays and nothing else changes.
                if (SneakingDirectionPlayController.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL))
                {
                    DoDraw();
                }
                else
                {
                    SoundManager.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                }
                break;

            case eSneakingActionType.MOVE: //移動
                if (SneakingDirectionPlayController.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL))
                {
                    //移動への遷移処理
                    ChangeSelectMoveMenu();
                }
                else
                {
                    SoundManager.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                }
                break;
        }

        return;
    }

    //操作メニュー遷移処理　左から右
    private void ChangeOperateCardMenu()
    {
        //選択音再生
        SoundManager.instance.PlaySE(SI.SELECT_01);

        this.ChangeOperateMenu<SelectUseCard_ButtonMenu>();

        // Index 0 means the player pressed left from the first button, so the card menu receives
        // -1. Pressing right from the last button passes 0.
        if (_select_button_index == 0)
        {
            _selectUseCardMenu.ChangeFocusButtons(-1);
        }
        else
        {
            _selectUseCardMenu.ChangeFocusButtons(0);
        }

        _selectUseCardMenu.FocusCard();

        return;
    }

    //アクションメニューボタン押下時
    private async void ChangeSelectMoveMenu()
    {
        //決定音再生
        SoundManager.instance.PlaySE(SI.DECISION_01);

        //移動メニュー取得
        var selectMoveMenu = MenuManager.instance.GetMenu<SelectMove_ButtonMenu>();

        //移動値の取得
        PlayerCore playerCore = StageManager.instance._ariaNodeManager._playerCore;
        // The move menu builds its buttons from the player's move amount and the player's current
        // node. The move amount is forced to 0 while the buff in slot 13 is active.
        int get_move_amount = playerCore.move_amount;
        if (playerCore._grantBuff._currentBuffs[13].IsBuff())
        {
            get_move_amount = 0;
        }

        //移動メニューのボタン内容変更
        selectMoveMenu.UpdateSelectMoveButton(get_move_amount, playerCore._playerAriaNode);

        //移動メニュー表示
        await selectMoveMenu.Open();

        // This method is async void. The player's action is marked complete only when the move
        // menu closes with a false result; a true result returns without ending the action.
        if (await selectMoveMenu.WaitUntilClose())
        {
            return;
        }

        //プレイヤーのターンを終了
        TurnProgress.SetPlayerActionCompleteFlag();

        return;
    }

    //ボタンにフォーカスを当てたときの処理
    public void FocusButton()
    {
        //選択中のアクションを取得
        eSneakingActionType type = (eSneakingActionType)_select_button_index;

        // Stays 0 for DRAW, so focusing Draw resets the hide estimate to 0.
        int hide = 0;

        switch (type)
        {
            case eSneakingActionType.DRAW:
                int draw = GameDataManager.instance._currentPlayerData._progressData._difficultyData._each_turn_draw_count;
                _selectUseCardMenu._focusCardText.Value = LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 122, draw);
                break;

            case eSneakingActionType.MOVE:
                // The move description is filled with the escape probability and the value
                // returned by EscapeUseHideParam.
                int get_percent = _moveProgress.CalculateEscapeProbability();
                hide = _moveProgress.EscapeUseHideParam();
                _selectUseCardMenu._focusCardText.Value = LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 123, get_percent, hide);
                break;

            default:
                break;
        }

        // The estimate is the negated hide value. For example, EscapeUseHideParam returning 4
        // previews -4, and Draw previews 0.
        int true_hide = -hide;
        StageManager.instance._ariaNodeManager._playerCore._hideParam.SetReactiveEstimateHideParam(true_hide, true);
    }

    //手札のドロー
    private void DoDraw()
    {
        PlayerCore playerCore = StageManager.instance._ariaNodeManager._playerCore;

        // Tutorial draws use the fixed cards from TutorialDraw; otherwise the difficulty's
        // per-turn draw count is drawn at random. Either way, the player's action is marked
        // complete afterwards.
        if (((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
        {
            //ドローチュートリアル用処理
            TutorialDraw();
        }
        else
        {
            //ドロー処理
            playerCore._handCard.RandomCardsDraw(GameDataManager.instance._currentPlayerData._progressData._difficultyData._each_turn_draw_count);
        }

        TurnProgress.SetPlayerActionCompleteFlag();

        return;
    }

    //ヘルプウィンドウを開く
    private async void OpenHelpWindow()
    {
        //チュートリアルの場合は開けない
        if (((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
        {
            return;
        }

        //プレイヤーが戦闘不能になったあとに開けないようにする
        if (StageManager.instance._ariaNodeManager._playerCore._damage.IsDeath())
        {
            return;
        }

        //操作可能な場合のみ開く
        if (SneakingDirectionPlayController.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL))
        {
            //ヘルプウィンドウメニュー取得
            var helpWindowMenu = MenuManager.instance.GetMenu<MI>();

            // Awaiting WaitUntilClose keeps this async void method running until the window
            // closes; its result is ignored.
            await helpWindowMenu.Open(true);

            await helpWindowMenu.WaitUntilClose();
        }
    }

    public void PlayIconWaitEffect()
    {
        // For each index, a call registers one image for blinking and unregisters the other.
        // Switching between the usable and unusable looks therefore never leaves both blinking.
        bool isNotOperate = !SneakingDirectionPlayController.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL);

        var blink = BlukBlinkUI.instance;

        for (int i = 0; i < _usableWaitEffectImage.Length; i++)
        {
            if (isNotOperate)
            {
                blink.AddBlinkImage(_notUsableWaitEffectImage[i], BlukBlinkUI.eBlinkUIType.NOT_USE_BUTTON);
                blink.RemoveBlinkImage(_usableWaitEffectImage[i], BlukBlinkUI.eBlinkUIType.USE_BUTTON);
            }
            else
            {
                blink.AddBlinkImage(_usableWaitEffectImage[i], BlukBlinkUI.eBlinkUIType.USE_BUTTON);
                blink.RemoveBlinkImage(_notUsableWaitEffectImage[i], BlukBlinkUI.eBlinkUIType.NOT_USE_BUTTON);
            }
        }
    }

    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }

    public void ClearTutorialState()
    {
        _tutorialProgressState = null;
    }

    #region チュートリアル用処理

    private void TutorialDraw()
    {
        int[] card_ids = null;
        int input_text_id = 0;

        // Only DRAW_0 and DRAW_1 have fixed card lists. Any other progress type leaves card_ids
        // null and the text id at 0.
        switch (_tutorialProgressState._tutorialProgressType)
        {
            //ドローチュートリアル用
            case TutorialProgressState.eTutorialProgressType.DRAW_0:
                card_ids = new int[] { 2, 4, 8 };
                input_text_id = 22;
                break;

            //ドローチュートリアル用
            case TutorialProgressState.eTutorialProgressType.DRAW_1:
                card_ids = new int[] { 1, 0, 2 };
                input_text_id = 19;
                break;

            default:
                break;
        }

        PlayerCore player = StageManager.instance._ariaNodeManager._playerCore;
        //決められたカードをドローする
        player._handCard.AddSelectCardsDraw(card_ids, false);

        //ドローカードをフォーカスする操作制御
        var drawDirectionData = new DirectionDrawCardData(13, new Card[] { }, new Card[] { }, player._handCard.cards_id.Count, input_text_id);
        // The direction data is built after drawing, so it receives the updated hand count along
        // with the step's text id.
        SneakingDirectionPlayController.instance.AddDirectionPlayData(drawDirectionData);
    }

    #endregion
}
