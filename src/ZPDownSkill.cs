using Cysharp.Threading.Tasks;

/// <summary>
/// Lowers the player's ZP by _effect_value[0] (skill effect ZP_DOWN). The gauge update is queued
/// after the use message and the effect.
/// </summary>
public class ZPDownSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public ZPDownSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    /// <summary>
    /// スキルのターゲットタイプを返す
    /// </summary>
    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <summary>
    /// ターゲット選択
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[] { 99 };
    }

    /// <summary>
    /// Only the player has ZP, so a player's use targets the player (-1); other users get no
    /// target.
    /// </summary>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (is_player_skill == true)
        {
            targets_id = new int[] { -1 };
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
        // スキル使用メッセージ追加
        if (useUnitCore != null) UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        else UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);

        if (targets_id == null || System.Array.IndexOf(targets_id, -1) < 0)
        {
            return;
        }

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        // skill id -1: a plain decrease, shown as a ZP gauge update rather than a Z attack.
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        int zp_down = skillData._effect_value[0];
        playerCore._zpStatus.DoZPValue(new int[] { -zp_down }, skillData._damagePartsTypes, -1, "");
    }
}
