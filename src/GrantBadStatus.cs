using System;
using System.Collections.Generic;

/// <summary>
/// The player's bad states: one BadStatusBase per eBadStateType slot (slot 0, NONE, is never
/// granted), the restraint device in use, and the effects the bad states have when the player
/// acts. Level changes made here queue their own status-icon and sprite updates.
/// </summary>
public class GrantBadStatus
{
    /// <summary>
    /// Slot order of _badStates and of the saved level/experience arrays; master data and the
    /// skill ids 11000 + stage * 100 + state store these values as numbers.
    /// NONE is 0 (a talk-event param of 0 means "none given"; the save restore and CursedEnhance
    /// skip slot 0). Slots 1 and 2 are the upper and lower restraints (the talk event's combined id
    /// 100 raises slots 1 and 2 with a restraint device). 4 to 12 follow the debug sprite panel's
    /// numbering (4 undressing .. 11 gag .. 12 tattoo), and the gag struggle updates key 11.
    /// LIGHT_CLOTHES comes before UNDRESSING, which ends the range the random restraint event picks from.
    /// </summary>
    public enum eBadStateType
    {
        NONE,
        RESTRAINT_UPPER_BODY,
        RESTRAINT_LOWER_BODY,
        LIGHT_CLOTHES,
        UNDRESSING,
        N_DAMAGE,
        C_DAMAGE,
        V_DAMAGE,
        A_DAMAGE,
        N_SWELL,
        C_SWELL,
        SILENT,
        PUBLIC_TATTO,
        RESTRAINT_FULL_BODY,
        ESTRUS,
        MAX,
    }

    /// <summary>
    /// Restraint devices, two per stage in stage order (stage s owns s * 2 and s * 2 + 1, as the
    /// skill and trap code compute them); NONE is last, 14, which the debug sprite panel passes
    /// when no restraint level is set.
    /// </summary>
    public enum eRestraintType
    {
        ROPE_0,
        SLIME,
        SHACKLES,
        ROPE_1,
        IRON_BAR,
        WARP,
        ALLOY,
        FRAME,
        TENTACLE,
        RESIN,
        ROPE_2,
        SHACKLES_1,
        LABER,
        BINDER,
        NONE,
    }

    /// <summary> Bad states that hurt ZP each time the player acts (Z_DAMAGE). </summary>
    private static readonly eBadStateType[] _zDamageBadStates =
    {
        eBadStateType.N_DAMAGE, eBadStateType.C_DAMAGE, eBadStateType.V_DAMAGE, eBadStateType.A_DAMAGE,
    };

    /// <summary> Skill rows of the bad states are 11000 + stage * 100 + state. </summary>
    private const int _bad_state_skill_base_id = 11000;

    public BadStatusBase[] _badStates { get; private set; }

    public eRestraintType _restraintType { get; set; } = eRestraintType.NONE;

    /// <summary> A fresh set: every bad state at level 0, no restraint. </summary>
    public GrantBadStatus()
    {
        _badStates = new BadStatusBase[(int)eBadStateType.MAX];
        for (int i = 0; i < _badStates.Length; i++)
        {
            eBadStateType type = (eBadStateType)i;
            _badStates[i] = new BadStatusBase(type, GetMaxLevel(type));
        }
    }

    /// <summary>
    /// Restores the saved levels and experiences (indexed like _badStates) and the restraint
    /// device. Null arrays, as a cleared run has, give a fresh set.
    /// </summary>
    public GrantBadStatus(int[] levels, int[] experiences, eRestraintType restraintType) : this()
    {
        if (levels == null)
        {
            return;
        }
        for (int i = 0; i < _badStates.Length && i < levels.Length; i++)
        {
            eBadStateType type = (eBadStateType)i;
            int experience = experiences != null && i < experiences.Length ? experiences[i] : 0;
            _badStates[i] = new BadStatusBase(type, GetMaxLevel(type), type == eBadStateType.NONE ? 0 : levels[i], experience);
        }
        _restraintType = restraintType;
        if (!IsRestrained())
        {
            _restraintType = eRestraintType.NONE;
        }
    }

