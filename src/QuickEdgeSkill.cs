/*
 * Attacks one enemy chosen from the menu and passes along how many areas GetRelateNode returns for
 * the player's move amount. SelectTargets returns null if the menu returns -1, and GetTargets
 * gives {-1} only for non-player use.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

public class QuickEdgeSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public QuickEdgeSkill()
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

        var playerCore = StageManager.instance._ariaNodeManager._playerCore;

        // Counts the nodes GetRelateNode returns for the player's move_amount from the player's
        // current area. This is read before any message is queued.
        var moveRelateCount = StageManager.instance._ariaNodeManager.GetRelateNode(playerCore.move_amount, (playerCore)._playerAriaNode).Count;

        if (useUnitCore != null)
        {
            // スキル使用メッセージ追加
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }

        // The count goes in as the last argument, with 0 for the argument before it. There is no
        // _effect_value check here, so the attack always runs.
        UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out diff_ids, 0, moveRelateCount);

        // Only units reported in diff_ids are passed to the death step.
        if (diff_ids.Count > 0)
        {
            UtilitySkill.SkillDeath(diff_ids);
        }
    }

}
