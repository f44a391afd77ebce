/// <summary>
/// The AI of every enemy without a special one: the shared weighted choice.
/// </summary>
public class GeneralAI : IDecideAI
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
