/*
 * Shows a message in the shared decision window and keeps reporting itself as playing until that
 * window closes. PlayNext calls the window's Execute, which is how operator input is passed to it.
 */
using UnityEngine;

public class DirectionCheckWindowPlayer : DirectionPlayerBase
{
    public DirectionCheckWindowPlayer( DirectionPlayerBase.ePossibleOperateType possibleOperateType , DirectionPlaySpeed directionPlaySpeed ) : base( possibleOperateType , directionPlaySpeed )
    {
    }

    public async override void Play( DirectionPlayDataBase directionPlayData )
    {
        float speed = _directionPlaySpeed._z_damage_speed;
        string message = ( directionPlayData as DirectionCheckWindowData )._message;
        _is_playing = true;
        DecisionWindow_Menu decisionMenu = MenuManager.instance.GetMenu<DecisionWindow_Menu>() ;
        await decisionMenu.Open( message , true );
        // Open can finish while the window is still up; waiting for the close keeps _is_playing
        // true for as long as the window is shown.
        await decisionMenu.WaitUntilClose() ;
        _is_playing = false;
    }

    public override void PlayNext()
    {
        MenuManager.instance.GetMenu<DecisionWindow_Menu>().Execute() ;
    }

    private bool _is_playing = false;
    public override bool IsPlay()
    {
        return _is_playing ;
    }
}
