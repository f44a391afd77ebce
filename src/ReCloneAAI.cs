/*
 * Skill choice with no special rules: it defers to the general choice, and IsUsableSkill returns
 * false for every id.
 */
using UnityEngine;

public class ReCloneAAI : IDecideAI
{
    public Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {

        return ((IDecideAI)this).GeneralChoiceSkill(use_skill_indexs, characterStatusData, mineCore);
    }

    public bool IsUsableSkill(int skill_id)
    {
        return false;
    }
}
