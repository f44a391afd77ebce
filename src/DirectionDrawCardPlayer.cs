/*
 * Plays the player's card draw as an awaited async flow. Drawn cards are added to the hand, excess
 * cards are removed, the hand and deck counts are shown, and then the selectable card buttons are
 * built. _is_play stays true from the start of the flow to its end, so IsPlay tracks the awaits.
 * No tween sequence is created here.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;

/// <summary>
/// プレイヤーのカードドロー演出
/// </summary>
public class DirectionDrawCardPlayer : DirectionPlayerBase
{
    // 選択行動ボタン表示系のクラス取得
    private SelectUseCard_ButtonMenu _selectUseCardMenu;

    // ハンドカード表示系のクラス取得
    private HandCard_Menu _handCardMenu;

    // プレイヤーステータス表示系のクラス取得
    private PlayerStatus_Menu _playerStatusMenu;


    /// <summary>
    /// True while the awaited draw steps run; IsPlay returns it.
    /// </summary>
    private bool _is_play;


    public DirectionDrawCardPlayer(SelectUseCard_ButtonMenu selectUseCardMenu, HandCard_Menu handCardMenu, PlayerStatus_Menu playerStatusMenu,
                            ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                            : base(possibleOperateType ,directionPlaySpeed)
    {
        _selectUseCardMenu = selectUseCardMenu;
        _handCardMenu = handCardMenu;
        _playerStatusMenu = playerStatusMenu;
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._draw_card_speed;

        // Set before the first await: an async void method returns to its caller at that await, so
        // a caller polling IsPlay right afterwards already sees true.
        _is_play = true;

        DirectionDrawCardData directionDrawCardData = directionPlayData as DirectionDrawCardData;

        Card[] drawCards = directionDrawCardData._drawCards;
        Card[] deleteCards = directionDrawCardData._deleteCards;
        int current_hand_card = directionDrawCardData._current_hand_card_count;
        int current_deck_card = directionDrawCardData._current_deck_card_count;

        // 手札にカードを追加する
        await _handCardMenu.AddCards(drawCards, speed);
        // カードを削除する
        await _handCardMenu.DeleteExcessCard(deleteCards, speed);

        // ステータスを設定する
        _playerStatusMenu.SetHandCardAmountText(current_hand_card);
        _playerStatusMenu.SetDeckCardAmountText(current_deck_card);

        // 選択できるボタンをつくる
        int draw_card_count = drawCards.Length;

        // 初回の場合はすべて作る
        if (directionDrawCardData._is_initialize)
        {
            _selectUseCardMenu.CreateHandCards();
        }
        else
        {
            _selectUseCardMenu.CreateButton(draw_card_count, -1);
        }

        _is_play = false;
    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _is_play; }
}
