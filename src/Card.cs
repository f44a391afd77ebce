/*
 * Holds one card's display and play data, built from a card master record and the skill master
 * record it points to. The constructor copies cost and job type, takes the name from the localized
 * skill-name text, and sorts the skill's effect type into an icon category. GetSkill looks the
 * skill master up again by the stored id and asks SkillManager for the skill matching its effect
 * type.
 */
using UnityEngine;

/// <summary>
/// CardMasterとSkillMasterを管理するクラス
/// </summary>
public class Card
{
    /// <summary>
    /// カード名
    /// </summary>
    public string _name { get; private set; }

    /// <summary>
    /// スキルID
    /// </summary>
    public int _skill_id { get; private set; }

    /// <summary>
    /// カード絵画像
    /// </summary>
    public int _card_sprite_id { get; private set; }

    /// <summary>
    /// カードジョブタイプ
    /// </summary>
    public eCardJobType _cardJobType { get; private set; }

    /// <summary>
    /// カードのコスト
    /// </summary>
    public int _card_cost { get; set; }

    /// <summary>
    /// Icon category set in the constructor from the skill's effect type; effect types not listed
    /// there get ATTACK.
    /// </summary>
    public PrefabLoader.eCardSkillIconType _skillIconType { get; private set; }

    /// <summary>
    /// MAX is the value after the last job type, 3 here.
    /// </summary>
    public enum eCardJobType
    {
        FHGHTER,
        WITCH,
        THIEF,

        MAX,
    }

    /// <summary>
    /// card_id becomes the sprite id, so the card picture is keyed by the card's master id. The
    /// skill master must hold an entry for the card's skill id, since its id selects the name text
    /// and its effect type selects the icon.
    /// </summary>
    public Card(Card_MasterData.CardData _cardData, int card_id)
    {
        _card_sprite_id = card_id;

        _skill_id = _cardData._skill_id;
        var skillMasterData = MasterDataManager.instance.GetMasterData<Skill_MasterData>().GetData(_skill_id);
        // The shown name is the skill's localized name, keyed by the skill master's own id.
        string skillName = LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_NAME_TEXT, skillMasterData._id);
        _name = skillName;
        _cardJobType = _cardData._cardJobType;
        // _card_cost has a public setter, so this master cost is only the starting value and other
        // code may change it later.
        _card_cost = _cardData._card_cost;

        // Damage effects map to ATTACK, the single heal maps to HEAL, bad-state healing and
        // ZP_DOWN map to BAD_HEAL, stat and stance changes map to BUFF, and card, cost and hand
        // manipulations map to SPECIAL.
        switch (skillMasterData._skillEffectType)
        {
            case SkillManager.eSkillEffectType.SINGLE_ATTACK:
            case SkillManager.eSkillEffectType.ALL_ATTACK:
            case SkillManager.eSkillEffectType.RANDOM_MULTI_ATTACK:
            case SkillManager.eSkillEffectType.SELF_HARM_ATTACK:
            case SkillManager.eSkillEffectType.ASSASSINATION:
            case SkillManager.eSkillEffectType.WEAK_ENEMY_ATTACK:
            case SkillManager.eSkillEffectType.LIFE_BURST:
            case SkillManager.eSkillEffectType.SHADOW_EDGE:
                _skillIconType = PrefabLoader.eCardSkillIconType.ATTACK;
                break;
            case SkillManager.eSkillEffectType.SINGLE_HEAL:
                _skillIconType = PrefabLoader.eCardSkillIconType.HEAL;
                break;
            case SkillManager.eSkillEffectType.SINGLE_BADSTATE_HEAL:
            case SkillManager.eSkillEffectType.ZP_DOWN:
                _skillIconType = PrefabLoader.eCardSkillIconType.BAD_HEAL;
                break;
            case SkillManager.eSkillEffectType.GUARD_BUFF:
            case SkillManager.eSkillEffectType.ATTACK_BUFF:
            case SkillManager.eSkillEffectType.ESCAPE_BUFF:
            case SkillManager.eSkillEffectType.ATTACK_MULTI_BUFF:
            case SkillManager.eSkillEffectType.HEAL_BUFF:
            case SkillManager.eSkillEffectType.MOVE_BUFF:
            case SkillManager.eSkillEffectType.REDUCE_BADSTATE_BUFF:
            case SkillManager.eSkillEffectType.STYLE_CHANGE:
            case SkillManager.eSkillEffectType.RISK_FOCUS:
            case SkillManager.eSkillEffectType.ATTACK_COUNT_BUFF:
            case SkillManager.eSkillEffectType.STRENGTH_SHIFT:
            case SkillManager.eSkillEffectType.SENSING:
                _skillIconType = PrefabLoader.eCardSkillIconType.BUFF;
                break;
            case SkillManager.eSkillEffectType.DRAW_CARD:
            case SkillManager.eSkillEffectType.HIDE:
            case SkillManager.eSkillEffectType.COST_DOWN_LEFT:
            case SkillManager.eSkillEffectType.EXTEND_BUFF:
            case SkillManager.eSkillEffectType.COST_DOWN_RANDOM:
            case SkillManager.eSkillEffectType.VITAL_EXCHANGE:
            case SkillManager.eSkillEffectType.CREATE_CARD:
            case SkillManager.eSkillEffectType.COST_UP:
            case SkillManager.eSkillEffectType.OVER_CONCENTRATE:
            case SkillManager.eSkillEffectType.HALM_COST_UP:
            case SkillManager.eSkillEffectType.REFRAIN:
            case SkillManager.eSkillEffectType.COMBAT_FOCUS:
            case SkillManager.eSkillEffectType.RUSH_CHARGE:
            case SkillManager.eSkillEffectType.MANA_DISCOUNT:
            case SkillManager.eSkillEffectType.COST_SEARCH:
                _skillIconType = PrefabLoader.eCardSkillIconType.SPECIAL;
                break;
            // Any effect type missing from the lists above gets the ATTACK icon instead of
            // failing.
            default:
                _skillIconType = PrefabLoader.eCardSkillIconType.ATTACK;
                break;
        }
    }

    /// <summary>
    /// Looks the master record up on every call instead of caching it. The skill is chosen by
    /// effect type alone, so cards whose skills share an effect type get whatever SkillManager
    /// returns for that type.
    /// </summary>
    public ISkill GetSkill()
    {
        var skillMasterData = MasterDataManager.instance.GetMasterData<Skill_MasterData>().GetData(_skill_id);
        return SkillManager.instance.GetSkill(skillMasterData._skillEffectType);
    }
}
