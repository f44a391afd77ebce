/*
 * Lets the player choose an enemy target from a set of buttons. Arrows move the selection,
 * decision ends the wait, and cancel returns control to SelectUseCard_ButtonMenu. Open keeps a
 * non-zero previous selection instead of resetting it. WaitUntilClose waits until the menu goes
 * inactive, closes it, and returns -1 for a cancel or an empty enemy list; otherwise it returns
 * the selected index clamped to the enemy count. SelectRemoveButton lets callers drop buttons by
 * index and pulls the selection back into range.
 */
using System.Collections.Generic;
using UnityEngine;

using Cysharp.Threading.Tasks;

public class SelectTarget_ButtonMenu : ButtonMenuBase, ITutorialMenu
{
    /// <summary>
    /// Exposes the base button list itself, so callers see the same list that SelectRemoveButton
    /// edits.
    /// </summary>
    public List<GameObject> enemy_buttons
    {
        get { return _buttons; }
    }

    /// <summary>
    /// Set by DoCancel and cleared by Open and Valid. WaitUntilClose turns it into -1.
    /// </summary>
    private bool _is_cancel = false;

    private TutorialProgressState _tutorialProgressState = null;
    //----------------------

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
        InputExecute();
    }

    /// <summary>
    /// メニュー演出開始
    /// </summary>
    /// <param name="is_wait_close">演出終了を待つかどうか</param>
    public override async UniTask Open(bool is_wait_close = true)
    {
        if(_buttonFrame != null)
        {
            _buttonFrame.gameObject.SetActive(true);
        }

        _is_cancel = false;
  
        // Index 0 goes through base.Open. Any other index keeps the earlier target by re-applying
        // it with ChangeSelectButton and opening through NotResetOpen.
        if(_select_button_index == 0)
            await base.Open();
        else
        {
            ChangeSelectButton();
            await NotResetOpen();
        }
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
        _is_cancel = false;
        base.Valid();
    }

    /// <summary>
    /// 入力処理
    /// </summary>
    private void InputExecute()
    {
        // Each key handler returns at once, so only the first pressed key in this order is handled
        // per call. Arrows move to the nearest button in that direction.
        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {

            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            FocusTarget();
            return;
        }
        
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {

            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            FocusTarget();
            return;
        }

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {

            SelectNearButton(SoundManager.eSEType.SELECT_01, false, true);
            FocusTarget();
            return;

        }

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {

            SelectNearButton(SoundManager.eSEType.SELECT_01, false, false);
            FocusTarget();
            return;

        }

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
           DoDecision();
           return;
        }

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
           return;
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
            // In a tutorial, only the operation permitted for this index continues, and the
            // tutorial is flagged to update.
            if(!tutorialMenu.IsTutorialOperate(_tutorialProgressState, TutorialProgressState.eOperatableMenuType.SELECT_TARGET_MENU, _select_button_index))
                return;

            Tutorial_Part.SetUpdateStateFlag();
        }
        
        // Clearing _is_active afterwards ends the wait in WaitUntilClose with the current index as
        // the result.
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        //表示を解除
        _is_active = false;
    }
    
    /// <summary>
    /// キャンセル処理
    /// </summary>
    protected override void DoCancel()
    {      
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        // The cancel sound still plays in a tutorial, but the menu stays open.
        if(((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
            return;

        // Recorded before returning to the card menu so WaitUntilClose yields -1.
        _is_cancel = true;
        //メニュー遷移
        this.ChangeOperateMenu<SelectUseCard_ButtonMenu>();
        base.DoCancel();
    }

    /// <summary>
    /// ターゲットを見る
    /// </summary>
    private void FocusTarget()
    {
    }

    /// <summary>
    /// ボタンを消す
    /// </summary>
    public void ClearButton()
    {
        ClearButtons();
    }
    
    /// <summary>
    /// オープン待機
    /// </summary>
    /// <returns>成功したかどうか</returns>
    public async UniTask<int> WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(
            null_termination_flag_func: () => !_is_active,
            termination_processing: () => _is_active = false);

        await Close();
 
        // A cancel and an empty enemy list both give -1, so callers must treat -1 as no target.
        if(_is_cancel)
            return -1;

        if(SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count == 0)
            return -1;

        // Clamps the index into the range 0 to count-1. For example, with 3 enemies an index of 5
        // becomes 2, and -1 becomes 0.
        if(_select_button_index >= SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count)
        {
            Debug.LogWarning($"[HandCard] index補正: {_select_button_index} → {Mathf.Clamp(_select_button_index, 0, SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count - 1)}");
            _select_button_index = Mathf.Clamp(_select_button_index, 0, SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count - 1);
        }
        else if(_select_button_index < 0)
        {
            Debug.LogWarning($"[HandCard] index補正: {_select_button_index} → {Mathf.Clamp(_select_button_index, 0, SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count - 1)}");
            _select_button_index = Mathf.Clamp(_select_button_index, 0, SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count - 1);
        }

        return _select_button_index;
    }

    /// <summary>
    /// ボタンを削除する(外部で使うための処理)
    /// </summary>
    /// <param name="buttons_id">削除するボタンの種類</param>
    public override void SelectRemoveButton(int[] buttons_id)
    {
        // Collects all buttons and rects before any removal, so every id refers to the lists as
        // they were on entry. Removing by position one at a time would shift later indices.
        RectTransform[] buttonsRect = new RectTransform[buttons_id.Length];
        GameObject[] buttons = new GameObject[buttons_id.Length];


        for (int i = 0; i < buttonsRect.Length; i++) 
        {
            int m_buttonId = buttons_id[i];

            buttonsRect[i] = _buttonRectTransforms[m_buttonId];
            buttons[i] = _buttons[m_buttonId];
        }

        // Removal is by reference, so a duplicated id removes its object only once.
        _buttons.RemoveAll(x => System.Linq.Enumerable.Contains(buttons, x));
        _buttonRectTransforms.RemoveAll(x => System.Linq.Enumerable.Contains(buttonsRect, x));

        for (int i = 0; i < buttons.Length; i++) 
        {
            // Objects are destroyed only after they have left both lists.
            Destroy(buttons[i]);
        }

        //フォーカスカーソルがある場合はあるだけ戻す
        if(_select_button_index >= _buttons.Count)
        {
            // For example, with 4 buttons, index 3 selected and ids {1,3} removed, two buttons
            // remain and the index becomes 1. Removing every button leaves -1.
            _select_button_index = _buttons.Count - 1;
        }
    }

    /// <summary>
    /// Stores the tutorial state read by DoDecision and DoCancel. ClearTutorialState sets it back
    /// to null.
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
