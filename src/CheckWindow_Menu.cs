/*
 * Shows a two-button confirmation dialog and reports whether OK was chosen. Open(string) writes
 * the message and opens the window, Execute reacts to input, and WaitUntilClose waits for
 * _is_active to drop, closes the window and returns _is_select_ok. The selected button index is
 * read as eCheckButtonType, so OK is 0 and CANCEL is 1. Decision on OK yields true; decision on
 * CANCEL, or the cancel key while CANCEL is selected, yields false. The cancel key while OK is
 * selected only moves the selection, so the window does not close on that press.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

public class CheckWindow_Menu : ButtonMenuBase
{
    [SerializeField]
    private TextMeshProUGUI _windowText;

    /// <summary>
    /// The result read by WaitUntilClose; it is set only by DoDecision, DoCancel or the second wait
    /// delegate.
    /// </summary>
    private bool _is_select_ok = false;

    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;

    }

    public async UniTask Open(string window_text)
    {
        SetSelectText(window_text);
        await Open();
    }

    /// <summary>
    /// is_wait_open is ignored, and base.Open runs with its default argument.
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open();
    }

    public override void Execute()
    {
        InputExecute();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    //ユーザー固有のインプット処理　戻った時に対応処理で引数のkey処理に入る
    private void InputExecute()
    {
        //決定
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }
        //キャンセル
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
            return;
        }
        //左
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            // Left is mapped to SelectNextButton and right to SelectBackButton.
            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }
        //右
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }
    }

    //決定時に行う固有処理
    protected override void DoDecision()
    {
        //決定
        switch ((eCheckButtonType)_select_button_index)
        {
            case eCheckButtonType.OK:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                _is_select_ok = true;
                _is_active = false;

                break;
            case eCheckButtonType.CANCEL:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                _is_select_ok = false;
                _is_active = false;
                break;
        }
    }

    //戻った時に行う固有処理　
    protected override void DoCancel()
    {
        switch ((eCheckButtonType)_select_button_index)
        {
            case eCheckButtonType.OK:
                // With OK selected, cancel moves the focus instead of closing; the cancel sound is
                // passed in here rather than played directly.
                SelectNextButton(SoundManager.eSEType.CANCEL_01, true);
                break;
            case eCheckButtonType.CANCEL:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                _is_select_ok = false;
                _is_active = false;
                break;
        }
    }

    public async UniTask<bool> WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(
            () => _is_active == false,
            () =>
            {
                // This delegate clears the result as well as _is_active, so the dialog reports
                // false whenever this path runs.
                _is_select_ok = false;
                _is_active = false;
            });

        await Close();

        // Read after Close, so the value is the last one set by input or by the wait delegate.
        return _is_select_ok;
    }

    private void SetSelectText(string window_text)
    {
        (_windowText).text = window_text;
    }

    public enum eCheckButtonType
    {
        OK,
        CANCEL,
        MAX,
    }
}
