/*
 * Drives selection of a card from the player's hand, with one button per hand card. The selection
 * is mirrored on the hand card display, the blinking cost in the player status, and a reactive
 * effect text. SetClass must be called first, since it creates the UseCardProgress and stores the
 * menus that FocusCard, UseCard and ChangeOperateActionMenu call. Each Execute shows or hides the
 * button frame based on the direction controller and the card's effective cost, then handles
 * input. Moving past either end hands control to SneakingAction_ButtonMenu, decision uses the card
 * if its cost can be paid, and cancel opens a help window.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using UniRx;
using System;
using DG.Tweening;

public class SelectUseCard_ButtonMenu : ButtonMenuBase, ITutorialMenu
{
    /// <summary>
    /// Effect text for the focused card, rebuilt in FocusCard. Subscribers are notified when it
    /// changes.
    /// </summary>
    public ReactiveProperty<string> _focusCardText = new ReactiveProperty<string>();

    private UseCardProgress _useCardProgress = null;
    /// <summary>
    /// Read-only view of the base selection index for other classes.
    /// </summary>
    public int select_button_index
    {
        get { return base._select_button_index; }
    }

    /// <summary>
    /// Receives control in ChangeOperateActionMenu when the selection leaves either end of the
    /// hand.
    /// </summary>
    public SneakingAction_ButtonMenu _sneakingActionButtonMenu = null;
    private PlayerStatus_Menu _playerStatusMenu = null;
    private HandCard_Menu _handCardMenu = null;
    private PlayerBadState_ButtonMenu _playBadStateMenu = null;

    private TutorialProgressState _tutorialProgressState = null;

    /// <summary>
    /// クラスをセットする
    /// </summary>
    public void SetClass(SneakingAction_ButtonMenu sneakingActionButtonMenu, HandCard_Menu handCardMenu ,PlayerStatus_Menu playerStatusMenu, PlayerBadState_ButtonMenu playerBadStateButtonMenu)
    {
        _useCardProgress = new UseCardProgress();
        _sneakingActionButtonMenu = sneakingActionButtonMenu;
        _handCardMenu = handCardMenu;
        _playerStatusMenu = playerStatusMenu;
        _playBadStateMenu = playerBadStateButtonMenu;
    }

    /// <summary>
    /// One CanvasGroup per button, rebuilt by CreateButtons. An entry is null for a button without
    /// the component.
    /// </summary>
    public CanvasGroup[] _canvasGroups{get; private set;}
    //--------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        _is_only_active = true;
    }
    
    /// <summary>
    /// 実行処理
    /// </summary>
    public override void Execute()
    {
        // Nothing happens, including input handling, while the direction controller forbids
        // changing the selection.
        if(!SingletonMonobehaviour<SneakingDirectionPlayController>.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT))
            return;

        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        // The frame is hidden while a direction plays. It is shown again only when no direction
        // plays and the card is affordable. Effective cost is the card cost minus minus_costs at
        // the same index, so a cost-3 card with a reduction of 1 needs a player cost of at least
        // 2.
        if(_buttonFrame._is_active_button && SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
        {
            _buttonFrame.SwitchButtonFrameActive(false);
        }
        else if(!_buttonFrame._is_active_button && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection() 
        && playerCore._handCard.GetCard(_select_button_index)._card_cost - playerCore._handCard.minus_costs[_select_button_index] <= playerCore.cost)
        {
            _buttonFrame.SwitchButtonFrameActive(true);
        }
        
        InputExecute();
    }

    /// <summary>
    /// メニュー操作を終了する演出開始
    /// </summary>
    /// <param name="is_wait_close">演出終了を待つかどうか</param>
    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    
    /// <summary>
    /// 決定処理
    /// </summary>
    public override void Valid()
    {
        // FocusCard runs after base.Valid so the display follows the selection the menu starts
        // with.
        base.Valid(); 
        FocusCard();
    }

    /// <summary>
    /// 入力処理
    /// </summary>
    private void InputExecute()
    {
        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            // At index 0, left returns control to the action menu instead of wrapping.
            if(_select_button_index == 0)
            {
                //カードメニューを閉じて行動選択メニューに戻る
                ChangeOperateActionMenu(true);
                return;
            }

            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
            FocusCard();
            return;
        }
        
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            // Right past the last card likewise returns control to the action menu.
            if(_select_button_index == _buttons.Count - 1)
            {
                //カードメニューを閉じて行動選択メニューに戻る
                ChangeOperateActionMenu(false);
                return;
            }

            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
            FocusCard();
            return;
        }

        //カードを決定する
        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            // Decision is refused with the cancel sound unless all operations are allowed, a
            // stricter check than the one in Execute.
            if(!SingletonMonobehaviour<SneakingDirectionPlayController>.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL))
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                return;
            }

            DoDecision();
            return;
        }

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            // Cancel does not leave this menu; it opens the help window.
            OpenHelpWindow();
        }
    }
    
    /// <summary>
    /// 決定処理
    /// </summary>
    protected override void DoDecision()
    {
        ITutorialMenu tutorialMenu = this;
        if(tutorialMenu.IsTutorial(_tutorialProgressState))
        {

            // In a tutorial, only the operation permitted for this card index continues, and the
            // tutorial is flagged to update.
            if(!tutorialMenu.IsTutorialOperate(_tutorialProgressState, TutorialProgressState.eOperatableMenuType.SELECT_USE_CARD_MENU, _select_button_index))
                return;

            Tutorial_Part.SetUpdateStateFlag();
        }

        //カードが無い時は処理を通さない
        if(_buttons.Count == 0)
        {
            // An empty hand plays the cancel sound instead of attempting a card.
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        // The selection index doubles as the hand card index.
        UseCard(_select_button_index);
    }

    //カードを使用する
    private async void UseCard(int card_id)
    {
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        //カードのコストで対応できない場合はキャンセル
        if(playerCore.cost < playerCore._handCard.GetCard(card_id)._card_cost - playerCore._handCard.minus_costs[card_id])
        {
            // Applies the same effective-cost rule as Execute. For example, a cost-4 card with a
            // reduction of 1 is refused when the player has 2.
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        // The method is async void, so DoDecision returns before DoAction finishes.
        await _useCardProgress.DoAction(card_id);
    }

    /// <summary>
    /// 行動選択メニューに切り替える
    /// </summary>
    /// <param name="is_left_arrow"></param>
    private void ChangeOperateActionMenu(bool is_left_arrow)
    {
        // Clears the card focus and cost blink before switching, so no card stays highlighted
        // after control leaves.
        _handCardMenu.FocusOffCard();
        _playerStatusMenu.CancelBlinkCost();
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
        this.ChangeOperateMenu<SneakingAction_ButtonMenu>();
        
        // Left passes -1 and right passes 0 to ChangeFocusButtons, then FocusButton highlights the
        // result in the action menu.
        if(is_left_arrow)
            _sneakingActionButtonMenu.ChangeFocusButtons(-1);
        else
            _sneakingActionButtonMenu.ChangeFocusButtons(0);
            
        _sneakingActionButtonMenu.FocusButton();
    }

    /// <summary>
    /// 説明ウィンドウを表示する
    /// </summary>
    private async void OpenHelpWindow()
    {
        // Help is not offered in a tutorial or after the player's death. It opens only when all
        // operations are allowed.
        if(((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
            return;

        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        if(playerCore._damage.IsDeath())
            return;

        if(SingletonMonobehaviour<SneakingDirectionPlayController>.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL))
        {
            HelpWindow_Menu helpWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<HelpWindow_Menu>();
            await helpWindowMenu.Open();
            // The method is async void, so input handling does not wait for the window to close.
            await helpWindowMenu.WaitUntilClose();
        }
    }

    /// <summary>
    /// インデックスがあっているカードにフォーカスを合わせる
    /// </summary>
    public void FocusCard()
    {
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        // An index of -1 or an empty hand leaves no card to focus, so control goes back to the
        // action menu.
        if(_select_button_index == -1 || playerCore._handCard.cards_id.Count == 0)
        {
            ChangeOperateActionMenu(true);
            return;
        }

        
        // Otherwise the index is clamped into the hand, so with 3 cards an index of 4 becomes 2.
        // This happens even when the frame is hidden; the text and highlights are updated only
        // while the frame object is active.
        if(_select_button_index < 0)
        {
            Debug.LogWarning($"[HandCard] index補正: {_select_button_index} → {Mathf.Clamp(_select_button_index, 0, playerCore._handCard.cards_id.Count - 1)}");
            _select_button_index = 0;
        }
        else if(_select_button_index >= playerCore._handCard.cards_id.Count)
        {
            Debug.LogWarning($"[HandCard] index補正: {_select_button_index} → {Mathf.Clamp(_select_button_index, 0, playerCore._handCard.cards_id.Count - 1)}");
            _select_button_index = playerCore._handCard.cards_id.Count - 1;
        }

        //表示されているときのみ変える
        if(_buttonFrame == null || !_buttonFrame.gameObject.activeSelf)
            return;

        // The card's skill id selects the master data used for both the effect text and the hide
        // estimate.
        Card card = playerCore._handCard.GetCard(_select_button_index);
        Skill_MasterData.SkillData skillData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(card._skill_id);
        string setText = TextChanger.ChangeTag(SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        // A non-zero struggle level rewrites the text through ChangeStruggleText. The job text is
        // appended in every case.
        int struggleLevel = CalculateStruggleLevel(card._cardJobType);
        // True when the lower-body restraint icon shows level 1; passed to SetEstimateHide.
        bool existTalismanSkill = _playBadStateMenu.GetDisplayIconLevel(GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY) == 1;

        if(struggleLevel != 0)
        {
            setText = TextChanger.ChangeStruggleText(setText, struggleLevel);
        }
        setText += TextChanger.GetJobText(card._cardJobType);

        //フォーカスカードの変数に追加
        _focusCardText.Value = setText;
        // _useCardProgress exists only after SetClass has run.
        _useCardProgress.SetEstimateHide(card, skillData, existTalismanSkill);

        //前回のフォーカスを消す
        _handCardMenu.FocusOffCard();

        //カードをフォーカスさせる
        _handCardMenu.FocusOnCard(_select_button_index);

        //前回光らせたものがあったら消す
        _playerStatusMenu.CancelBlinkCost();
        //コストを光らせる
        _playerStatusMenu.BlinkCost(card._card_cost - playerCore._handCard.minus_costs[_select_button_index]);

        //カードメニューにフォーカスをおいたからフレームを常時非表示に
        _buttonFrame.SwitchButtonFrameActive(false);
    }
    
    /// <summary>
    /// Builds one button per hand card, then re-applies the current selection.
    /// </summary>
    public void CreateHandCards()
    {   
        //ボタンを作る
        int card_count = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.GetCardCount();
        CreateButtons(card_count);

        ChangeSelectButton();
    }

    /// <summary>
    /// Extends the base so each button's CanvasGroup is cached once the buttons exist.
    /// </summary>
    public override void CreateButtons(int buttons_count)
    {
        base.CreateButtons(buttons_count);

        _canvasGroups = new CanvasGroup[_buttons.Count];

        for (int i = 0; i < _buttons.Count; i++) 
        {
            _canvasGroups[i] = _buttons[i].GetComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public override async UniTask Terminate()
    {
        // Buttons are cleared before base.Terminate runs.
        ClearButtons();
        await base.Terminate();
    }
    
    /// <summary>
    /// 現在のカードと同じインデックスのボタンを選択
    /// </summary>
    public void SetUpSelectButton()
    {
        // Skipped while inactive, so the hand display is not refocused for a menu that is not
        // operating.
        if(!is_active)
            return;
        
        ChangeSelectButton();
        FocusCard();
    }
     
    /// <summary>
    /// もがきレベルを計算
    /// </summary>
    private int CalculateStruggleLevel(Card.eCardJobType cardJobType)
    {
        // Reads the four bad-state icon levels. For FHGHTER, upper 2 with lower 1 gives 3, upper 1
        // with lower 1 gives 2, and upper 1 alone gives 1.
        int upperBodyRestraint = _playBadStateMenu.GetDisplayIconLevel(GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY);
        int lowerBodyRestraint = _playBadStateMenu.GetDisplayIconLevel(GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY);
        int fullBodyRestraint = _playBadStateMenu.GetDisplayIconLevel(GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY);
        int silence = _playBadStateMenu.GetDisplayIconLevel(GrantBadStatus.eBadStateType.SILENT);

        // Full-body restraint gives 4 for FHGHTER and THIEF at any level, but for WITCH only while
        // silence is 1. THIEF needs lower-body level 1 before the upper-body level counts, so
        // THIEF with upper 2 and lower 0 gives 0.
        switch (cardJobType)
        {
            case Card.eCardJobType.FHGHTER:
                if (fullBodyRestraint > 0) return 4;
                if (upperBodyRestraint == 2 && lowerBodyRestraint == 1) return 3;
                if (upperBodyRestraint == 2) return 2;
                if (upperBodyRestraint == 1) return lowerBodyRestraint == 1 ? 2 : 1;
                break;

            case Card.eCardJobType.THIEF:
                if (fullBodyRestraint > 0) return 4;
                if (lowerBodyRestraint == 1)
                {
                    if (upperBodyRestraint == 2) return 3;
                    if (upperBodyRestraint == 1) return 2;
                    if (upperBodyRestraint == 0) return 1;
                }
                break;

            case Card.eCardJobType.WITCH:
                if (silence == 1)
                {
                    if (fullBodyRestraint > 0) return 4;
                    if (upperBodyRestraint == 2) return 3;
                    if (upperBodyRestraint == 1) return 2;
                    if (upperBodyRestraint == 0) return 1;
                }
                break;
        }
        // 条件を満たさない場合はデフォルトの値を返す
        return 0;
    }

    /// <summary>
    /// True while at least one hand card button exists.
    /// </summary>
    public bool ExistHandCard()
    {
        return _buttons.Count > 0;
    }

    /// <summary>
    /// Stores the tutorial state read by DoDecision and OpenHelpWindow. ClearTutorialState sets it
    /// back to null.
    /// </summary>
    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }
    public void ClearTutorialState()
    {
        _tutorialProgressState = null;
    }
}
