/*
 * Holds skill rows and finds them by id. For the sneaking part, narrowing reads the player's
 * current deck and adds the cards that deck skills create or rush-charge in. It then keeps the
 * skills those cards use, plus the skills whose id's hundreds digit names the stage. Deck edit
 * narrowing keeps ids of 35 and below.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Skill_MasterData : MasterData_Base
{
    public SkillData[] datas;

    [System.Serializable]
    public class SkillData
    {
        public int _id;
        public string _skill_name;
        public string _skill_name_en;
        public string _skill_name_zh;
        public string _text;
        public string _text_en;
        public string _text_zh;
        public int _skill_effect_id;
        public int _skill_se_id;
        public SkillManager.eSkillEffectType _skillEffectType;
        public ZStatus.eDamagePartType _damagePartsTypes;
        public int _parts_damage;
        public GrantBadStatus.eBadStateType _badStateType;
        public int _bad_state_damage;
        public int[] _effect_value;
        public int[] _param;
        public DirectionZDamageManager.eZDamageSneakingDirectionType _directionType;
        public BattleEnemy_Menu.eActionBubbleType _skillIconType;
    }

    /// <summary>
    /// スキルをidで検索して返す
    /// </summary>
    /// <param name="id">検索するid</param>
    /// <returns>検索結果、見つからなかったらnull</returns>
    public SkillData GetData(int id)
    {
        return datas.Where(x => x._id == id).FirstOrDefault();
    }

    /// <summary>
    /// スキルのデータを返す
    /// </summary>
    /// <returns>スキルのデータ</returns>
    public SkillData[] GetDatas()
    {
        // Returns the stored array itself, so writing into it changes this master data.
        return datas;
    }

    /// <summary>
    /// データ数を指定する
    /// </summary>
    /// <returns>指定したデータ数</returns>
    public int GetDataCount()
    {
        return datas.Length;
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとスニーキングパートに使うデータ以外を削除する
    /// </summary>
    /// <param name="stage_id">遊んでいるステージのid</param>
    public override void NarrowDataSneakingPart(int stage_id)
    {
        var possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        /* 現在デッキに入っているカードからスキルを更新する */
        var deckCards = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids.ToHashSet();
        var appearSkillCards = new HashSet<int>();
        foreach (var cardID in deckCards)
        {
            var card = SingletonMonobehaviour<CardManager>.instance.GetCard(cardID);
            var skillData = GetData(card._skill_id);
            // For these two effect types, _effect_value[0] holds another card id, and that card is
            // added so its skill survives narrowing. Only one level is followed: skills of the
            // added cards are not scanned.
            if (skillData._skillEffectType == SkillManager.eSkillEffectType.CREATE_CARD || skillData._skillEffectType == SkillManager.eSkillEffectType.RUSH_CHARGE)
            {
                appearSkillCards.Add(skillData._effect_value[0]);
            }
        }

        // Merging into the HashSet drops duplicates, so each card id is looked up once below.
        deckCards.UnionWith(appearSkillCards);

        var skill_ids = new List<int>();
        foreach (var card_id in deckCards)
        {
            skill_ids.Add(SingletonMonobehaviour<CardManager>.instance.GetCard(card_id)._skill_id);
        }
        // Skill id 999999 is kept alongside the deck's skills on every run.
        skill_ids.Add(999999);

        // Stage 99 is matched as stage 0 in the digit test below.
        stage_id = stage_id == 99 ? 0 : stage_id;
        // The hundreds digit of the id picks the stage, e.g. id 1203 gives 203/100 = 2 and is kept
        // for stage 2.
        var narrowed_datas = datas.Where(x => (x._id % 1000) / 100 == stage_id || skill_ids.Contains(x._id)).ToArray();
        datas = narrowed_datas;
    }

    /// <summary>
    /// 読み込んだマスターデータを入れると準備パートに使うデータ以外を削除する
    /// </summary>
    /// <param name="scenario_id">遊んでいるシナリオのid</param>
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとデッキ編集画面用以外のデータを削除する
    /// </summary>
    public override void NarrowDataDeckEdit()
    {
        var narrowed_datas = datas.Where(x => x._id <= 35).ToArray();
        datas = narrowed_datas;
    }
}
