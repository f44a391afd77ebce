/*
 * Shows a caution screen. Opening it resets the part controller, waits three seconds under a token
 * from AsyncTokenManager, and then switches to the title part. Execute polls the decision button
 * each call, and pressing it cancels all tokens that manager holds, which is how the wait can end
 * early.
 */
using UnityEngine;
using UniRx;
using System.Threading;
using System;
using DG.Tweening;
using Cysharp.Threading.Tasks;

public class Caution_Menu : MenuBase
{
    /// <summary>
    /// MenuManager側が呼ぶの
    /// </summary>
    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// MenuManager側が呼ぶの
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open();

        var asyncTokenManager = SingletonMonobehaviour<AsyncTokenManager>.instance;
        CancellationTokenSource cts_standby = asyncTokenManager.GetNewToken(AsyncTokenManager.eTokenType.OTHER);
        var partController = SingletonMonobehaviour<PartController>.instance;
        partController.SetInitialize();

        // SuppressCancellationThrow turns cancellation into a normal return, so the title part
        // still opens when the decision button cuts the wait short.
        await UniTask.Delay(3000, cancellationToken: cts_standby.Token).SuppressCancellationThrow();

        OpenTitlePartData data = new OpenTitlePartData(false);
        partController.ChangePart(PartController.ePartType.TITLE, data);
    }

    /* InputManagerの入力処理関数 */
    private void InputExecute()
    {
        /* 決定ボタン */
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
    }

    /* 決定ボタンを押したときの処理 */
    protected void DoDecision()
    {
        SingletonMonobehaviour<AsyncTokenManager>.instance.CancelAllTokens();
    }
}
