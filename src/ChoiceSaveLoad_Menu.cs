/*
 * Asks the player to pick a button and reports the choice to an awaiting caller. Input marks the
 * menu inactive once the player decides or cancels, and WaitUntilClose waits for that, closes the
 * menu and returns the chosen button index, or -1 on cancel.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceSaveLoad_Menu : ButtonMenuBase
{
    /// <summary>
    /// -1 means cancelled. Otherwise it holds the button index chosen by DoDecision.
    /// </summary>
    private int _return_id = -1;

    public enum eChoiceSaveLoadType
    {
        SAVE = 0,
        LOAD,

        MAX
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(true);
    }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Execute()
    {
        // Called repeatedly by the menu system. Each call handles at most one key, checked in the
        // order decision, down, up, cancel.
        InputExecute();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    /// <summary>
    /// 入力処理
    /// </summary>
    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
    }

    /// <summary>
    /// Button決定
    /// </summary>
    protected override void DoDecision()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        _return_id = _select_button_index;

        // Clearing _is_active ends the wait in WaitUntilClose, which then closes the menu.
        _is_active = false;
    }

    /// <summary>
    /// キャンセル処理
    /// </summary>
    protected override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        _return_id = -1;

        _is_active = false;
    }

    /// <summary>
    /// Waits until decision or cancel clears _is_active, then closes the menu before returning
    /// _return_id.
    /// </summary>
    public async UniTask<int> WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(
            ()=> { return !_is_active; }, 
            () => { _is_active = false; }
        );

        await Close();

        return _return_id;
    }
}
