/*
 * Stores a skill as a buff and fires it once at a set of enemies. The skill id lives in
 * _buff_value and is resolved through skill master data whenever the buff is granted or stacked.
 * The turn count never goes down. DoAssassin filters the targets and queues the skill message,
 * then either cancels under Defense or attacks and resolves deaths; both paths consume the buff
 * through ClearBuff.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssassinBuff : BuffBase
{
    /// <summary>
    /// Skill resolved from the id in _buff_value. While it is null, DoAssassin returns at once.
    /// </summary>
    Skill_MasterData.SkillData _assassinSkill = null;
    public AssassinBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn)
    {
        // The skill is loaded only when both the id and the turn count are nonzero, so a
        // default-constructed slot stays empty.
        if (buff_value != 0 && buff_turn != 0)
        {
            var assassinSkill = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData((int)buff_value);
            _assassinSkill = assassinSkill;
        }
    }

    public override void GrantBuff(float skill_id, int buff_turn)
    {
        var assassinSkill = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData((int)skill_id);
        _assassinSkill = assassinSkill;
        _buff_value = skill_id;
        _buff_turn = buff_turn;
    }

    public override void DuplicateBuff(float skill_id, int buff_turn)
    {
        var assassinSkill = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData((int)skill_id);
        if (_assassinSkill != null)
        {
            // Stacking compares _effect_value[0] of the held and incoming skills and keeps the
            // larger; on a tie the held skill stays. The turn count is left unchanged either way.
            if (_assassinSkill._effect_value[0] < assassinSkill._effect_value[0])
            {
                _assassinSkill = assassinSkill;
                _buff_value = skill_id;
            }
        }
        else
        {
            _assassinSkill = assassinSkill;
            _buff_value = skill_id;
        }
    }

    /// <summary>
    /// Left empty so the buff never runs out by turns; it ends only through ClearBuff.
    /// </summary>
    public override void TurnCountBuff()
    {

    }

    /// <summary>
    /// Overridden to also drop the skill reference before queuing the same removal message as the
    /// base, which maps this slot's index (7 for ASSASSIN) to 0.
    /// </summary>
    public override void ClearBuff()
    {
        _assassinSkill = null;
        _buff_value = 0;
        _buff_turn = 0;
        //バフの削除命令
        Dictionary<int, int> message_value = new Dictionary<int, int>
        {
            { (int)_buffType, 0}
        };
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, message_value));
    }

    public void DoAssassin(EnemyCore[] targetsCore)
    {
        if (_assassinSkill == null)
        {
            return;
        }
        int nowStageID = StageManager.instance.stage_id;
        if (targetsCore == null)
        {
            return;
        }
        // On stage 6, strong enemies are dropped from the targets when the battle list holds none.
        // If that empties the array, the length check below returns and the buff is kept.
        if (nowStageID == 6)
        {
            var strongEnemy = targetsCore.Any(x => x._enemyType == EnemyCore.eEnemyType.STRONG);
            var strongEnemyInBattle = BattleUnitManager.instance.battleEnemies.Any(x => x._enemyType == EnemyCore.eEnemyType.STRONG);
            if (strongEnemy && !strongEnemyInBattle)
            {
                targetsCore = targetsCore.Where(x => x._enemyType != EnemyCore.eEnemyType.STRONG).ToArray();
            }
        }
        if (targetsCore.Length == 0)
        {
            return;
        }
        var playerCore = StageManager.instance._ariaNodeManager._playerCore;
        // The skill message is queued before the Defense check, so it plays even when the attack
        // is then cancelled.
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(_assassinSkill, playerCore);
        if (playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Defense]._level > 0)//防御状態が付与されていれば攻撃しない
        {
            ClearBuff();
            var text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200008);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionMessageData(1, new string[] { text }, false));
            return;
        }


        //ターゲット数により、実際のターゲットを作成
        //ターゲットのIndexの配列
        int[] targetIndex = null;
        int targetCount = 0;
        if (_assassinSkill._param[1] == 0)//対象全員の場合
        {
            targetIndex = new int[targetsCore.Length];
            targetCount = targetsCore.Length;
            for (int target_Index = 0; target_Index < targetCount; target_Index++)
            {
                targetIndex[target_Index] = BattleUnitManager.instance.battleEnemies.IndexOf(targetsCore[target_Index]);
            }
        }
        else
        {
            // With a fixed count, each pick draws uniformly with replacement, so one enemy can be
            // hit more than once; param[1] = 3 over 2 targets yields three indices drawn from
            // those 2.
            targetCount = _assassinSkill._param[1];
            targetIndex = new int[targetCount];

            int random_length = targetsCore.Length;
            for (int target_Index = 0; target_Index < targetCount; target_Index++)
            {
                var target = targetsCore[UnityEngine.Random.Range(0, random_length)];
                targetIndex[target_Index] = BattleUnitManager.instance.battleEnemies.IndexOf(target);
            }
        }


        //死亡したターゲットの集合
        HashSet<int> deadTargets;
        //スキルの攻撃とそのダメージ
        UtilitySkill.SkillAttackAndDamage(playerCore, targetIndex, _assassinSkill, out deadTargets);
        if (deadTargets.Count > 0)//1体以上死亡したなら
        {
            UtilitySkill.SkillDeath(deadTargets);
        }
        // Consumed after a single use.
        ClearBuff();
    }

}
