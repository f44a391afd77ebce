using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy: its table row (CharacterStatus_MasterData), HP, the skill it will use next and the
/// AI that picks it.
/// </summary>
public class EnemyCore : UnitCoreBase
{
    /// <summary>
    /// Weak enemies are made per encounter; strong enemies and bosses live in an area
    /// (AriaNode.strongEnemies) and move between areas.
    /// </summary>
    public enum eEnemyType
    {
        STRONG,
        BOSS,
        WEAK,
    }

    public int _enemy_id { get; private set; }
    public eEnemyType _enemyType { get; private set; }
    public string _character_name { get; private set; }
    public int _speed { get; private set; }
    public int _exp { get; private set; }
    public int _move_probability { get; private set; }
    public int _chase_range { get; private set; }
    public int[] _skill_ids { get; private set; }

    /// <summary>True while the enemy follows the player between areas.</summary>
    public bool is_chase { get; private set; }

    /// <summary>The skill chosen for the next action (shown in the action bubble); null when none is chosen.</summary>
    public Skill_MasterData.SkillData _nextUseSkillCash { get; private set; }

    private CharacterStatus_MasterData.CharacterStatusData _characterStatusData;
    private IDecideAI _decideAI;

    /// <summary>
    /// Builds the enemy from its table row. An hp of 0 means a fresh enemy at full HP; any other
    /// value is the current HP of a saved enemy. Max HP is the table's HP scaled by the
    /// difficulty's _enemy_hp percent, as EnemyHPBalanceManager computes it.
    /// </summary>
    public EnemyCore(int enemy_id, int hp, eEnemyType enemyType)
    {
        _enemy_id = enemy_id;
        _enemyType = enemyType;

        _characterStatusData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<CharacterStatus_MasterData>().GetData(enemy_id);
        if (_characterStatusData == null)
        {
            Debug.LogError($"[EnemyCore] キャラステータスがありません id:{enemy_id}");
            _characterStatusData = new CharacterStatus_MasterData.CharacterStatusData { _id = enemy_id, _skill_ids = new int[0], _skill_use_ratios = new int[0] };
        }

        _character_name = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.CHARACTER_NAME_TEXT, enemy_id);
        _speed = _characterStatusData._speed;
        _exp = _characterStatusData._exp;
        _move_probability = _characterStatusData._move_probability;
        _chase_range = _characterStatusData._chase_range;
        _skill_ids = _characterStatusData._skill_ids ?? new int[0];

        int enemy_hp_percent = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._enemy_hp;
        int max_hp = (int)((float)_characterStatusData._hp * enemy_hp_percent / 100f);
        int current_hp = hp == 0 ? max_hp : hp;
        _status = new UnitStatus(current_hp, max_hp);
        _damage = new EnemyDamage(this);
        _grantBuff = CreateEmptyGrantBuff();

        EnemyAIManager enemyAIManager = SingletonMonobehaviour<EnemyAIManager>.instance;
        _decideAI = enemyAIManager != null ? enemyAIManager.GetDecideAI(enemy_id) : new GeneralAI();
    }

    /// <summary>
    /// Acts once: blinks, then uses the chosen skill (chosen now if none was) on the targets the
    /// skill gives for an enemy user. The choice is spent; the turn end chooses the next one.
    /// </summary>
    public void DoAction()
    {
        if (_damage.IsDeath())
        {
            return;
        }

        Skill_MasterData.SkillData skillData = _nextUseSkillCash ?? DecideSkill(-1);
        _nextUseSkillCash = null;
        if (skillData == null)
        {
            return;
        }

        int battle_index = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(this);
        if (battle_index >= 0)
        {
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(
                new DirectionActionBlinkEnemyData((int)SneakingDirectionPlayController.eSneakingDirectionType.ACTION_BLINK_ENEMY, battle_index));
        }

        ISkill skill = SingletonMonobehaviour<SkillManager>.instance.GetSkill(skillData._skillEffectType);
        int[] targets_id = skill.GetTargets(false, skillData, this);
        skill.DoSkill(targets_id, this, skillData);
    }

    /// <summary>Lets the AI choose the next skill.</summary>
    public Skill_MasterData.SkillData DecideSkill()
    {
        return DecideSkill(-1);
    }

    /// <summary>
    /// Sets the next skill: the given skill id (a restored choice), or with -1 the AI's choice.
    /// </summary>
    public Skill_MasterData.SkillData DecideSkill(int skill_id)
    {
        Skill_MasterData skillMasterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>();
        if (skill_id != -1)
        {
            Skill_MasterData.SkillData fixedSkill = skillMasterData.GetData(skill_id);
            if (fixedSkill != null)
            {
                _nextUseSkillCash = fixedSkill;
                return _nextUseSkillCash;
            }
        }

        int[] use_skill_indexs = GetUseSkillIndexs();
        _nextUseSkillCash = use_skill_indexs.Length == 0 ? null : _decideAI.GetUseSkill(use_skill_indexs, _characterStatusData, this);
        return _nextUseSkillCash;
    }

    public void SetChaseFlag(bool is_chase)
    {
        this.is_chase = is_chase;
    }

    /// <summary>
    /// Indexes into _skill_ids of the skills the enemy may use now. A skill found in the skill
    /// table is usable unless it has a use ratio above 0 and only adds a bad state that is already
    /// at its max level (IsUsableSkill of the AI can allow it anyway). Ratio-0 skills (finishing
    /// skills) always stay, since the AIs look them up among the candidates. If the rule leaves no
    /// skill with a ratio above 0, every skill in the table is a candidate.
    /// </summary>
    private int[] GetUseSkillIndexs()
    {
        Skill_MasterData skillMasterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>();
        int[] use_ratios = _characterStatusData._skill_use_ratios ?? new int[0];
        GrantBadStatus playerBadStatus = null;
        var ariaNodeManager = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager;
        if (ariaNodeManager != null && ariaNodeManager._playerCore != null)
        {
            playerBadStatus = ariaNodeManager._playerCore._grantBadStatus;
        }

        List<int> found_indexs = new List<int>();
        List<int> usable_indexs = new List<int>();
        int usable_weighted_count = 0;
        for (int i = 0; i < _skill_ids.Length; i++)
        {
            Skill_MasterData.SkillData skillData = skillMasterData.GetData(_skill_ids[i]);
            if (skillData == null)
            {
                continue;
            }
            found_indexs.Add(i);

            int use_ratio = i < use_ratios.Length ? use_ratios[i] : 0;
            bool is_bad_state_skill = skillData._bad_state_damage > 0
                && skillData._badStateType != GrantBadStatus.eBadStateType.NONE
                && skillData._badStateType != GrantBadStatus.eBadStateType.MAX;
            if (use_ratio > 0 && is_bad_state_skill && playerBadStatus != null
                && playerBadStatus.IsBadStatusLevelMax(skillData._badStateType)
                && !_decideAI.IsUsableSkill(skillData._id))
            {
                continue;
            }
            usable_indexs.Add(i);
            if (use_ratio > 0)
            {
                usable_weighted_count++;
            }
        }

        return usable_weighted_count != 0 ? usable_indexs.ToArray() : found_indexs.ToArray();
    }
}
