/*
 * Holds a snapshot of a stealth run for the save file: player stats, bad-state and buff arrays,
 * deck and hand contents, enemy data for each tier, the area layout and turn counters. SetSaveData
 * fills every field from a runtime SneakingData in one pass. PlayerSaveData calls it after
 * clearing that data when the current stage id is -1.
 */
using System;

/// <summary> ステルス中のセーブデータ </summary>
[Serializable]
public class SneakingSaveData : SaveData
{
    /// <summary> プレイヤーのHP </summary>
    public int _hp;

    /// <summary> プレイヤーのコスト </summary>
    public int _cost;

    /// <summary> 潜伏ゲージ</summary>
    public int _hide_gauge;

    /// <summary> ステルスポイント </summary>
    public int _zp;

    /// <summary> ゲームオーバー時など、失敗した拘束タイプ </summary>
    public int _restraint_type_index;

    /// <summary> 発情レベルデータ </summary>
    public int[] _baste_level;

    /// <summary> 発情經驗値データ </summary>
    public int[] _baste_experience;

    /// <summary> バフの効果値 </summary>
    public float[] _buff_effect_values;

    /// <summary> バフの継続ターン </summary>
    public int[] _buff_turns;

    /// <summary> 残りデッキの参照id </summary>
    public int[] _remaining_deck;

    /// <summary> ハンドカードの参照id </summary>
    public int[] _hand_cards;

    /// <summary> ハンドカードのコスト増減情報 </summary>
    public int[] _hand_card_cost_modifiers;

    /// <summary> 弱い敵のHP </summary>
    public int[] _weak_enemy_hp;

    /// <summary> 強い敵のHP </summary>
    public int[] _strong_enemy_hp;

    /// <summary> ボスのHP</summary>
    public int[] _boss_hp;

    /// <summary> 弱い敵のボタンID</summary>
    public int[] _weak_button_ids;

    /// <summary> 強い敵のボタンID</summary>
    public int[] _strong_button_ids;

    /// <summary> ボスのボタンID</summary>
    public int[] _boss_button_ids;

    /// <summary> 弱い敵のID </summary>
    public int[] _weak_enemy_ids;

    /// <summary> 強い敵のID</summary>
    public int[] _strong_enemy_ids;

    /// <summary> ボスのID</summary>
    public int[] _boss_ids;

    /// <summary> 強い敵がいるエリアのIDリスト</summary>
    public int[] _areas_with_strong_enemies;
    
    /// <summary> ボス敵がいるエリアのIDリスト</summary>
    public int[] _areas_with_boss_enemies;
    
    /// <summary> 弱い敵のスキルのIDリスト</summary>
    public int[] _weak_enemy_skill_ids;
   
    /// <summary> 強い敵のスキルのIDリスト</summary>
    public int[] _strong_enemy_skill_ids;
    
    /// <summary> ボス敵のスキルのIDリスト</summary>
    public int[] _boss_enemy_skill_ids;

    /// <summary> 現在のステージのID </summary>
    public int _current_stage_id;

    /// <summary> プレイヤーの居場所のID</summary>
    public int _player_core_area_id;

    /// <summary> 各エリアのタイプID</summary>
    public int[] _aria_type_ids;
    
    /// <summary> エンカウントゲージ</summary>
    public int _encount_gauge;
    
    /// <summary> ボス戦かどうか</summary>
    public bool _is_boss_battle;
    
    /// <summary> 拘束したボスの会話を見たかを記録しておく</summary>
    public int[] _is_already_restraint_talk_id;
    
    /// <summary> 回復エリア発動ターンを数えておく</summary>
    public int _add_heal_aria_turn_counter;
    
    /// <summary> 罠発動ターンを数えておく</summary>
    public int _add_trap_aria_turn_counter;

    /// <summary> ステージ毎パラメータ保存用</summary>
    public int[] _stage_params;
    
    /// <summary> 回想フラグ</summary>
    public bool _is_memory;

    /// <summary>
    /// Each field is a direct assignment. Array fields take the source's array reference, so any
    /// change made to those arrays on the SneakingData side before serialization also appears in
    /// the saved copy.
    /// </summary>
    public void SetSaveData(SneakingData sneakingData)
    {
        _hp = sneakingData._hp;
        _cost = sneakingData._cost;
        _hide_gauge = sneakingData._hide_gauge;
        _zp = sneakingData._zp;
        _restraint_type_index = sneakingData._restraint_type_index;
        // Bad-state level and experience are kept as separate arrays, as are buff effect values
        // and buff turns. The save keeps whatever lengths the source arrays have.
        _baste_level = sneakingData._baste_level;
        _baste_experience = sneakingData._baste_experience;
        _buff_effect_values = sneakingData._buff_effect_values;
        _buff_turns = sneakingData._buff_turns;
        _remaining_deck = sneakingData._remaining_deck;
        _hand_cards = sneakingData._hand_cards;
        // The per-card cost modifiers are saved next to _hand_cards, and each is taken straight
        // from the source.
        _hand_card_cost_modifiers = sneakingData._hand_card_cost_modifiers;
        _weak_enemy_hp = sneakingData._weak_enemy_hp;
        _strong_enemy_hp = sneakingData._strong_enemy_hp;
        _boss_hp = sneakingData._boss_hp;
        // The button id fields drop "enemy" from the source names: _weak_enemy_button_ids maps to
        // _weak_button_ids, and _strong_enemy_button_ids maps to _strong_button_ids.
        _weak_button_ids = sneakingData._weak_enemy_button_ids;
        _strong_button_ids = sneakingData._strong_enemy_button_ids;
        _boss_button_ids = sneakingData._boss_button_ids;
        _weak_enemy_ids = sneakingData._weak_enemy_ids;
        _strong_enemy_ids = sneakingData._strong_enemy_ids;
        _boss_ids = sneakingData._boss_ids;
        _areas_with_strong_enemies = sneakingData._areas_with_strong_enemies;
        _areas_with_boss_enemies = sneakingData._areas_with_boss_enemies;
        // _encount_gauge is assigned out of declaration order; the order of assignments has no
        // effect on the result.
        _encount_gauge = sneakingData._encount_gauge;
        _weak_enemy_skill_ids = sneakingData._weak_enemy_skill_ids;
        _strong_enemy_skill_ids = sneakingData._strong_enemy_skill_ids;
        _boss_enemy_skill_ids = sneakingData._boss_enemy_skill_ids;
        _current_stage_id = sneakingData._current_stage_id;
        _player_core_area_id = sneakingData._player_core_area_id;
        _aria_type_ids = sneakingData._aria_type_ids;
        _is_boss_battle = sneakingData._is_boss_battle;
        _is_already_restraint_talk_id = sneakingData._is_already_restraint_talk_id;
        _add_heal_aria_turn_counter = sneakingData._add_heal_aria_turn_counter;
        _add_trap_aria_turn_counter = sneakingData._add_trap_aria_turn_counter;
        _stage_params = sneakingData._stage_params;
        // _is_memory is copied as is, and no field is validated or range-checked in this method.
        _is_memory = sneakingData._is_memory;
    }
}
