using System.Collections.Generic;

/// <summary>
/// Gives every enemy of the current stage its AI. Character ids come in blocks of five per stage
/// ((id - 1) / 5 == stage): +1 and +2 are the weak enemies (BattleEncountProgress), +3 and +4 the
/// strong ones (EnemyAriaMoveProgress, StageProgress_3/4 spawns) and +5 the boss (id 15 on stage
/// 2). Ids without a special AI use GeneralAI.
/// </summary>
public class EnemyAIManager : SingletonMonobehaviour<EnemyAIManager>
{
    /// <summary>
    /// The special AIs by character id:
    /// stage 2 (fairy land: its restraint types are IRON_BAR and WARP) - the two spirits as its
    /// strong enemies 13 and 14; stage 4 (TENTACLE restraint) - the tentacle rims as strong
    /// enemies 23 and 24 and the nest as boss 25; stage 5 (the clone facility) - the re-clones as
    /// weak enemies 26 and 27 and clones A and B as 28 and 29, the two ids the clone areas spawn;
    /// stage 6 (LABER restraint, which CrshaAI checks) - Crsha as strong enemy 33 and Yulia, whose
    /// barrier StageProgress_7 keeps, as boss 35.
    /// </summary>
    private static readonly Dictionary<int, System.Func<IDecideAI>> _specialAIs = new Dictionary<int, System.Func<IDecideAI>>
    {
        { 13, () => new LightSpiritAI() },
        { 14, () => new DarkSpiritAI() },
        { 23, () => new TentacleRimAI() },
        { 24, () => new TentacleRimAI() },
        { 25, () => new TentacleNestAI() },
        { 26, () => new ReCloneAAI() },
        { 27, () => new ReCloneBAI() },
        { 28, () => new CloneAAI() },
        { 29, () => new CloneBAI() },
        { 33, () => new CrshaAI() },
        { 35, () => new YuliaAI() },
    };

    private Dictionary<int, IDecideAI> _decideAIs = new Dictionary<int, IDecideAI>();

    /// <summary>
    /// Sets the AIs of the stage's five character ids. The tutorial (99) uses stage 0's
    /// characters.
    /// </summary>
    public void SetDecideAI(int stage_id)
    {
        int character_stage = stage_id == 99 ? 0 : stage_id;
        _decideAIs = new Dictionary<int, IDecideAI>();
        for (int id = character_stage * 5 + 1; id <= character_stage * 5 + 5; id++)
        {
            _decideAIs[id] = CreateDecideAI(id);
        }
    }

    /// <summary>The AI of an enemy id; an id outside the stage gets its own AI made on demand.</summary>
    public IDecideAI GetDecideAI(int enemy_id)
    {
        if (!_decideAIs.TryGetValue(enemy_id, out IDecideAI decideAI))
        {
            decideAI = CreateDecideAI(enemy_id);
            _decideAIs[enemy_id] = decideAI;
        }
        return decideAI;
    }

    private static IDecideAI CreateDecideAI(int enemy_id)
    {
        return _specialAIs.TryGetValue(enemy_id, out System.Func<IDecideAI> create) ? create() : new GeneralAI();
    }
}
