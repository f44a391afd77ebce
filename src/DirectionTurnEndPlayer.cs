/*
 * Runs the end-of-turn updates. The minimap is always refreshed. When the turn data marks the
 * update complete, each battle enemy also picks its next skill and shows it as an action bubble, a
 * ZP value of -2 is applied to the NIPPLE part, the per-turn bad-state recovery runs, and the
 * character image is redrawn. All of this happens synchronously inside Play, and IsPlay always
 * returns false. The recovery step does not show text itself; it queues a message direction
 * through SneakingDirectionPlayController.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class DirectionTurnEndPlayer : DirectionPlayerBase
{
    private const float _normal_back_out_time = 0.3f;
    private const float _quick_back_out_time = 0.15f;
    private MiniMap_Menu _miniMapMenu;
    private BattleEnemy_Menu _battleEnemyMenu;
    private PlayerStatus_Menu _playerStatusMenu;
    private PlayerSprite_Menu _playerSpriteMenu;


    public DirectionTurnEndPlayer(MiniMap_Menu miniMapMenu, BattleEnemy_Menu battleEnemyMenu,
        PlayerStatus_Menu playerStatusMenu, PlayerSprite_Menu playerSpriteMenu,
        ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _miniMapMenu = miniMapMenu;
        _battleEnemyMenu = battleEnemyMenu;
        _playerStatusMenu = playerStatusMenu;
        _playerSpriteMenu = playerSpriteMenu;
    }

    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        bool is_speed_up = SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up;

        // The cast throws InvalidCastException for any other data type.
        var data = (DirectionTurnEndData)directionPlayData;
        // Runs before the completion check, so the minimap is refreshed even for incomplete data.
        _miniMapMenu.UpdateMiniMap();

        if (!data._is_update_complete) return;
        var enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
        // Bubble slot i matches the enemy's position in battleEnemies, so the menu's slots follow
        // the order of that list.
        for (int i = 0; i < enemies.Count; i++)
        {
            Skill_MasterData.SkillData skill = enemies[i].DecideSkill();
            _battleEnemyMenu.SetActionBubble(i, skill);
        }

        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        playerCore._zpStatus.DoZPValue(new int[] { -2 }, ZStatus.eDamagePartType.NIPPLE, -1, "");
        DoBadStateDecrease(playerCore);
        // Built after the ZP change and the bad-state recovery so that the redraw reflects both.
        PlayerStateData playerStateData = new PlayerStateData(playerCore, -1, false);
        _playerSpriteMenu.SetCharacterImage(playerStateData, true);
    }

    /// <summary> 毎ターン、状態異常を軽減させる </summary>
    private void DoBadStateDecrease(PlayerCore playerCore)
    {
        /// <summary> 文章表示を行うクロージャ </summary>
        void DisplayMessage()
        {
            // Takes a fresh state so the message text reflects the levels after any reduction. The
            // message is queued as one DirectionMessageData and played later by the controller,
            // not here.
            PlayerStateData playerStateData = new PlayerStateData(playerCore, -1, false);
            string[] systemMessages = SingletonMonobehaviour<TextAssetManager>.instance.GetPlayerSystemMessage(playerStateData, false, false, TextAssetManager.eSystemMessageType.BAD_STATE_TURN_HEAL);
            List<DirectionPlayDataBase> talkList = new List<DirectionPlayDataBase>();
            talkList.Add(new DirectionMessageData(1, systemMessages, false));
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(talkList);
        }

        // No recovery and no message while the player is dead or while the buff at index 15 is
        // active.
        bool is_death = playerCore._damage.IsDeath();
        bool is_result = playerCore._grantBuff._currentBuffs[15].IsBuff();
        if (is_death || is_result) return;
        var badStates = playerCore._grantBadStatus._badStates;
        bool is_message = false;
        // If badStates[1] is below level 2, each of the four damage states with a level above 0
        // loses 20 experience. At level 2 or more nothing is reduced, but the message is still
        // queued when any of the four is above 0.
        if (badStates[1]._level < 2)
        {
            if (badStates[(int)GrantBadStatus.eBadStateType.N_DAMAGE]._level > 0)
            {
                // Each state is checked on its own, so any mix of the four can be reduced in one
                // turn, while the message is queued at most once.
                playerCore._grantBadStatus.MinusBadStateExperience(GrantBadStatus.eBadStateType.N_DAMAGE, 20, true);
                is_message = true;
            }
            if (badStates[(int)GrantBadStatus.eBadStateType.C_DAMAGE]._level > 0)
            {
                playerCore._grantBadStatus.MinusBadStateExperience(GrantBadStatus.eBadStateType.C_DAMAGE, 20, true);
                is_message = true;
            }
            if (badStates[(int)GrantBadStatus.eBadStateType.V_DAMAGE]._level > 0)
            {
                playerCore._grantBadStatus.MinusBadStateExperience(GrantBadStatus.eBadStateType.V_DAMAGE, 20, true);
                is_message = true;
            }
            if (badStates[(int)GrantBadStatus.eBadStateType.A_DAMAGE]._level > 0)
            {
                playerCore._grantBadStatus.MinusBadStateExperience(GrantBadStatus.eBadStateType.A_DAMAGE, 20, true);
                is_message = true;
            }
            if (is_message)
            {
                DisplayMessage();
            }
        }
        else
        {
            BadStatusBase statusN = badStates[(int)GrantBadStatus.eBadStateType.N_DAMAGE];
            BadStatusBase statusC = badStates[(int)GrantBadStatus.eBadStateType.C_DAMAGE];
            BadStatusBase statusV = badStates[(int)GrantBadStatus.eBadStateType.V_DAMAGE];
            BadStatusBase statusA = badStates[(int)GrantBadStatus.eBadStateType.A_DAMAGE];
            if (statusN._level > 0)
            {
                is_message = true;
            }
            if (statusC._level > 0)
            {
                is_message = true;
            }
            if (statusV._level > 0)
            {
                is_message = true;
            }
            if (statusA._level > 0)
            {
                is_message = true;
            }

            if (is_message)
            {
                DisplayMessage();
            }

        }
    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// Always false, because all the turn-end work is done by the time Play returns.
    /// </summary>
    public override bool IsPlay()
    {

        return false;
    }
}
