/*
 * Turns battle events such as skill use, damage, deaths, encounters, peeking, struggling and BGM
 * changes into direction data and appends it to SneakingDirectionPlayController's queue. All texts
 * are built at call time from LanguageManager system texts or TextAssetManager messages, while
 * playback comes later. Most methods collect their items in one list and send it in a single
 * AddDirectionPlayData call, so items are queued in the order they are added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary> バトル中の各種ディレクションデータを作成して再生キューへ追加する. </summary>
public static class UtilityDirectionDataCreater
{
    /// <summary> スキル使用メッセージ. </summary>
    public static void CreateUseSkillMessageDirectionData(Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        var languageManager = SingletonMonobehaviour<LanguageManager>.instance;
        var skill_name = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_NAME_TEXT, skillData._id);
        var unit_name = useUnitCore._damage.GetCoreName();
        // System text 100 takes the user's core name and the localized skill name as its two
        // arguments.
        var message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100, unit_name, skill_name);

        var directionPlayDatas = new List<DirectionPlayDataBase>();
        directionPlayDatas.Add(new DirectionMessageData(1, new string[] { message }, false));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> トラップスキルのメッセージ. </summary>
    public static void CreateTrapSkillMessageDirectionData(Skill_MasterData.SkillData skillData)
    {
        // The skill's effect text is converted to a string array and queued as a single message
        // direction.
        var messages = TextChanger.CastStringArray(SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));

        var directionPlayDatas = new List<DirectionPlayDataBase>();
        directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> エフェクト再生. </summary>
    public static void CreateEffectDirectionData(int[] targets_id, int skill_effect_id, int se_id)
    {
        var directionPlayDatas = new List<DirectionPlayDataBase>();
        directionPlayDatas.Add(new DirectionEffectData(4, skill_effect_id, targets_id, se_id, true, true));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> ダメージ表示とダメージメッセージ. target_idが-1ならプレイヤー. </summary>
    public static void CreateDamageDirectionData(int[] damage_targets_id, int[] hps, int[] max_hps, int[] damages, int[] vps)
    {
        var languageManager = SingletonMonobehaviour<LanguageManager>.instance;
        string message;
        // Only the first id chooses the branch: a leading -1 treats the whole hit as landing on
        // the player. An empty damage_targets_id throws IndexOutOfRangeException here.
        if (damage_targets_id[0] == -1)
        {
            int total_damage = damages.Sum();
            var player_name = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage.GetCoreName();
            // Zero total damage picks text 101 with only the name; any other total picks 102 with
            // the summed damage.
            if (total_damage == 0)
            {
                message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 101, player_name);
            }
            else
            {
                message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 102, player_name, total_damage);
            }
        }
        else
        {
            // Counts distinct ids, so repeated hits on one enemy count once. For example, ids
            // {0,0,1} with damages {10,20,31} give 2 targets and 61/2 = 30 by integer division,
            // shown with text 103.
            int target_count = damage_targets_id.Distinct().Count();
            // The name always comes from the first target, even when several enemies are hit; the
            // id is used as an index into battleEnemies.
            var enemy_name = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[damage_targets_id[0]]._damage.GetCoreName();
            if (target_count > 1)
            {
                // 複数体へのダメージは平均値を表示する.
                int average_damage = damages.Sum() / target_count;
                message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 103, enemy_name, average_damage);
            }
            else
            {
                // A single distinct target, such as ids {2,2} with damages {5,7}, shows the sum 12
                // with text 102.
                message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 102, enemy_name, damages.Sum());
            }
        }

        var directionPlayDatas = new List<DirectionPlayDataBase>();
        // The damage display is queued before its message, and it receives the caller's arrays
        // unchanged.
        directionPlayDatas.Add(new DirectionDisplayDamageData(2, damage_targets_id, hps, max_hps, damages, DirectionDisplayDamageData.eDamageType.DAMAGE, vps));
        directionPlayDatas.Add(new DirectionMessageData(1, new string[] { message }, false));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> 撃破演出と撃破メッセージ、獲得経験値メッセージ. </summary>
    public static void CreateDeathDirectionData(int[] death_targets_id, int exp)
    {
        var languageManager = SingletonMonobehaviour<LanguageManager>.instance;
        var directionPlayDatas = new List<DirectionPlayDataBase>();
        string[] messages = null;

        // Any -1 in the list selects the player branch. Enemy ids in the same list then get no
        // message, though every id still goes to the death effect.
        if (death_targets_id.Contains(-1))
        {
            var playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            // During game over, or when the player core is already dead, messages stays null, so
            // only the death effect and the exp part are queued.
            if (!Sneaking_Part._gameover_flag && !playerCore.is_already_death)
            {
                var player_name = playerCore._damage.GetCoreName();
                messages = new string[] { languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 104, player_name) };
            }
        }
        else if (death_targets_id.Length > 1)
        {
            // With two or more enemy ids, a single text 105 names only the first enemy.
            var enemy_name = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[death_targets_id[0]]._damage.GetCoreName();
            messages = new string[] { languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 105, enemy_name) };
        }
        else
        {
            // Reached with one id, giving one text 106. An empty array yields an empty message
            // array, which is still queued because it is not null.
            messages = new string[death_targets_id.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                var enemy_name = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[death_targets_id[i]]._damage.GetCoreName();
                messages[i] = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 106, enemy_name);
            }
        }

        directionPlayDatas.Add(new DirectionDeathData(3, death_targets_id));
        if (messages != null)
        {
            directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        }
        // Zero exp adds no exp message; any other value, negative included, adds text 107.
        if (exp != 0)
        {
            var exp_message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 107, exp);
            directionPlayDatas.Add(new DirectionMessageData(1, new string[] { exp_message }, false));
        }
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> 敵出現演出. ボス→強敵→通常の順で集め、バトル上の並び順で表示する. </summary>
    public static void CreateEncountDirectionData(List<EnemyCore> enemyCores, List<EnemyCore> strongEnemyCores, List<EnemyCore> bossEnemyCores, List<int> displayPosIndex = null, bool is_warp = false)
    {
        var directionPlayDatas = new List<DirectionPlayDataBase>();
        var languageManager = SingletonMonobehaviour<LanguageManager>.instance;
        var battleEnemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;

        // Bosses come first, then strong enemies, then normal ones. displayPosIndex is read in
        // this same order, so when given it needs at least one entry per enemy.
        var orderedCores = new List<EnemyCore>();
        orderedCores.AddRange(bossEnemyCores);
        orderedCores.AddRange(strongEnemyCores);
        orderedCores.AddRange(enemyCores);

        var entries = new (int index, string message, int pos)[orderedCores.Count];
        for (int i = 0; i < orderedCores.Count; i++)
        {
            var enemy_name = orderedCores[i]._damage.GetCoreName();
            var message = languageManager.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 108, enemy_name);
            int pos = displayPosIndex != null ? displayPosIndex[i] : -1;
            // IndexOf gives each enemy's slot in battleEnemies, or -1 if the enemy is absent; that
            // value is both the sort key and the id passed to the display data.
            entries[i] = (battleEnemies.IndexOf(orderedCores[i]), message, pos);
        }

        // OrderBy is stable, so equal slots keep the boss, strong, normal order. A boss in slot 2
        // and a normal enemy in slot 0 play the normal enemy first.
        var sortedEntries = entries.OrderBy(x => x.index).ToArray();
        foreach (var entry in sortedEntries)
        {
            // Each enemy is queued as its message followed by its display effect, pair by pair in
            // slot order.
            directionPlayDatas.Add(new DirectionMessageData(1, new string[] { entry.message }, false));
            if (displayPosIndex != null)
            {
                // When explicit positions are given, is_warp is ignored and false is passed.
                directionPlayDatas.Add(new DirectionDisplayEnemyData(10, new int[] { entry.index }, new int[] { entry.pos }, false));
            }
            else
            {
                directionPlayDatas.Add(new DirectionDisplayEnemyData(10, new int[] { entry.index }, null, is_warp));
            }
        }
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> 覗き演出. </summary>
    public static void CreateZPPeekDirectionData(PlayerStateData playerStateData, int z_skill_id)
    {
        var directionPlayDatas = new List<DirectionPlayDataBase>();
        bool is_peek = true;
        var playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        // The peek state is written into playerStateData before any data is built, and that same
        // object later feeds the system message.
        playerStateData.SetPlayerStatusData(playerCore, z_skill_id, is_peek);

        directionPlayDatas.Add(new DirectionPeekData(6, playerCore, z_skill_id, true));
        directionPlayDatas.Add(new DirectionPlayerSpriteChangeData(8, playerCore, -1, false, false, false));

        var updateValues = new Dictionary<int, int>();
        // Key 0 carries the player's ZP as read now, after SetPlayerStatusData, not as it will be
        // at play time.
        updateValues.Add(0, playerCore._zpStatus._zp);
        directionPlayDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.ZP, updateValues));

        // The death flag is also read from the player core at call time.
        var messages = SingletonMonobehaviour<TextAssetManager>.instance.GetPlayerSystemMessage(playerStateData, is_peek, playerCore._damage.IsDeath(), TextAssetManager.eSystemMessageType.PEEK, null);
        directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    public static void CreateZPHealDirectionData()
    {
    }

    /// <summary> 拘束へのもがき演出. </summary>
    public static void CreateStruggleDirectionData(int struggle_value, int bad_state_level, int bad_state_experience, bool is_recover_restraint, int restraint_type_value, GrantBadStatus.eRestraintType restraintType)
    {
        var directionPlayDatas = new List<DirectionPlayDataBase>();
        // restraint_type_value sets the bad state used for the message, and it is also the key of
        // the status update below.
        var playerStateData = new PlayerStateData(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, restraint_type_value, false);
        var messages = SingletonMonobehaviour<TextAssetManager>.instance.GetPlayerSystemMessage(playerStateData, false, false, TextAssetManager.eSystemMessageType.BAD_STATE_EFFECT, null);
        directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        directionPlayDatas.Add(new DirectionStruggleDamageData(7, struggle_value, playerStateData, is_recover_restraint, restraintType, false, false));

        var updateValues = new Dictionary<int, int>();
        // Level and experience are packed into one int as level * 1000 + experience, so level 3
        // with 45 experience gives 3045.
        updateValues.Add(restraint_type_value, bad_state_level * 1000 + bad_state_experience);
        directionPlayDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, updateValues));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> マウス操作によるもがき演出. </summary>
    public static void CreateMouseStruggleDirectionData(int struggle_value, int bad_state_level, int bad_state_experience, bool is_recover_restraint)
    {
        // ステージごとに使用する拘束の種類(SE)
        GrantBadStatus.eRestraintType GetMouseStruggleSEID()
        {
            // Stages 0 to 6 each map to their own restraint type; any other stage id, negatives
            // included, falls back to ROPE_0.
            switch (SingletonMonobehaviour<StageManager>.instance.stage_id)
            {
                case 0: return GrantBadStatus.eRestraintType.SLIME;
                case 1: return GrantBadStatus.eRestraintType.SHACKLES;
                case 2: return GrantBadStatus.eRestraintType.IRON_BAR;
                case 3: return GrantBadStatus.eRestraintType.ALLOY;
                case 4: return GrantBadStatus.eRestraintType.TENTACLE;
                case 5: return GrantBadStatus.eRestraintType.ROPE_2;
                case 6: return GrantBadStatus.eRestraintType.LABER;
                default: return GrantBadStatus.eRestraintType.ROPE_0;
            }
        }

        var directionPlayDatas = new List<DirectionPlayDataBase>();
        // System text 200003 takes no arguments and is queued before the struggle effect.
        var message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200003);
        directionPlayDatas.Add(new DirectionMessageData(1, new string[] { message }, false));

        // Unlike the keyboard struggle method, -1 is passed as the restraint type value, and the
        // status update below uses the fixed key 11.
        var playerStateData = new PlayerStateData(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, -1, false);
        directionPlayDatas.Add(new DirectionStruggleDamageData(7, struggle_value, playerStateData, is_recover_restraint, GetMouseStruggleSEID(), false, true));

        var updateValues = new Dictionary<int, int>();
        updateValues.Add(11, bad_state_level * 1000 + bad_state_experience);
        directionPlayDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, updateValues));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary> BGMの再生/停止をディレクションとして積む. </summary>
    public static void CreatePlayBGM(SoundManager.eBGMType bgmType, bool is_cancel)
    {
        // The lambda captures bgmType and is_cancel and runs only when the queued direction plays.
        // When is_cancel is true it stops the current BGM and bgmType is ignored.
        var otherData = new DirectionOtherData(() =>
        {
            if (!is_cancel)
            {
                SingletonMonobehaviour<SoundManager>.instance.PlayBGM(bgmType);
                return;
            }
            SingletonMonobehaviour<SoundManager>.instance.StopBGM();
        }, 17);
        // A single data item is queued here rather than a list.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(otherData);
    }
}
