/*
 * Shows a single message that closes on either the decision key or the cancel key. Open(string)
 * writes the text and opens; both keys clear _is_active through DoDecision, and WaitUntilClose
 * waits for that and then closes the window.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

public class DecisionWindow_Menu : ButtonMenuBase
{
    [SerializeField]
    private TextMeshProUGUI _windowText;
    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;

    }


    public async UniTask Open(string window_text, bool is_wait_open = true)
    {
        (_windowText).text = window_text;

        // is_wait_open is passed on, but the override calls base.Open with its default argument.
        await Open(is_wait_open);
    }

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
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION)
            || SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            // Decision and cancel are handled the same way, and no sound is played here.
            DoDecision();
            return;
        }
    }

    //決定時に行う固有処理
    protected override void DoDecision()
    {
        _is_active = false;
    }

    public async UniTask WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(
            () => _is_active == false,
            () =>
            {
                _is_active = false;
            });

        await Close();
    }
}
