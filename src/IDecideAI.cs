using UnityEngine;

/// <summary>
/// An enemy's way of choosing its next skill. EnemyAIManager gives each enemy id one.
/// </summary>
public interface IDecideAI
{
    /// <summary>
    /// Chooses the skill to use. use_skill_indexs are the usable slots of the enemy's _skill_ids
    /// (EnemyCore decides which).
    /// </summary>
    Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore);

    /// <summary>
    /// True lets the enemy keep a skill that would otherwise be left out because the bad state it
    /// adds is already at its max level.
    /// </summary>
    bool IsUsableSkill(int skill_id);

    /// <summary>
    /// The shared weighted choice: each candidate slot is picked with its _skill_use_ratios weight
    /// (a slot without a ratio weighs 0). Ratio-0 slots, such as finishing skills, are never
    /// picked here. If no candidate has weight, the first candidate is used; no candidate gives
    /// null.
    /// </summary>
    public Skill_MasterData.SkillData GeneralChoiceSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {
        if (use_skill_indexs == null || use_skill_indexs.Length == 0)
        {
            return null;
        }

        int[] use_ratios = characterStatusData._skill_use_ratios ?? new int[0];
        int GetRatio(int skill_index)
        {
            if (skill_index < 0 || skill_index >= use_ratios.Length) return 0;
            return use_ratios[skill_index] > 0 ? use_ratios[skill_index] : 0;
        }

        int total_ratio = 0;
        for (int i = 0; i < use_skill_indexs.Length; i++)
        {
            total_ratio += GetRatio(use_skill_indexs[i]);
        }

        int choice = use_skill_indexs[0];
        if (total_ratio > 0)
        {
            // Example: ratios 60 and 40 give slot one for 0..59 and slot two for 60..99.
            int random = Random.Range(0, total_ratio);
            for (int i = 0; i < use_skill_indexs.Length; i++)
            {
                int ratio = GetRatio(use_skill_indexs[i]);
                if (random < ratio)
                {
                    choice = use_skill_indexs[i];
                    break;
                }
                random -= ratio;
            }
        }

        int skill_id = characterStatusData._skill_ids[choice];
        return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
    }
}
