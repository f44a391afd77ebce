/// <summary>
/// Maps each eSkillEffectType to the ISkill object that runs it. Initialize walks every enum value
/// from 0 up to MAX and adds one handler per matched type; several types share a handler class, but
/// each type gets its own instance, and types without a case get no entry. GetSkill then looks a
/// type up directly, so Initialize must run first, and asking for an unmapped type throws
/// KeyNotFoundException from the dictionary indexer.
/// </summary>
public class SkillManager : SingletonMonobehaviour<SkillManager>
{
    /// <summary>
    /// スキルエフェクトタイプと処理クラスを辞書、Monobehaviourのinitializeを使って初期化する、
    /// </summary>
    public System.Collections.Generic.Dictionary<eSkillEffectType, ISkill> _skills { get; private set; }

    /// <summary>
    /// A new dictionary is built on each call, so calling it again drops earlier entries and
    /// creates fresh handler instances.
    /// </summary>
    public void Initialize()
    {
        // The loop bound relies on MAX staying the last member and on members keeping the default
        // numbering from 0.
        int typeCount = (int)eSkillEffectType.MAX;
        _skills = new System.Collections.Generic.Dictionary<eSkillEffectType, ISkill>();
        for (int i = 0; i < typeCount; i++)
        {
            // Guards Add, which throws ArgumentException when the key is already present.
            if (_skills.ContainsKey((eSkillEffectType)i) == false)
            {
                // DAMAGE_DEBUFF and TRAP_SEARCH match no case, so they get no entry.
                switch ((eSkillEffectType)i)
                {
                    // These three types share the SingleAttackSkill class, each with its own
                    // instance.
                    case eSkillEffectType.SINGLE_ATTACK:
                    case eSkillEffectType.WEAK_ENEMY_ATTACK:
                    case eSkillEffectType.RIVERIO_SMASH:
                        _skills.Add((eSkillEffectType)i, new SingleAttackSkill());
                        break;
                    case eSkillEffectType.ALL_ATTACK:
                        _skills.Add((eSkillEffectType)i, new AllAttackSkill());
                        break;
                    case eSkillEffectType.RANDOM_MULTI_ATTACK:
                    case eSkillEffectType.MARIS_BLADE:
                        _skills.Add((eSkillEffectType)i, new RandomAttackSkill());
                        break;
                    // The eleven types from here to SENSING all go to BuffSkill, with one instance
                    // per type.
                    case eSkillEffectType.GUARD_BUFF:
                    case eSkillEffectType.ATTACK_BUFF:
                    case eSkillEffectType.ESCAPE_BUFF:
                    case eSkillEffectType.ATTACK_MULTI_BUFF:
                    case eSkillEffectType.HEAL_BUFF:
                    case eSkillEffectType.MOVE_BUFF:
                    case eSkillEffectType.REDUCE_BADSTATE_BUFF:
                    case eSkillEffectType.STYLE_CHANGE:
                    case eSkillEffectType.RISK_FOCUS:
                    case eSkillEffectType.ATTACK_COUNT_BUFF:
                    case eSkillEffectType.SENSING:
                        _skills.Add((eSkillEffectType)i, new BuffSkill());
                        break;
                    case eSkillEffectType.SELF_HARM_ATTACK:
                        _skills.Add((eSkillEffectType)i, new SelfHarmAttackSkill());
                        break;
                    case eSkillEffectType.SINGLE_HEAL:
                        _skills.Add((eSkillEffectType)i, new SingleHealSkill());
                        break;
                    case eSkillEffectType.SINGLE_BADSTATE_HEAL:
                        _skills.Add((eSkillEffectType)i, new SingleBadStateHealSkill());
                        break;
                    case eSkillEffectType.ASSASSINATION:
                        _skills.Add((eSkillEffectType)i, new AssassinSkill());
                        break;
                    case eSkillEffectType.HIDE:
                        // 周囲の敵の隠蔽値増減
                        _skills.Add((eSkillEffectType)i, new HidePlusSkill());
                        break;
                    case eSkillEffectType.COST_DOWN_LEFT:
                    case eSkillEffectType.COST_DOWN_RANDOM:
                        _skills.Add((eSkillEffectType)i, new CostDownSkill());
                        break;
                    case eSkillEffectType.ALL_HEAL:
                        _skills.Add((eSkillEffectType)i, new AllHealSkill());
                        break;
                    // DRAW_CARD and REFRAIN share the DrawSkill class.
                    case eSkillEffectType.DRAW_CARD:
                    case eSkillEffectType.REFRAIN:
                        _skills.Add((eSkillEffectType)i, new DrawSkill());
                        break;
                    case eSkillEffectType.EXTEND_BUFF:
                        _skills.Add((eSkillEffectType)i, new ExtendBuffSkill());
                        break;
                    case eSkillEffectType.ZP_DOWN:
                        // 周囲の敵のZP(目標値)減少
                        _skills.Add((eSkillEffectType)i, new ZPDownSkill());
                        break;
                    // VITAL_EXCHANGE is run by SelfHarmDrawSkill, which turns half the user's HP
                    // into card draws.
                    case eSkillEffectType.VITAL_EXCHANGE:
                        _skills.Add((eSkillEffectType)i, new SelfHarmDrawSkill());
                        break;
                    case eSkillEffectType.CREATE_CARD:
                        _skills.Add((eSkillEffectType)i, new CreateCardSkill());
                        break;
                    // COST_UP and HALM_COST_UP share the CostUpSkill class.
                    case eSkillEffectType.COST_UP:
                    case eSkillEffectType.HALM_COST_UP:
                        _skills.Add((eSkillEffectType)i, new CostUpSkill());
                        break;
                    case eSkillEffectType.HEAL_ATTACK:
                        _skills.Add((eSkillEffectType)i, new HealAttackSkill());
                        break;
                    // SEPARATE is run by SeparateSkill, which spawns strong enemies in linked
                    // areas within stage and area limits.
                    case eSkillEffectType.SEPARATE:
                        _skills.Add((eSkillEffectType)i, new SeparateSkill());
                        break;
                    case eSkillEffectType.CONVERT_SLASH:
                        _skills.Add((eSkillEffectType)i, new ConvertSlashSkill());
                        break;
                    case eSkillEffectType.ALL_IMPACT:
                        _skills.Add((eSkillEffectType)i, new AllImpactSkill());
                        break;
                    case eSkillEffectType.QUIQK_EDGE:
                        _skills.Add((eSkillEffectType)i, new QuickEdgeSkill());
                        break;
                    case eSkillEffectType.CHAIN_FIST:
                        _skills.Add((eSkillEffectType)i, new ChainFistSkill());
                        break;
                    case eSkillEffectType.OVER_CONCENTRATE:
                        _skills.Add((eSkillEffectType)i, new OverConcentrateSkill());
                        break;
                    case eSkillEffectType.DISPEL:
                        _skills.Add((eSkillEffectType)i, new DispelSkill());
                        break;
                    case eSkillEffectType.LIGHT:
                        _skills.Add((eSkillEffectType)i, new LightSkill());
                        break;
                    case eSkillEffectType.COMBAT_FOCUS:
                        _skills.Add((eSkillEffectType)i, new ConbatFocusSkill());
                        break;
                    case eSkillEffectType.RUSH_CHARGE:
                        _skills.Add((eSkillEffectType)i, new RushChargeSkill());
                        break;
                    case eSkillEffectType.ESCAPE:
                        _skills.Add((eSkillEffectType)i, new EscapeSkill());
                        break;
                    case eSkillEffectType.CURSED_ENHANCE:
                        _skills.Add((eSkillEffectType)i, new CursedEnhanceSkill());
                        break;
                    case eSkillEffectType.LIFE_BURST:
                        _skills.Add((eSkillEffectType)i, new LifeBurst());
                        break;
                    // SHADOW_EDGE is run by ShadowEdgeSkill, which adds hits based on the player's
                    // hide value.
                    case eSkillEffectType.SHADOW_EDGE:
                        _skills.Add((eSkillEffectType)i, new ShadowEdgeSkill());
                        break;
                    case eSkillEffectType.STRENGTH_SHIFT:
                        _skills.Add((eSkillEffectType)i, new StrengthShiftSkill());
                        break;
                    case eSkillEffectType.MANA_DISCOUNT:
                        _skills.Add((eSkillEffectType)i, new ManaDiscountSkill());
                        break;
                    case eSkillEffectType.COST_SEARCH:
                        _skills.Add((eSkillEffectType)i, new CostSearchSkill());
                        break;
                    case eSkillEffectType.SURRENDER:
                        _skills.Add((eSkillEffectType)i, new SurrenderSkill());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// スキルエフェクトタイプからスキルを取得する
    /// </summary>
    public ISkill GetSkill(eSkillEffectType skillEffectType)
    {
        // Throws KeyNotFoundException for a type with no entry; _skills stays null until
        // Initialize has run.
        return _skills[skillEffectType];
    }

    #region 列挙型
    /// <summary>
    /// Initialize visits these members by int value from 0 to MAX, so a member inserted mid-list
    /// shifts the number of every later member.
    /// </summary>
    public enum eSkillEffectType
    {
        SINGLE_ATTACK,          // 通常攻撃
        ALL_ATTACK,             // 全体攻撃
        RANDOM_MULTI_ATTACK,    // ランダム複数回攻撃
        GUARD_BUFF,             // ガードバフ
        SELF_HARM_ATTACK,       // 自傷攻撃
        ATTACK_BUFF,            // 攻撃強化
        DRAW_CARD,              // カードを引く
        SINGLE_HEAL,            // 体力全回復
        ALL_HEAL,               // 体力全員回復
        SINGLE_BADSTATE_HEAL,   // 状態異常回復
        DAMAGE_DEBUFF,          // 与ダメージ減少
        TRAP_SEARCH,            // 罠探査
        ASSASSINATION,          // 暗殺
        ESCAPE_BUFF,            // 逃げる
        HIDE,                   // 周囲の敵の隠蔽値増減
        ATTACK_MULTI_BUFF,      // エンチャント
        COST_DOWN_LEFT,         // 効果の左にあるスキル削減
        HEAL_BUFF,              // 回避強化
        WEAK_ENEMY_ATTACK,      // ZPが低い敵に高威力
        MOVE_BUFF,              // 移動力UP
        REDUCE_BADSTATE_BUFF,   // 状態異常軽減
        EXTEND_BUFF,            // 効果時間延長
        COST_DOWN_RANDOM,       // ランダムなスキル削減
        STYLE_CHANGE,           // 攻撃された時に高威力
        RIVERIO_SMASH,          // リヴェリオの強打のスキル効果
        MARIS_BLADE,            // マリスの剣のスキル効果
        ZP_DOWN,                // 周囲の敵のZP(目標値)減少
        VITAL_EXCHANGE,         // ジャックのスキル効果　 
        CREATE_CARD,            // スキル入手
        COST_UP,                // スキルコストUP
        HEAL_ATTACK,            // 回復攻撃
        SEPARATE,               // Zラインを超えるスキル
        CONVERT_SLASH,          // 剣術変換
        OVER_CONCENTRATE,       // 過度な集中
        QUIQK_EDGE,             // クイックエッジ
        RISK_FOCUS,             // 危機感集中
        CHAIN_FIST,             // 連撃のスキル効果
        ALL_IMPACT,             // インパクト
        DISPEL,                 // ディスペル
        LIGHT,                  // 光魔法使い
        ATTACK_COUNT_BUFF,      // アクセラリングストライド
        HALM_COST_UP,           // ギャンブル
        REFRAIN,                // 見送り
        COMBAT_FOCUS,           // 戦闘中に一度魔力吸収 確実に敵にある前提
        RUSH_CHARGE,            // ラッシュチャージ
        LIFE_BURST,             // 魂落とし
        SHADOW_EDGE,            // シャドウエッジ
        STRENGTH_SHIFT,			// ストレングス・シフト
        MANA_DISCOUNT,          // マナ割引
        COST_SEARCH,            // コストサーチ
        ESCAPE,					// 逃げる
        CURSED_ENHANCE,			// 魔女
        SENSING,				// センシング
        SURRENDER,              // 呪術師の行動
        /// <summary>
        /// Not a real effect type; its value equals the member count and bounds the loop in
        /// Initialize.
        /// </summary>
        MAX
    }
    #endregion 列挙型
}
