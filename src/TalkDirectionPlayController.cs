/*
 * Sets up the talk-event direction controller. Initialize creates one player per direction type,
 * all sharing this object's DirectionPlaySpeed, stores them in _directionPlayers by enum value,
 * and empties the pending data list. A speed change from the UI goes to MenuInput's talk auto
 * speed rather than to the players.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/* [ TalkDirectionPlayController.cs ]
 * 
 * 会話イベントディレクション上の演出管理を行うクラス
 */

public class TalkDirectionPlayController : DirectionPlayControllerBase<TalkDirectionPlayController>
{
    /// <summary> 会話ディレクションの種類 </summary>
    public enum eTalkDirectionType : int
    {
        TALK_EVENT = 0, // 会話
        SET_CHAR_SPRITE = 1,
        CHANGE_CHAR_SPRITE = 2,
        CHECK_WINDOW = 3, // 選択
        FADE_SCREEN = 4, // 画面フェード演出
        OTHER = 5,
        MAX = 6,
    }

    public void Initialize(DirectionDisplayEffectProgress directionDisplayEffectProgress, Image directionSpeedImage)
    {
        // 各種必要コンポーネントの取得
        _directionPlaySpeed = GetComponent<DirectionPlaySpeed>();
        _directionPlaySpeed.Initialize(directionSpeedImage);
        var sneakingTalk_Menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingTalk_Menu>();
        var characterSprite_Menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CharacterSprite_Menu>();

        // 引数で取得したDisplayPlayerの配列用意
        _directionPlayers = new DirectionPlayerBase[(int)eTalkDirectionType.MAX];
        _directionPlayers[(int)eTalkDirectionType.TALK_EVENT] = new DirectionTalkPlayer(sneakingTalk_Menu, DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);
        _directionPlayers[(int)eTalkDirectionType.SET_CHAR_SPRITE] = new DirectionSetCharacterSpritePlayer(characterSprite_Menu, DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);
        _directionPlayers[(int)eTalkDirectionType.CHANGE_CHAR_SPRITE] = new DirectionChangeCharacterSpritePlayer(characterSprite_Menu, DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);
        _directionPlayers[(int)eTalkDirectionType.CHECK_WINDOW] = new DirectionCheckWindowPlayer(DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);
        _directionPlayers[(int)eTalkDirectionType.FADE_SCREEN] = new DirectionFadeBlackScreenPlayer(directionDisplayEffectProgress, DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);
        _directionPlayers[(int)eTalkDirectionType.OTHER] = new DirectionOtherPlayer(DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);

        // DirectionDataを通常読み込みを使用して取得していくので空っぽにしておく.
        _directionPlayData.Clear();
    }

    public override void ChangeDirectionSpeed()
    {
        SingletonMonobehaviour<MenuInput>.instance.ChangeTalkAutoSpeed();
    }
}
