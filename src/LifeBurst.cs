/*
 * Trades half the player's current HP for an attack on one chosen enemy. SelectTargets returns
 * null when the menu is cancelled with -1, and GetTargets gives {-1} only for non-player use.
 * DoSkill harms the user, attacks if _effect_value[0] is positive, and resolves deaths.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

public class LifeBurst : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public LifeBurst()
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
        if (select_index == -1)
        {
            return null;
        }

        return new int[] { select_index };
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

        if (useUnitCore != null)
        {
            // スキル使用メッセージ追加
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }

        // Uses the player's HP, read before the self-harm call, with integer division. HP 25 gives
        // 12 self-damage and passes 6 to the attack; HP 1 gives 0 and 0.
        int damage_staticValue = StageManager.instance._ariaNodeManager._playerCore._damage.GetCurrentHP() / 2;

        UtilitySkill.SkillSelfHurm(useUnitCore, damage_staticValue);

        if (skillData._effect_value[0] > 0)
        {
            // The halved value is passed as the extra argument after diff_ids.
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out diff_ids, damage_staticValue / 2);
        }

        // If the attack was skipped, diff_ids stays the empty set and no death step runs.
        if (diff_ids.Count > 0)
        {
            UtilitySkill.SkillDeath(diff_ids);
        }
    }

}
