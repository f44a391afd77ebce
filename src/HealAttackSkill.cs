/*
 * Attacks one target and heals another using a two-slot target array: slot ATTACK is hit and slot
 * HEAL is healed. A player picks the attack target from the menu, and the heal slot holds 99. An
 * enemy user targets -1 and heals its own index in the battle enemy list. DoSkill queues the use
 * or trap message, attacks, resolves deaths, then heals.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

/// <summary>
/// 攻撃後回復スキル
/// </summary>
public class HealAttackSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    private const int ATTACK = 0;
    private const int ATTACK_VALUE_INDEX = 0;
    private const int HEAL = 1;

    /// <summary>
    /// インスタンス
    /// </summary>
    public HealAttackSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.SELECT_ONE_ENEMY;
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
        SelectTarget_ButtonMenu selectTargetMenu = MenuManager.instance.GetMenu<SelectTarget_ButtonMenu>();
        await selectTargetMenu.Open(true);
        int select_index = await selectTargetMenu.WaitUntilClose();
        // Cancelling the menu yields -1, and the method returns null instead of targets.
        if (select_index == -1)
        {
            return null;
        }

        return new int[] { select_index, 99 };
    }


    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;

        if (is_player_skill == false)
        {
            int owner_id = BattleUnitManager.instance.battleEnemies.IndexOf(useUnitCore as EnemyCore);
            targets_id = new int[] { -1, owner_id };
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
        if (useUnitCore != null)
        {
            // スキル使用メッセージ追加
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }
        else
        {
            UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);
        }

        // 攻撃
        if (skillData._effect_value[ATTACK_VALUE_INDEX] > 0)
        {
            UtilitySkill.SkillAttackAndDamage(useUnitCore, new[] { targets_id[ATTACK] }, skillData, out diff_ids);
        }

        if (diff_ids.Count > 0)
        {
            UtilitySkill.SkillDeath(diff_ids);
        }

        // 回復
        UtilitySkill.SkillHeal(new[] { skillData._param[1] }, -1, -1, new[] { targets_id[HEAL] });
    }

}
