/*
 * Input System interaction that performs once when a control is pressed and then, if long press is
 * enabled, keeps firing while it is held. The first press is performed immediately and sets a
 * startDuration timeout. Each time the timeout expires, the interaction cancels and, if the
 * control is still held, starts and performs again with a duration timeout. With the defaults, a
 * held button fires at 0, 0.5, 0.7, 0.9 seconds and so on. The static flag switches off repeats
 * for every instance at once.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

/// <summary>
/// 長押し連射付Interaction
/// 
/// 以下のActionで長押し判定がDisableになり、連射だけのInteractionに変更可能
/// "Cancel"
/// "DebugMenuSetTrue"
/// "DebugMenuSetFalse"
/// 
/// 以下のActionでは、機能によってはこのInteractionが必ず必要
/// "SelectSwitch_GameMenu"
/// </summary>
public class LongPressedRapidfireInteraction : IInputInteraction
{
    // 判定がDisableになるActionはここに追加
    // Canel(戦闘中の行動選択でのキャンセル)
    public static bool _is_active_long_press = true;

    /// <summary>
    /// Runs at SubsystemRegistration so the interaction is registered before input actions that
    /// reference it are loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    public static void Initialize()
    {
        InputSystem.RegisterInteraction<LongPressedRapidfireInteraction>();
    }

    [Tooltip("連射と判断する感覚")]
    public float duration = 0.2f;

    [Tooltip("ボタン初回押下から連射を始めるまでの感覚")]
    public float startDuration = 0.5f; 

    [Tooltip("ボタンを押したと判断するしきい値")]
    public float pressPoint = 0.5f;
    
    public void Process(ref InputInteractionContext context)
    {
        // 押下中
        if (context.timerHasExpired)
        {
            // Cancelling first closes the current cycle, so the next Started/Performed pair counts
            // as a fresh fire.
            context.Canceled();

            // ボタン押下中
            if(context.ControlIsActuated(pressPoint))
            {
                context.Started();
                context.Performed();

                // 連射判定で一定間隔のタイムアウト設定
                context.SetTimeout(duration);
            }
            return;
        }

        switch (context.phase)
        {
            case InputActionPhase.Waiting:
                // ボタン入力開始直後
                // 指定のしきい値以上の押下量で入力をスタート
                if (context.ControlIsActuated(pressPoint))
                {
                    context.Started();
                    context.Performed();

                    // When long press is off, the press is performed once and then cancelled at
                    // once, so holding gives no repeats.
                    if(_is_active_long_press)
                    {
                        // 連射判定で一定間隔のタイムアウト設定
                        context.SetTimeout(startDuration);
                    }
                    else
                    {
                        // 中断
                        context.Canceled();
                    }
                }
                break;

            case InputActionPhase.Performed:
                // 押下中(長押し判定時の処理)
                // ボタンが離されたとき
                if (!context.ControlIsActuated(pressPoint))
                {
                    // Releasing below pressPoint ends the cycle. Releasing during a pending
                    // timeout is handled here, because the phase stays Performed until the timer
                    // expires.
                    context.Canceled();
                }
                break;
        } 
    }

    // 状態をリセットする処理
    public void Reset()
    {
    }
}