    /// <summary> Restores from a run's sneaking data (null: a fresh set). </summary>
    public GrantBadStatus(SneakingData sneakingData)
        : this(sneakingData?._baste_level, sneakingData?._baste_experience,
              sneakingData == null ? eRestraintType.NONE : (eRestraintType)sneakingData._restraint_type_index)
    {
    }

    // =============================================
    // 状態の参照
    // =============================================

    public bool IsBadStatusLevelMax(eBadStateType badStateType)
    {
        BadStatusBase badState = GetBadState(badStateType);
        if (badState == null) return true;
        RefreshMaxLevel(badState);
        return badState.is_level_max;
    }

    /// <summary> The state exists on this stage, within the user's limit, and can still rise. </summary>
    public bool IsGrantBadState(eBadStateType badStateType)
    {
        BadStatusBase badState = GetBadState(badStateType);
        if (badState == null) return false;
        RefreshMaxLevel(badState);
        return badState._max_level > 0 && !badState.is_level_max;
    }

    private bool IsRestrained()
    {
        return _badStates[(int)eBadStateType.RESTRAINT_UPPER_BODY]._level > 0
            || _badStates[(int)eBadStateType.RESTRAINT_LOWER_BODY]._level > 0
            || _badStates[(int)eBadStateType.RESTRAINT_FULL_BODY]._level > 0;
    }

    private static bool IsRestraintBadState(eBadStateType badStateType)
    {
        return badStateType == eBadStateType.RESTRAINT_UPPER_BODY
            || badStateType == eBadStateType.RESTRAINT_LOWER_BODY
            || badStateType == eBadStateType.RESTRAINT_FULL_BODY;
    }

    // =============================================
    // 経験値の増減
    // =============================================

    /// <summary>
    /// Adds experience and levels the state up as far as it reaches (never past its maximum).
    /// A restraint takes the given device (NONE keeps the current one; with none at all the
    /// stage's first device is used). Queues the icon update, and a sprite change when a level
    /// rose.
    /// </summary>
    public void PlusBadStateExperience(eBadStateType badStateType, int value, eRestraintType restraintType)
    {
        BadStatusBase badState = GetBadState(badStateType);
        if (badState == null || value <= 0) return;
        RefreshMaxLevel(badState);
        if (badState._max_level == 0) return;

        bool is_restraint = IsRestraintBadState(badStateType);
        if (is_restraint)
        {
            if (restraintType != eRestraintType.NONE)
            {
                _restraintType = restraintType;
            }
            else if (_restraintType == eRestraintType.NONE)
            {
                _restraintType = GetStageRestraintType();
            }
        }

        int before_level = badState._level;
        badState.PlusExperience(value);
        while (badState._experience >= badState._need_experience && !badState.is_level_max)
        {
            badState.LevelUpBadStatus();
        }

        bool is_level_up = badState._level > before_level;
        AddDirections(badStateType, is_level_up, is_restraint && is_level_up, badStateType == eBadStateType.UNDRESSING && is_level_up);
    }

    /// <summary>
    /// Takes experience and levels the state down while it owes experience (stopping at level 0).
    /// When the last restraint comes off the device is cleared. is_display queues the icon update
    /// (and a sprite change when a level fell); the struggle passes false and queues its own.
    /// </summary>
    public void MinusBadStateExperience(eBadStateType badStateType, int value, bool is_display)
    {
        BadStatusBase badState = GetBadState(badStateType);
        if (badState == null || value <= 0) return;

        int before_level = badState._level;
        badState.MinusExperience(value);
        while (badState._experience < 0 && badState._level > 0)
        {
            badState.LevelDownBadState();
        }

        if (IsRestraintBadState(badStateType) && !IsRestrained())
        {
            _restraintType = eRestraintType.NONE;
        }

        if (is_display)
        {
            AddDirections(badStateType, badState._level < before_level, false, false);
        }
    }

