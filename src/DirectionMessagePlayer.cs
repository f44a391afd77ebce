/// <summary>
/// メッセージ演出のプレイヤー
/// </summary>
public class DirectionMessagePlayer : DirectionPlayerBase
{
    // 潜入メッセージ表示系クラス取得
    private SneakingMessage_Menu _sneakingMessageMenu;


    /// <summary>
    /// True while messages are being shown; IsPlay returns it.
    /// </summary>
    private bool _is_playing;

    // メッセージを設定後のウェイト(倍速で変える)
    private float _set_text_wait_time = 0.25f;


    public DirectionMessagePlayer(SneakingMessage_Menu sneakingMessageMenu,
                        ePossibleOperateType possibleOperateType ,DirectionPlaySpeed directionPlaySpeed)
                        : base(possibleOperateType ,directionPlaySpeed)
    {
        _sneakingMessageMenu = sneakingMessageMenu;
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        // Callers must pass a DirectionMessageData; the as-cast gives null for any other type.
        DirectionMessageData directionMessageData = directionPlayData as DirectionMessageData;

        // メッセージ用のテキスト速度
        float speed = _directionPlaySpeed._message_speed;

        _is_playing = true;

        // 表示するメッセージリスト
        string[] messageList = directionMessageData._message;

        // メッセージをクリアするか
        if(directionMessageData._is_clear)
        {
            // Clearing comes before the null check, so data with a null list and the clear flag
            // only clears the message.
            _sneakingMessageMenu.ClearMessage();
        }

        // 表示するメッセージがない場合、演出終了とする
        // ※戦闘突入直後、ゲーム演出でもメッセージがないことがあり得るため。
        if (messageList != null)
        {
            for (int i = 0; i < messageList.Length; i++)
            {
                string message = messageList[i];
                // Each message is fully awaited before its pause, so messages appear strictly one
                // after another.
                await _sneakingMessageMenu.SetMessage(message, speed);

                // The pause shrinks as the speed grows: 0.25 / 2 gives 0.125 seconds at speed 2.
                await Utility.WaitForSeconds(_set_text_wait_time / speed);
            }
        }

        _is_playing = false;
    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _is_playing; }
}
