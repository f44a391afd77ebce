using Cysharp.Threading.Tasks;

/// <summary>
/// A skill handler. SkillManager keeps one per eSkillEffectType; cards, enemies, traps and events
/// run skills through it.
/// </summary>
public interface ISkill
{
    /// <summary>
    /// How a skill finds its targets. SELECT_ONE_ENEMY and MINE_ONE_BAD_STATE go through a menu
    /// (SelectTargets); the others are resolved by GetTargets.
    /// </summary>
    public enum eSkillTargetType
    {
        ALL_ENEMY,
        MINE,
        SELECT_ONE_ENEMY,
        RANDOM_ENEMY,
        MINE_ONE_BAD_STATE,
    }

    /// <summary>
    /// Runs the skill. Target ids are indexes into BattleUnitManager.battleEnemies, with -1 for
    /// the player. useUnitCore is null when a trap is the source.
    /// </summary>
    void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData);

    eSkillTargetType GetSkillTargetType();

    /// <summary>
    /// Lets the player choose targets; null means the choice was cancelled.
    /// </summary>
    UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData);

    /// <summary>
    /// Targets found without a menu. Traps call this with two arguments, so the user defaults to
    /// null.
    /// </summary>
    int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore = null);
}