    /// <summary> Every bad state back to level 0 and the restraint removed; the icons and sprite follow. </summary>
    public void ResetBadState()
    {
        Dictionary<int, int> levelAndExperiences = new Dictionary<int, int>();
        for (int i = 0; i < _badStates.Length; i++)
        {
            _badStates[i].ResetBadStatus();
            if (i != (int)eBadStateType.NONE)
            {
                levelAndExperiences.Add(i, 0);
            }
        }
        _restraintType = eRestraintType.NONE;

        AddDirectionPlayData(new List<DirectionPlayDataBase>
        {
            new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, levelAndExperiences),
        });
        PlayerCore playerCore = GetPlayerCore();
        if (playerCore != null)
        {
            AddDirectionPlayData(new DirectionPlayerSpriteChangeData(8, playerCore, -1, false, false, false));
        }
    }

    // =============================================
    // 状態異常の効果
    // =============================================

    /// <summary>
    /// Z_DAMAGE (a card is used, or a turn passes while the player is down): every N/C/V/A damage
    /// state hurts ZP, one hit per level, each hit the state's skill row _parts_damage + 0..1 on its
    /// part, through the player's ZP damage buffs.
    /// STRUGGLE_* (a card of that job could not be used): the player struggles against what blocks
    /// it (fighter: upper body, thief: lower body, both the full-body restraint if there is one;
    /// witch: the gag), losing the difficulty's _struggle_value[struggle level - 1] experience of it.
    /// </summary>
    public void DoEffectBadStatus(BadStatusBase.eBadStateEffectType effectType)
    {
        switch (effectType)
        {
            case BadStatusBase.eBadStateEffectType.Z_DAMAGE:
                DoZDamage();
                break;
            case BadStatusBase.eBadStateEffectType.STRUGGLE_FIGHTER:
                DoStruggle(Card.eCardJobType.FHGHTER);
                break;
            case BadStatusBase.eBadStateEffectType.STRUGGLE_WITCH:
                DoStruggle(Card.eCardJobType.WITCH);
                break;
            case BadStatusBase.eBadStateEffectType.STRUGGLE_THIEF:
                DoStruggle(Card.eCardJobType.THIEF);
                break;
        }
    }

    private void DoZDamage()
    {
        PlayerCore playerCore = GetPlayerCore();
        if (playerCore == null) return;
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
        Skill_MasterData skillMaster = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>();

        for (int i = 0; i < _zDamageBadStates.Length; i++)
        {
            eBadStateType type = _zDamageBadStates[i];
            int level = _badStates[(int)type]._level;
            if (level <= 0) continue;

            Skill_MasterData.SkillData skillData = skillMaster.GetData(_bad_state_skill_base_id + stage_id * 100 + (int)type);
            if (skillData == null || skillData._parts_damage <= 0) continue;

            int[] values = new int[level];
            for (int hit = 0; hit < level; hit++)
            {
                // Same per-hit rule as UtilitySkill.SkillZPAttackAndDamage.
                values[hit] = skillData._parts_damage + UnityEngine.Random.Range(0, 2);
            }
            string bad_state_name = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.BAD_STATE_ICON_TEXT, (int)type);
            values = playerCore._damage.ApplyZPDamageBuffAndDebuff(values, skillData._damagePartsTypes);
            playerCore._damage.ApplyZPDamage(values, skillData._damagePartsTypes, skillData._id, bad_state_name);
        }
    }

    private void DoStruggle(Card.eCardJobType cardJobType)
    {
        int struggle_level = CalculateStruggleLevel(cardJobType);
        if (struggle_level == 0) return;

        int struggle_value = 0;
        int[] struggle_values = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._struggle_value;
        if (struggle_values != null && struggle_level - 1 < struggle_values.Length)
        {
            struggle_value = struggle_values[struggle_level - 1];
        }

        bool is_full_body = _badStates[(int)eBadStateType.RESTRAINT_FULL_BODY]._level > 0;
        eBadStateType target;
        switch (cardJobType)
        {
            case Card.eCardJobType.FHGHTER:
                target = is_full_body ? eBadStateType.RESTRAINT_FULL_BODY : eBadStateType.RESTRAINT_UPPER_BODY;
                break;
            case Card.eCardJobType.THIEF:
                target = is_full_body ? eBadStateType.RESTRAINT_FULL_BODY : eBadStateType.RESTRAINT_LOWER_BODY;
                break;
            default:
                target = eBadStateType.SILENT;
                break;
        }

        // The device is read before the struggle, since freeing the last restraint clears it.
        eRestraintType restraintType = _restraintType == eRestraintType.NONE ? GetStageRestraintType() : _restraintType;
        BadStatusBase badState = _badStates[(int)target];
        int before_level = badState._level;
        MinusBadStateExperience(target, struggle_value, false);
        bool is_recover_restraint = badState._level < before_level;

        if (target == eBadStateType.SILENT)
        {
            UtilityDirectionDataCreater.CreateMouseStruggleDirectionData(struggle_value, badState._level, badState._experience, is_recover_restraint);
        }
        else
        {
            UtilityDirectionDataCreater.CreateStruggleDirectionData(struggle_value, badState._level, badState._experience, is_recover_restraint, (int)target, restraintType);
        }
    }

    /// <summary>
    /// 0 when the job is not blocked, else 1 (light) to 4 (full body); the same rule the card menu
    /// shows (SelectUseCard_ButtonMenu), read from the levels (a full-body restraint hides the
    /// upper and lower ones).
    /// </summary>
    public int CalculateStruggleLevel(Card.eCardJobType cardJobType)
    {
        int fullBodyRestraint = _badStates[(int)eBadStateType.RESTRAINT_FULL_BODY]._level;
        int upperBodyRestraint = fullBodyRestraint > 0 ? 0 : _badStates[(int)eBadStateType.RESTRAINT_UPPER_BODY]._level;
        int lowerBodyRestraint = fullBodyRestraint > 0 ? 0 : _badStates[(int)eBadStateType.RESTRAINT_LOWER_BODY]._level;
        int silence = _badStates[(int)eBadStateType.SILENT]._level;

        switch (cardJobType)
        {
            case Card.eCardJobType.FHGHTER:
                if (fullBodyRestraint > 0) return 4;
                if (upperBodyRestraint == 2 && lowerBodyRestraint == 1) return 3;
                if (upperBodyRestraint == 2) return 2;
                if (upperBodyRestraint == 1) return lowerBodyRestraint == 1 ? 2 : 1;
                break;
            case Card.eCardJobType.THIEF:
                if (fullBodyRestraint > 0) return 4;
                if (lowerBodyRestraint == 1)
                {
                    if (upperBodyRestraint == 2) return 3;
                    if (upperBodyRestraint == 1) return 2;
                    if (upperBodyRestraint == 0) return 1;
                }
                break;
            case Card.eCardJobType.WITCH:
                if (silence == 1)
                {
                    if (fullBodyRestraint > 0) return 4;
                    if (upperBodyRestraint == 2) return 3;
                    if (upperBodyRestraint == 1) return 2;
                    if (upperBodyRestraint == 0) return 1;
                }
                break;
        }
        return 0;
    }

    // =============================================
    // 内部処理
    // =============================================

    private BadStatusBase GetBadState(eBadStateType badStateType)
    {
        int index = (int)badStateType;
        if (badStateType == eBadStateType.NONE || index < 0 || index >= _badStates.Length) return null;
        return _badStates[index];
    }

    private void RefreshMaxLevel(BadStatusBase badState)
    {
        badState.SetMaxLevel(GetMaxLevel(badState._badStateType));
    }

    /// <summary>
    /// The stage's maximum (BadStatus_MasterData, narrowed to the stage; no row = 0), capped for
    /// undressing, swellings and tattoo by the user's limit levels (UserData, in
    /// BadStateSettingsWindow_Menu.eLimitBadStateType order).
    /// </summary>
    private static int GetMaxLevel(eBadStateType badStateType)
    {
        if (badStateType == eBadStateType.NONE || badStateType >= eBadStateType.MAX) return 0;

        BadStatus_MasterData.BadStatusData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<BadStatus_MasterData>().GetData(badStateType);
        if (data == null) return 0;
        int max_level = data._badstatus_max_level;

        int limit_index = GetLimitIndex(badStateType);
        int[] limits = SingletonMonobehaviour<GameDataManager>.instance._userData._limit_bad_state_level;
        if (limit_index >= 0 && limits != null && limit_index < limits.Length)
        {
            max_level = Math.Min(max_level, limits[limit_index]);
        }
        return Math.Max(0, max_level);
    }

    private static int GetLimitIndex(eBadStateType badStateType)
    {
        switch (badStateType)
        {
            case eBadStateType.UNDRESSING: return (int)BadStateSettingsWindow_Menu.eLimitBadStateType.UNDRESS;
            case eBadStateType.N_SWELL: return (int)BadStateSettingsWindow_Menu.eLimitBadStateType.N_SWELL;
            case eBadStateType.C_SWELL: return (int)BadStateSettingsWindow_Menu.eLimitBadStateType.C_SWELL;
            case eBadStateType.PUBLIC_TATTO: return (int)BadStateSettingsWindow_Menu.eLimitBadStateType.TATTO;
            default: return -1;
        }
    }

    /// <summary> The stage's first device, as the random restraint event picks it. </summary>
    private static eRestraintType GetStageRestraintType()
    {
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
        int index = Math.Clamp(stage_id * 2, 0, (int)eRestraintType.NONE - 1);
        return (eRestraintType)index;
    }

    private static PlayerCore GetPlayerCore()
    {
        return SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
    }

    /// <summary>
    /// Icon values are level * 1000 + experience. A restraint refreshes all three restraint icons:
    /// with a full-body restraint only it shows, otherwise upper and lower.
    /// </summary>
    private void AddDisplayValues(Dictionary<int, int> levelAndExperiences, eBadStateType badStateType)
    {
        if (IsRestraintBadState(badStateType))
        {
            BadStatusBase upper = _badStates[(int)eBadStateType.RESTRAINT_UPPER_BODY];
            BadStatusBase lower = _badStates[(int)eBadStateType.RESTRAINT_LOWER_BODY];
            BadStatusBase full = _badStates[(int)eBadStateType.RESTRAINT_FULL_BODY];
            if (full._level > 0)
            {
                levelAndExperiences[(int)eBadStateType.RESTRAINT_UPPER_BODY] = 0;
                levelAndExperiences[(int)eBadStateType.RESTRAINT_LOWER_BODY] = 0;
                levelAndExperiences[(int)eBadStateType.RESTRAINT_FULL_BODY] = PackDisplayValue(full);
            }
            else
            {
                levelAndExperiences[(int)eBadStateType.RESTRAINT_FULL_BODY] = 0;
                levelAndExperiences[(int)eBadStateType.RESTRAINT_UPPER_BODY] = PackDisplayValue(upper);
                levelAndExperiences[(int)eBadStateType.RESTRAINT_LOWER_BODY] = PackDisplayValue(lower);
            }
            return;
        }
        levelAndExperiences[(int)badStateType] = PackDisplayValue(_badStates[(int)badStateType]);
    }

    private static int PackDisplayValue(BadStatusBase badState)
    {
        return badState._level * 1000 + badState._experience;
    }

    /// <summary>
    /// Queues the icon update, and the sprite change first when a level changed (as the talk
    /// event's grant does): a restraint or undressing that rose plays its own change direction.
    /// </summary>
    private void AddDirections(eBadStateType badStateType, bool is_level_changed, bool is_restraint_direction, bool is_undressing_direction)
    {
        PlayerCore playerCore = GetPlayerCore();
        if (is_level_changed && playerCore != null)
        {
            AddDirectionPlayData(new DirectionPlayerSpriteChangeData(8, playerCore, -1, false,
                is_restraint_direction && _restraintType != eRestraintType.NONE, is_undressing_direction));
        }
        Dictionary<int, int> levelAndExperiences = new Dictionary<int, int>();
        AddDisplayValues(levelAndExperiences, badStateType);
        AddDirectionPlayData(new List<DirectionPlayDataBase>
        {
            new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, levelAndExperiences),
        });
    }

    private static void AddDirectionPlayData(DirectionPlayDataBase directionPlayData)
    {
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
    }

    private static void AddDirectionPlayData(List<DirectionPlayDataBase> directionPlayDatas)
    {
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }
}
