/*
 * Applies skill effects during battle and queues how they are shown. A target id of -1 means the
 * player core, reached through StageManager; any other id indexes BattleUnitManager.battleEnemies.
 * Each method finds its targets through these singletons and changes HP, bad states, buffs or hand
 * card costs. It then hands display data to UtilityDirectionDataCreater or
 * SneakingDirectionPlayController. SkillAttackAndDamage reads and then clears the attacker's
 * ATTACK_MULTI and ATTACK_COUNT_PLUS buffs, which SkillBuff can add. It also fills the set of dead
 * target ids that SkillDeath takes to grant experience and run each death.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Has no fields; every method is static and all shared state lives in the singleton managers.
/// </summary>
public class UtilitySkill
{
    /// <summary>
    ///  スキルの効果値分の攻撃処理を行う関数
    /// </summary>
    /// <param name="useUnitCore"> ユニット本体のクラス </param>
    /// <param name="targets_id"> スキルのターゲットとなるユニット一覧 </param>
    /// <param name="skillData"> 使ったスキルの情報 </param>
    /// <param name="is_target_death"> ダメージを受けた結果死亡したターゲット </param>
    /// <param name="add_damage"> 追加のダメージ </param>
    /// <param name="add_damage_count"> 追加の攻撃回数 </param>
    public static void SkillAttackAndDamage(UnitCoreBase useUnitCore, int[] targets_id, Skill_MasterData.SkillData skillData, out HashSet<int> is_target_death, int add_damage = 0, int add_damage_count = 0)
    {
        // Base damage per hit is the first effect value plus add_damage, e.g. 10 + 2 = 12 before
        // any buff is applied.
        int damage = skillData._effect_value[0] + add_damage;
        // 攻撃回数を取得
        int attack_count = skillData._param[0] + add_damage_count;
        // 攻撃回数のバフデバフを取得
        attack_count = useUnitCore._grantBuff.ApplyBuffToValue(attack_count
            , GrantBuff.eBuffType.ATTACK_COUNT_PLUS, false);
        // 回数が0以下なら処理を終了
        if (attack_count <= 0)
        {
            // A count of zero or less ends here with an empty death set, no damage and no display
            // data, and it leaves the ATTACK_MULTI and ATTACK_COUNT_PLUS buffs in place.
            Debug.LogWarning($"[SkillAttackAndDamage] 攻撃回数が {attack_count} のため、処理をスキップします（SkillID: {skillData._id}）");
            is_target_death = new HashSet<int>();
            return;
        }

        // The enemy list serves both the range check below and every id lookup that follows.
        var enemyCores = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
        List<int> validTargets = new List<int>();

        // 有効なターゲットのみを選ぶ（-1 は許可）
        for (int i = 0; i < targets_id.Length; i++)
        {
            int id = targets_id[i];
            // Ids from -1 up to the last enemy index pass, and duplicates are kept: with 3
            // enemies, {-1, 0, 5} becomes {-1, 0}.
            if (id < -1 || id >= enemyCores.Count)
            {
                continue; // 無効なターゲットはスキップ
            }
            validTargets.Add(id);
        }

        // 有効なターゲットが一つもなければ終了
        if (validTargets.Count == 0)
        {
            // Same empty result as the zero-count exit, again without clearing the attack buffs.
            Debug.LogWarning("[SkillAttackAndDamage] ターゲットがいないため処理をスキップ");
            is_target_death = new HashSet<int>();
            return;
        }

        // 配列も修正
        targets_id = validTargets.ToArray();

        // Only these two effect types change the base damage; any other type keeps it. Either
        // change applies to every target and every hit.
        switch (skillData._skillEffectType)
        {
            //相手のHPが一定以下なら追加効果
            case SkillManager.eSkillEffectType.WEAK_ENEMY_ATTACK:
                // Only the first valid target is checked. If its HP is at or below _param[1],
                // _param[2] is added: HP 5, threshold 8 and bonus 4 turn 12 into 16.
                IDamage weakTarget = targets_id[0] == -1
                    ? SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage
                    : enemyCores[targets_id[0]]._damage;
                if (weakTarget.GetCurrentHP() <= skillData._param[1])
                {
                    damage += skillData._param[2];
                }
                break;

            // リヴェリオ必殺専用処理
            // 自身の減っているHPの量追加でダメージを与える
            case SkillManager.eSkillEffectType.RIVERIO_SMASH:
                // The bonus is the player's missing HP, whoever uses the skill: max 50 and current
                // 30 add 20.
                PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
                int max_hp = playerCore._damage.GetMaxHP();
                int current_hp = playerCore._damage.GetCurrentHP();
                damage += max_hp - current_hp;
                break;
        }

        // 攻撃回数分targets_idを拡張した配列を作成
        int[] targets_id_skill = new int[targets_id.Length * attack_count];
        // Each target id is repeated attack_count times in a row: targets {0, 2} with count 3 give
        // {0, 0, 0, 2, 2, 2}. The expression i / attack_count maps slot i back to its target.
        for (int i = 0; i < targets_id_skill.Length; i++)
        {
            targets_id_skill[i] = targets_id[i / attack_count];
        }


        is_target_death = new HashSet<int>();
        // These per-hit arrays run parallel to targets_id_skill and record HP, max HP, VP and
        // dealt damage after each hit for the damage display. iDamages holds one entry per
        // distinct target slot.
        int[] reduced_damages_hp = new int[targets_id_skill.Length];
        int[] max_values_hp = new int[targets_id_skill.Length];
        int[] reduced_damages_vp = new int[targets_id_skill.Length];
        int[] applied_damages = new int[targets_id_skill.Length];
        IDamage[] iDamages = new IDamage[targets_id.Length];

        // 各ターゲットのIDamageを取得
        for (int enemyCoreIndex = 0; enemyCoreIndex < targets_id.Length; enemyCoreIndex++)
        {
            // -1 resolves to the player's IDamage, and any other id to that enemy's.
            if (targets_id[enemyCoreIndex] == -1)
            {
                iDamages[enemyCoreIndex] = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage;
            }
            else
            {
                iDamages[enemyCoreIndex] = enemyCores[targets_id[enemyCoreIndex]]._damage;
            }
        }

        for (int i = 0; i < targets_id_skill.Length; i++)
        {
            // Buffs are recomputed on every hit: the attacker's ATTACK_PLUS, then ATTACK_MULTI,
            // then the target's own ApplyDamageBuff. Reordering these calls can change the result.
            IDamage iDamage = iDamages[i / attack_count];
            int reduce_damage = useUnitCore._grantBuff.ApplyBuffToValue(damage, GrantBuff.eBuffType.ATTACK_PLUS, false);
            reduce_damage = useUnitCore._grantBuff.ApplyBuffToValue(reduce_damage, GrantBuff.eBuffType.ATTACK_MULTI, false);
            reduce_damage = iDamage.ApplyDamageBuff(reduce_damage);

            // ダメージをアリアに直接与えるスキルなら
            // バフデバフを無視する
            if (skillData._skillEffectType == SkillManager.eSkillEffectType.SURRENDER)
            {
                // SURRENDER discards all three adjustments and deals the raw damage.
                reduce_damage = damage;
            }
            iDamage.ApplyDamage(reduce_damage);
            // Values are read right after each hit so the display can show HP falling step by
            // step.
            reduced_damages_hp[i] = iDamage.GetCurrentHP();
            reduced_damages_vp[i] = iDamage.GetCurrentVP();
            max_values_hp[i] = iDamage.GetMaxHP();
            applied_damages[i] = reduce_damage;
        }
        // ATTACK_MULTI and ATTACK_COUNT_PLUS last for one completed skill use, since they are
        // cleared only after all hits land.
        useUnitCore._grantBuff.ClearBuff(GrantBuff.eBuffType.ATTACK_MULTI);

        // 攻撃回数バフをヌルに戻す
        useUnitCore._grantBuff.ClearBuff(GrantBuff.eBuffType.ATTACK_COUNT_PLUS);

        // The effect plays once per target id, while the damage display below uses the expanded
        // per-hit arrays.
        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id,
            skillData._skill_effect_id,
            skillData._skill_se_id);

        UtilityDirectionDataCreater.CreateDamageDirectionData(targets_id_skill,
             reduced_damages_hp, max_values_hp, applied_damages, reduced_damages_vp);

        // Death is checked once per target after all hits, and the HashSet merges repeated ids.
        for (int iDaamgeIndex = 0; iDaamgeIndex < iDamages.Length; iDaamgeIndex++)
        {
            if (iDamages[iDaamgeIndex].IsDeath())
            {
                is_target_death.Add(targets_id[iDaamgeIndex]);
            }
        }

        // ステージ7なら
        if (SingletonMonobehaviour<StageManager>.instance.stage_id == 6)
        {
            ((StageProgress_7)SingletonMonobehaviour<StageManager>.instance._stageProgress).DestroyBarrier();
        }
    }

    /// <summary>
    /// 自身にダメージを与えるスキル
    /// 現在のHP以上のダメージならHPが1残るように調整する
    /// </summary>
    /// <param name="useUnitCore"> スキルの使用者 </param>
    /// <param name="self_damage"> 自身へのダメージ </param>
    public static void SkillSelfHurm(UnitCoreBase useUnitCore, int self_damage)
    {
        int selfDamage = self_damage;
        int[] currentHP = new int[1];
        int[] maxHP = new int[1];
        int[] target = new int[1];

        // This is the user's display id: -1 for the player, otherwise its position in
        // battleEnemies.
        if (useUnitCore is PlayerCore)
        {
            target[0] = -1;
        }
        else
        {
            EnemyCore enemyCore = useUnitCore as EnemyCore;
            int index
                = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(enemyCore);
            target[0] = index;
        }

        int current_hp = useUnitCore._damage.GetCurrentHP();
        // Damage at or above current HP is cut so that 1 HP remains. Current 8 with damage 10
        // becomes 7; current 8 with damage 5 stays 5.
        selfDamage = current_hp <= selfDamage ? current_hp - 1 : selfDamage;

        // The damage goes directly to the user's IDamage without any buff or reduction step.
        useUnitCore._damage.ApplyDamage(selfDamage);

        currentHP[0] = useUnitCore._damage.GetCurrentHP();
        maxHP[0] = useUnitCore._damage.GetMaxHP();

        List<DirectionPlayDataBase> directionPlayDatas = new List<DirectionPlayDataBase>();
        // The display shows the clamped damage, with HP read after it was applied.
        directionPlayDatas.Add(new DirectionDisplayDamageData(2, target, currentHP, maxHP, new int[] { selfDamage }, DirectionDisplayDamageData.eDamageType.DAMAGE, null));

        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    /// <summary>
    /// Always hits the player, _param[0] times; the attacker's attack count buffs are not applied
    /// here.
    /// </summary>
    public static void SkillZPAttackAndDamage(Skill_MasterData.SkillData skillData, string enemy_name)
    {
        int attack_count = skillData._param[0];

        // 攻撃回数分の攻撃値をランダムで生成
        IDamage iDamage = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage;
        int[] values = new int[attack_count];
        for (int i = 0; i < attack_count; i++)
        {
            // 0か1が返るので、それを足しておく
            int random = Random.Range(0, 2);
            // Each hit is therefore _parts_damage or one more, e.g. 3 or 4 for a base of 3.
            values[i] = skillData._parts_damage + random;
        }
        // バフ検知
        values = iDamage.ApplyZPDamageBuffAndDebuff(values, skillData._damagePartsTypes);
        // The buff-adjusted array goes to the player's IDamage together with the parts types,
        // skill id and enemy name.
        iDamage.ApplyZPDamage(values, skillData._damagePartsTypes,skillData._id,enemy_name);
    }

    /// <summary>
    /// 一度だけ単体行動不能ダメージを行うスキル
    /// </summary>
    /// <param name="skillData"></param>
    /// <param name="targets_id"></param>
    public static void SkillOnceBadStatusAttackAndDamage(Skill_MasterData.SkillData skillData, int[] targets_id, EnemyCore enemyCore)
    {
        // ターゲットにプレイヤーが含まれるなら
        if (targets_id.Contains(-1))
        {

            // When -1 is present only the player is affected; enemy ids in the same array are
            // ignored.
            GrantBadStatus.eRestraintType eRestraintType = GrantBadStatus.eRestraintType.NONE;
            IDamage iDamage = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage;
            // 拘束値の計算を行う状態異常だったら拘束パーツを検知して渡す
            if (skillData._badStateType == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY ||
                skillData._badStateType == GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY ||
                skillData._badStateType == GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY)
            {
                int id = skillData._id;
                // This takes the hundreds digit of the id: 1234 gives (234 - 34) / 100 = 2. With
                // _param[0] = 1, the restraint enum value is 2 * 2 + 1 = 5.
                int value_type = (id % 1000 - id % 100) / 100; // 百の位
                eRestraintType = (GrantBadStatus.eRestraintType)(value_type * 2 + skillData._param[0]);
            }
            // Bad states that are not restraints pass NONE.
            iDamage.ApplyBadStateDamage(skillData._bad_state_damage, skillData._badStateType, eRestraintType, enemyCore);
        }
        else
        {
            // Enemy ids index battleEnemies without a range check and always pass NONE.
            for (int i = 0; i < targets_id.Length; i++)
            {
                SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[targets_id[i]]
                    ._damage.ApplyBadStateDamage(skillData._bad_state_damage, skillData._badStateType, GrantBadStatus.eRestraintType.NONE, enemyCore);
            }
        }
    }

    public static void SkillDeath(HashSet<int> is_target_death)
    {
        // This is the same set object, not a copy.
        HashSet<int> too_death = is_target_death;

        // 死んだ敵の経験値を計算する
        int killed_exp = 0;
        foreach (int target in too_death)
        {
            // The player (-1) gives no experience.
            if (target != -1)
            {
                int current_enemy_exp = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[target]._exp;
                // 幸せ装置の場合は経験値を999にして経験値を大きく増やす
                if (SingletonMonobehaviour<BattleUnitManager>
                    .instance
                    .battleEnemies[target]
                    ._enemy_id== 15)
                {
                    current_enemy_exp = 999;
                }
                killed_exp += current_enemy_exp;
            }
        }
        // プレイヤーの経験値を取得し、経験値を計算する
        SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData.
            _possessionCardData.CalculateExp(killed_exp);

        //            死亡のディレクションデータを入れる
        UtilityDirectionDataCreater.CreateDeathDirectionData(is_target_death.ToArray(), killed_exp);


        // All IDamage references are looked up before any DoDeath call. -1 again maps to the
        // player, who is included in both the death display and DoDeath; that display is queued
        // before any death runs.
        List<IDamage> iDamages = new List<IDamage>();
        foreach (int target in is_target_death)
        {
            if (target == -1)
            {
                iDamages.Add(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._damage);
            }
            else
            {
                iDamages.Add(SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[target]._damage);
            }
        }
        for (int i = 0; i < iDamages.Count; i++)
        {
            iDamages[i].DoDeath();
        }
    }

    public static void SkillHeal(int[] heal_values, int effect_id, int se_id, int[] targets_id)
    {
        // If -1 is present only the player is healed; other ids are ignored.
        if (targets_id.Contains(-1))
        {
            PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            // Every heal value is applied in order to the same target, and the display gets the HP
            // after all of them.
            for (int i = 0; i < heal_values.Length; i++)
            {
                playerCore._damage.ApplyHeal(heal_values[i]);
            }
            int[] current_hp_array = { playerCore._damage.GetCurrentHP() };
            int[] max_hp_array = { playerCore._damage.GetMaxHP() };

            UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id,
                effect_id,
                se_id);

            // The HP arrays hold one entry, while targets_id is passed whole.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(
                new DirectionDisplayDamageData(2, targets_id,
                current_hp_array, max_hp_array, heal_values, DirectionDisplayDamageData.eDamageType.HEAL, null));
            return;
        }
        // In the enemy branch each enemy receives every heal value, and ids index battleEnemies
        // directly.
        int target_num = targets_id.Length;
        int[] current_hp_hhh = new int[target_num];
        int[] max_hp_hhh = new int[target_num];
        for (int i = 0; i < target_num; i++)
        {
            EnemyCore enemyCore = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[targets_id[i]];
            for (int j = 0; j < heal_values.Length; j++)
            {
                enemyCore._damage.ApplyHeal(heal_values[j]);
            }
            current_hp_hhh[i] = enemyCore._damage.GetCurrentHP();
            max_hp_hhh[i] = enemyCore._damage.GetMaxHP();
        }

        if (current_hp_hhh == null || max_hp_hhh == null)
        {
            return;
        }

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id,
            effect_id, se_id);

        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(
                new DirectionDisplayDamageData(2, targets_id,
                current_hp_hhh, max_hp_hhh, heal_values, DirectionDisplayDamageData.eDamageType.HEAL, null));
    }

    public static void SkillBadStateHeal(Skill_MasterData.SkillData skillData, int[] targets_id, GrantBadStatus.eBadStateType[] badStateTypes)
    {

        // Only the player is handled; a target list without -1 does nothing.
        if (targets_id.Contains(-1))
        {
            GrantBadStatus grantBadStatus = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus;

            UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id,
            skillData._skill_effect_id, skillData._skill_se_id);

            // The display entry carries no HP arrays, only the effect values, and it is queued
            // before the reductions below run.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(
                new DirectionDisplayDamageData(2, targets_id,
                null, null, skillData._effect_value, DirectionDisplayDamageData.eDamageType.BAD_STATE_HEAL, null));

            for (int i = 0; i < badStateTypes.Length; i++)
            {
                // Each listed bad state type is reduced by the same first effect value.
                grantBadStatus.MinusBadStateExperience(badStateTypes[i], skillData._effect_value[0], true);
            }
        }
    }

    public static void SkillBuff(Skill_MasterData.SkillData skillData, int[] targets_id,
        SkillManager.eSkillEffectType skillEffectType, int add_effect_value = 0)
    {
        // Buffs reach only the player; without -1 nothing happens, not even the effect display.
        if (targets_id.Contains(-1))
        {
            // The effect display is queued before the switch, so it also appears for effect types
            // the switch does not handle.
            UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id,
                skillData._skill_effect_id,
                skillData._skill_se_id);
            GrantBuff grantBuff = SingletonMonobehaviour<StageManager>.instance
                ._ariaNodeManager._playerCore._grantBuff;

            // Most cases add a buff of _effect_value[0] + add_effect_value, with _param[0] as the
            // third argument. OVER_CONCENTRATE instead passes _param[0] as both values of its two
            // buffs and ignores add_effect_value.
            switch (skillEffectType)
            {
                // 被ダメージ軽減バフ
                case SkillManager.eSkillEffectType.GUARD_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.DAMAGE_REDUCE,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 攻撃力アップ
                case SkillManager.eSkillEffectType.ATTACK_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_PLUS,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 逃走率アップ
                case SkillManager.eSkillEffectType.ESCAPE_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.ESCAPE_PLUS,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 攻撃倍率アップ
                case SkillManager.eSkillEffectType.ATTACK_MULTI_BUFF:
                // Both effect types share the ATTACK_MULTI buff, which SkillAttackAndDamage
                // applies on each hit and clears after one use.
                case SkillManager.eSkillEffectType.STRENGTH_SHIFT:
                    grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_MULTI,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 攻撃回数強化
                case SkillManager.eSkillEffectType.ATTACK_COUNT_BUFF:
                    // This raises the hit count of the next SkillAttackAndDamage call, which
                    // clears it afterwards.
                    grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_COUNT_PLUS,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 継続回復
                case SkillManager.eSkillEffectType.HEAL_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.REGENERATION,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 移動バフ
                case SkillManager.eSkillEffectType.MOVE_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.MOVE,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 状態異常低減
                case SkillManager.eSkillEffectType.REDUCE_BADSTATE_BUFF:
                    grantBuff.AddBuff(GrantBuff.eBuffType.REDUCE_BAD_STATE,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 感知バフ
                case SkillManager.eSkillEffectType.SENSING:
                    grantBuff.AddBuff(GrantBuff.eBuffType.SENSING,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 攻撃力アップ
                case SkillManager.eSkillEffectType.RISK_FOCUS:
                    // RISK_FOCUS adds the same buff type as ATTACK_BUFF.
                    grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_PLUS,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
                // 移動不可と行動不可を付与
                case SkillManager.eSkillEffectType.OVER_CONCENTRATE:
                    // 移動不可
                    grantBuff.AddBuff(GrantBuff.eBuffType.DONT_MOVE,
                        skillData._param[0], skillData._param[0]);
                    // 行動不可
                    grantBuff.AddBuff(GrantBuff.eBuffType.DONT_ACTION,
                        skillData._param[0], skillData._param[0]);
                    break;
                // 服装変更バフ
                case SkillManager.eSkillEffectType.STYLE_CHANGE:
                    grantBuff.AddBuff(GrantBuff.eBuffType.STYLE_CHANGE_BUFF,
                        skillData._effect_value[0] + add_effect_value, skillData._param[0]);
                    break;
            }
        }
    }

    public static void CostDownSkill(int[] target_hand_card_index, int minus_cost)
    {
        // Each hand index gets the same cost reduction; an empty array changes nothing.
        for (int i = 0; i < target_hand_card_index.Length; i++)
        {
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard
                .CostDownHandCard(target_hand_card_index[i], minus_cost);
        }
    }
}
