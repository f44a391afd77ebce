/*
 * Removes consumed cards from the hand display and refreshes the UI that depends on the hand. Play
 * first drops select buttons, awaits the card removal animation, and then rebuilds the buttons,
 * hand count text and costs. It then queues an OTHER direction on the sneaking controller that
 * repeats the button setup and count update. That queued refresh runs whenever the controller
 * reaches it, after this step has finished.
 */
using DG.Tweening;
using UnityEngine;

public class DirectionConsumeCardPlayer : DirectionPlayerBase
{
    public DirectionConsumeCardPlayer( SelectUseCard_ButtonMenu selectUseCardMenu , HandCard_Menu handCardMenu , PlayerStatus_Menu playerStatusMenu , DirectionPlayerBase.ePossibleOperateType possibleOperateType , DirectionPlaySpeed directionPlaySpeed ) : base( possibleOperateType , directionPlaySpeed )
    {
        _selectUseCardMenu = selectUseCardMenu;
        _handCardMenu = handCardMenu;
        _playerStatusMenu = playerStatusMenu ;
    }

    private SelectUseCard_ButtonMenu _selectUseCardMenu ;
    private HandCard_Menu _handCardMenu ;
    private PlayerStatus_Menu _playerStatusMenu ;

    /// <summary>
    /// Play is async void, so it returns at its first await; _is_play stays true until the queued
    /// refresh has been added.
    /// </summary>
    public async override void Play( DirectionPlayDataBase directionPlayData )
    {
        _is_play = true;
        float speed = _directionPlaySpeed._consume_card_speed;
        DirectionConsumeCardData consumeCardData = directionPlayData as DirectionConsumeCardData;
        int[] consume_hand_cards = consumeCardData._consume_hand_card_index ;
        int current_hand_card_count = consumeCardData._current_hand_card_count ;
        // One select button is removed per consumed index. For example, indices {0,2} remove two
        // buttons before the cards animate out.
        int remove_value = consume_hand_cards.Length;
        _selectUseCardMenu.RemoveButton( remove_value );
        await _handCardMenu.RemoveCards( consume_hand_cards , consumeCardData._is_use_card , speed ) ;
        _selectUseCardMenu.SetUpSelectButton();
        _playerStatusMenu.SetHandCardAmountText( current_hand_card_count ) ;
        _handCardMenu.UpdateCost();

        // The lambda captures current_hand_card_count from this call. The later refresh therefore
        // shows the same count even if the data object changes afterwards.
        DirectionOtherData otherData = new DirectionOtherData( ()=>  {  _selectUseCardMenu.SetUpSelectButton() ; _playerStatusMenu.SetHandCardAmountText( current_hand_card_count ) ; } , ( int ) SneakingDirectionPlayController.eSneakingDirectionType.OTHER );
        SneakingDirectionPlayController.instance.AddDirectionPlayData( otherData );
        _is_play = false ;
    }

    public override void PlayNext()
    {
    }

    private bool _is_play = false;
    public override bool IsPlay()
    {
        return _is_play ;
    }
}
