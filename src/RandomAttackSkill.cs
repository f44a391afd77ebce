/*
 * Hits randomly chosen enemies a set number of times. For a player user, GetTargets builds a list
 * of random enemy indices; other users get {-1}. SelectTargets yields and returns {99}. DoSkill
 * attacks only when _effect_value[0] is positive, then resolves deaths.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

public class RandomAttackSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public RandomAttackSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.RANDOM_ENEMY;
    }

    /// <summary>
    /// スキルのターゲットタイプを返す
    /// </summary>
    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <summary>
    /// サーゲッティング
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[] { 99 };
    }


    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id;

        if (is_player_skill == true)
        {
            // プレイヤーならば
            int playerSkillCount = skillData._param[1];

            // For MARIS_BLADE, every bad state's level is added, slot 0 included. A _param[1] of 2
            // with levels 1, 0 and 3 gives 6 hits.
            if (skillData._skillEffectType == SkillManager.eSkillEffectType.MARIS_BLADE)
            {
                var badStates = StageManager.instance._ariaNodeManager._playerCore._grantBadStatus._badStates;
                int badStateLevel = 0;

                for (int i = 0; i < badStates.Length; ++i)
                {
                    badStateLevel += badStates[i]._level;
                }

                playerSkillCount += badStateLevel;
            }

            targets_id = new int[playerSkillCount];

            int MaxEnemiesCount = BattleUnitManager.instance.battleEnemies.Count;

            // With no enemies, the array is replaced by the single value 99.
            if (MaxEnemiesCount == 0)
            {
                targets_id = new int[1];
                targets_id[0] = 99;
            }
            else
            {
                for (int i = 0; i < playerSkillCount; ++i)
                {
                    // The upper bound of Range is excluded, so each index is a valid enemy slot.
                    // The same enemy index can appear more than once.
                    targets_id[i] = UnityEngine.Random.Range(0, MaxEnemiesCount);
                }
            }


        }
        else
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    /// <summary>
    /// スキル実行
    /// </summary>
    /// <param name="targets_id">ターゲットIDリスト</param>
    /// <param name="useUnitCore">スキル使用者</param>
    /// <param name="skillData">スキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        var diff_ids = new HashSet<int>();

        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // A zero or negative _effect_value[0] skips the attack, leaving diff_ids empty.
        if(skillData._effect_value[0] > 0)
        {
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out diff_ids);
        }

        if (diff_ids.Count > 0)
        {
            UtilitySkill.SkillDeath(diff_ids);
        }
    }

}
