/*
 * Resolves a player's attempt to move to another area. When enemies are present, the move succeeds
 * only by a roll against a stored escape chance. CalculateEscapeProbability must run before
 * DoMove, because it sets _escape_propability, which IsSuccessMove reads; the field is zero by
 * default. On success with enemies, DoMove grants a share of their experience, queues a hide cost,
 * clears the battle, sets the player's node and queues the move animation. On failure it queues
 * only a miss message.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MoveProgress
{
    // =============================================
    private int _escape_propability;
    // =============================================

    // =============================================
    // 移動先決定後の移動処理を実行
    // =============================================
    public void DoMove(AriaNode moveAriaNode)
    {
        if(IsSuccessMove())
        {
            // The move counts as an escape from an encounter only when enemies are in battle. With
            // none, the reward and the hide cost are skipped.
            bool is_encount = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count() != 0;
            if(is_encount)
            {
                List<EnemyCore> enemyCores = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
                int total_exp = 0;
                for(int index = 0; index < enemyCores.Count(); ++index)
                {
                    total_exp += enemyCores[index]._exp;
                }

                // Example: enemies worth 40 and 60 exp with a ratio of 50 give 100 * 50 / 100 = 50
                // exp. The cast drops any fraction.
                total_exp = (int)(total_exp * SneakingSetting._escape_exp_raito / 100.0f);
                SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData.CalculateExp(total_exp);

                string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 107, total_exp);
                DirectionMessageData directionMessageData = new DirectionMessageData(1, new string[]{message}, false);
                SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionMessageData);

                // Computed now, while battleEnemies still holds the enemies, because
                // ClearBattleEnemy runs below before the queued lambda executes.
                int consume_hide = EscapeUseHideParam();
                // The hide reduction is deferred into the direction queue and applied when that
                // entry plays, after the experience message.
                DirectionOtherData directionPlayData = new DirectionOtherData(() =>
                {
                    PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
                    playerCore._hideParam.SetHideParam(playerCore._hideParam.hide_param - consume_hide);
                    playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
                    playerCore._hideParam.SetReactiveEstimateHideParam(0, true);
                }, 17);
                SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
            }

            // 移動が成功していたら座標を置き換え、BG演出を用意
            SingletonMonobehaviour<BattleUnitManager>.instance.ClearBattleEnemy();
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore.SetPlayerAriaNode(moveAriaNode);
            DirectionMoveAriaData directionPlayDataMove = new DirectionMoveAriaData(14, moveAriaNode._background_id, is_encount);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataMove);
            // Marks that the player moved this turn. TurnProgress.Execute then runs the area's
            // DoAria and clears the flag at turn end.
            TurnProgress.SetPlayerMoveFlag();
        }
        else
        {
            // 移動が失敗したら失敗したことがわかる演出を用意
            PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            PlayerStateData playerData = new PlayerStateData(playerCore);
            string[] message = SingletonMonobehaviour<TextAssetManager>.instance.GetPlayerSystemMessage(playerData, false, playerCore._damage.IsDeath(), TextAssetManager.eSystemMessageType.MISS_ESCAPE);
            DirectionMessageData directionMessageData = new DirectionMessageData(1, message, true);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionMessageData);
        }
    }
    // =============================================

    // =============================================
    // 逃走が成功するかを判定
    // =============================================
    private bool IsSuccessMove()
    {
        return Utility.Probability(_escape_propability);
    }
    // =============================================

    // =============================================
    // 逃走確率を計算する処理
    // =============================================
    public int  CalculateEscapeProbability()
    {
        PlayerCore _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        // Enemies are counted by type so each type can carry its own weight in the penalty.
        int weak_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.WEAK).Count();
        int strong_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();
        int boss_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).Count();

        // 敵が存在しなかったら確率を最大化し、ここで計算処理を終える
        if(weak_num == 0 && strong_num == 0 && boss_num == 0)
        {
            // With no enemies the move always succeeds.
            _escape_propability = 100;
            return _escape_propability;
        }
        int debuff = _playerCore._unableActFlagStatus._escape_probability_debuff;
        float current_hide_gauge = _playerCore._hideParam.hide_param;
        // Bosses weigh 4 on the stage with id 4 and 3 on every other stage.
        int enemyType = (SingletonMonobehaviour<StageManager>.instance.stage_id == 4) ? 4 : 3;
        // Example: 2 weak, 1 strong and 1 boss on another stage give 2 + 2 + 3 = 7.
        int enemyCount = weak_num + strong_num * 2 + boss_num * enemyType;
        
        // The chance is the base, minus the sigma penalty for enemy weight, minus the debuff, plus
        // the current hide gauge, so a higher hide value makes escape easier.
        float probability = SneakingSetting._escape_base_probability - Utility.CalculateSigma(0.0f, SneakingSetting._escape_fail_probability_enemy, enemyCount) - debuff + current_hide_gauge;
        // The buff is applied to the value after truncation to int and before clamping.
        probability = _playerCore._grantBuff.ApplyBuffToValue((int)probability, GrantBuff.eBuffType.ESCAPE_PLUS);
        // Clamped to 0..100 so the stored value stays a valid percentage.
        if(probability < 0.0f)
        {
            probability = 0.0f;
        }

        if (probability > 100.0f)
        {
            probability = 100.0f;
        }

        _escape_propability = (int)probability; 
        return _escape_propability;
    }
    // =============================================

    // =============================================
    // とんずらを使用する潜伏度を計算
    // =============================================
    public int EscapeUseHideParam()
    {
        int weak_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.WEAK).Count();
        int strong_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();
        int boss_num = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).Count();
        // Example: 1 weak, 1 strong and 1 boss give 1 + 1.5 + 2 = 4.5. The cast to 4 happens
        // before the multiply, so the result is 12.
        return (int)(weak_num + strong_num * 1.5f + boss_num * 2.0f) * 3;
    }
    // =============================================
}
