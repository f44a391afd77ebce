/*
 * Sets up and tears down the players that run sneaking-mode presentation steps. Initialize first
 * prepares the shared play-speed component, because every player is built with it. It then fetches
 * each needed menu once from the MenuManager singleton and hands the same instances to several
 * players. Each player is stored in the inherited player array at the slot of its
 * eSneakingDirectionType value. The talk player is also kept in a typed public field, which
 * Terminate clears before handing teardown to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The class passes its own type as the base class's type argument, so the base's shared logic is
/// typed to this controller.
/// </summary>
public class SneakingDirectionPlayController : DirectionPlayControllerBase<SneakingDirectionPlayController>
{
    //演出の種類
    public enum eSneakingDirectionType
    {
        /// <summary>
        /// Each value is the index of its player in the array built by Initialize, so the order of
        /// values decides each player's slot.
        /// </summary>
        TALK_EVENT,

        MESSAGE,

        DAMAGE,

        DEATH,

        EFFECT,

        Z_DAMAGE,

        PEEK,

        STRUGGLE,

        PLAYER_SPRITE,

        UI_STATUS,

        DISPLAY_ENEMY,

        ACTION_BLINK_ENEMY,

        CONSUME_CARD,

        DRAW_CARD,

        MOVE_ARIA,

        TURN_END,

        CHECK_WINDOW,

        OTHER,

        /// <summary>
        /// WAIT is the last value that gets a player; it is built with the NONE operate type, like
        /// CONSUME_CARD, MOVE_ARIA, TURN_END and OTHER.
        /// </summary>
        WAIT,

        /// <summary>
        /// MAX is not a presentation type: it sets the array length. A value added before it grows
        /// the array, but its slot stays null until Initialize assigns a player there.
        /// </summary>
        MAX,
    }







    //演出プレイヤー
    public DirectionTalkPlayer _directionTalkPlayer;






    /// <summary>
    /// Must run before any player is used, since it builds the whole player array and clears the
    /// stored play data.
    /// </summary>
    public void Initialize(BattleEncountProgress battleEncountProgress, Image directionSpeedImage, DirectionDisplayEffectProgress directionDisplayEffectProgress)
    {
        // The DirectionPlaySpeed must sit on the same GameObject, because it is fetched from it
        // and initialized on the next line. It is initialized before any player is built, since
        // each player receives it.
        _directionPlaySpeed = GetComponent<DirectionPlaySpeed>();
        _directionPlaySpeed.Initialize(directionSpeedImage);



        // Each menu is looked up once here and the instance is reused across players; the player
        // sprite menu, for example, goes to seven of them. The players therefore act on the same
        // on-screen menus.
        SneakingTalk_Menu sneakingTalkMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingTalk_Menu>();
        SelectTarget_ButtonMenu selectTargetButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>();
        BattleEnemy_Menu battleEnemyMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>();
        PlayerStatus_Menu playerStatusMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerStatus_Menu>();
        PlayerBadState_ButtonMenu playerBadStateButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBadState_ButtonMenu>();
        PlayerSprite_Menu playerSpriteMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerSprite_Menu>();
        SneakingMessage_Menu sneakingMessageMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingMessage_Menu>();
        SelectUseCard_ButtonMenu selectUseCardButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectUseCard_ButtonMenu>();
        HandCard_Menu handCardMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<HandCard_Menu>();
        SneakingBackground_Menu sneakingBackgroundMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingBackground_Menu>();
        PlayerBuff_Menu playerBuffMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBuff_Menu>();
        SelectMove_ButtonMenu selectMoveButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>();
        MiniMap_Menu miniMapMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<MiniMap_Menu>();
        DamageDisplay_Menu damageDisplayMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DamageDisplay_Menu>();
        SneakingAction_ButtonMenu sneakingActionButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingAction_ButtonMenu>();
        Onomatopia_Menu onomatopiaMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Onomatopia_Menu>();


        // With TALK_EVENT at 0 and WAIT at 18, MAX gives 19 slots. Every slot from TALK_EVENT to
        // WAIT is filled below, so no index below MAX is left null.
        _directionPlayers = new DirectionPlayerBase[(int)eSneakingDirectionType.MAX];

        //会話演出
        _directionPlayers[(int)eSneakingDirectionType.TALK_EVENT] = new DirectionTalkPlayer(sneakingTalkMenu, DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);

        //メッセージ演出
        _directionPlayers[(int)eSneakingDirectionType.MESSAGE] = new DirectionMessagePlayer(sneakingMessageMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //ダメージ演出
        _directionPlayers[(int)eSneakingDirectionType.DAMAGE] = new DirectionDisplayDamagePlayer(battleEnemyMenu, playerStatusMenu, damageDisplayMenu, playerSpriteMenu, directionDisplayEffectProgress, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //死亡演出
        _directionPlayers[(int)eSneakingDirectionType.DEATH] = new DirectionDeathPlayer(sneakingBackgroundMenu, selectTargetButtonMenu, battleEnemyMenu, miniMapMenu, sneakingActionButtonMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //効果演出
        _directionPlayers[(int)eSneakingDirectionType.EFFECT] = new DirectionEffectPlayer(selectTargetButtonMenu, playerSpriteMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //zダメージ演出
        _directionPlayers[(int)eSneakingDirectionType.Z_DAMAGE] = new DirectionZPDamagePlayer(playerStatusMenu, playerSpriteMenu, damageDisplayMenu, onomatopiaMenu, directionDisplayEffectProgress, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //チラ見演出
        _directionPlayers[(int)eSneakingDirectionType.PEEK] = new DirectionPeekPlayer(playerSpriteMenu, onomatopiaMenu, directionDisplayEffectProgress, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //もがき演出
        _directionPlayers[(int)eSneakingDirectionType.STRUGGLE] = new DirectionStrugglePlayer(damageDisplayMenu, playerSpriteMenu, directionDisplayEffectProgress, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //プレイヤー立ち絵演出
        _directionPlayers[(int)eSneakingDirectionType.PLAYER_SPRITE] = new DirectionPlayerSpriteChangePlayer(DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, playerSpriteMenu, directionDisplayEffectProgress, _directionPlaySpeed);

        //UIステータス演出
        _directionPlayers[(int)eSneakingDirectionType.UI_STATUS] = new DirectionUpdateStatusPlayer(playerStatusMenu, playerBadStateButtonMenu, selectUseCardButtonMenu, sneakingActionButtonMenu, playerBuffMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //敵を表示演出
        _directionPlayers[(int)eSneakingDirectionType.DISPLAY_ENEMY] = new DirectionDisplayEnemyPlayer(selectTargetButtonMenu, battleEnemyMenu, sneakingActionButtonMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //敵を点滅させる演出
        _directionPlayers[(int)eSneakingDirectionType.ACTION_BLINK_ENEMY] = new DirectionActionBlinkEnemyPlayer(battleEnemyMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //カードを消費
        _directionPlayers[(int)eSneakingDirectionType.CONSUME_CARD] = new DirectionConsumeCardPlayer(selectUseCardButtonMenu, handCardMenu, playerStatusMenu, DirectionPlayerBase.ePossibleOperateType.NONE, _directionPlaySpeed);

        //カードを引く
        _directionPlayers[(int)eSneakingDirectionType.DRAW_CARD] = new DirectionDrawCardPlayer(selectUseCardButtonMenu, handCardMenu, playerStatusMenu, DirectionPlayerBase.ePossibleOperateType.CHANGE_SELECT, _directionPlaySpeed);

        //移動演出
        _directionPlayers[(int)eSneakingDirectionType.MOVE_ARIA] = new DirectionMoveAriaPlayer(SingletonMonobehaviour<PartController>.instance.blackOutCanvasGroup, sneakingBackgroundMenu, selectMoveButtonMenu, battleEnemyMenu, selectTargetButtonMenu, sneakingActionButtonMenu, miniMapMenu, DirectionPlayerBase.ePossibleOperateType.NONE, _directionPlaySpeed);

        //ターンエンド演出
        _directionPlayers[(int)eSneakingDirectionType.TURN_END] = new DirectionTurnEndPlayer(miniMapMenu, battleEnemyMenu, playerStatusMenu, playerSpriteMenu, DirectionPlayerBase.ePossibleOperateType.NONE, _directionPlaySpeed);

        //確認ウィンドウ演出
        _directionPlayers[(int)eSneakingDirectionType.CHECK_WINDOW] = new DirectionCheckWindowPlayer(DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION, _directionPlaySpeed);

        //その他演出
        _directionPlayers[(int)eSneakingDirectionType.OTHER] = new DirectionOtherPlayer(DirectionPlayerBase.ePossibleOperateType.NONE, _directionPlaySpeed);

        //待機演出
        _directionPlayers[(int)eSneakingDirectionType.WAIT] = new DirectionWaitPlayer(DirectionPlayerBase.ePossibleOperateType.NONE, _directionPlaySpeed);


        // The as cast cannot give null here, because this slot was just filled with a
        // DirectionTalkPlayer. Caching it lets callers use the talk player through this typed
        // field without indexing and casting the array.
        _directionTalkPlayer = _directionPlayers[(int)eSneakingDirectionType.TALK_EVENT] as DirectionTalkPlayer;


        // Clearing the play data means a repeated Initialize starts with no stored entries left
        // over from an earlier run.
        _directionPlayData.Clear();

    }


    /// <summary>
    /// Undoes the extra state that Initialize adds on top of the base setup.
    /// </summary>
    public override void Terminate()
    {
        // The typed talk-player reference is dropped first, so the public field no longer points
        // at a player from the finished session when base teardown runs.
        _directionTalkPlayer = null;

        // The base call comes last, so the inherited teardown runs after this class has released
        // its own reference.
        base.Terminate();
    }



}
