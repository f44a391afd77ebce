/// <summary>
/// Holds one snapshot of a sneaking session's state. That covers player stats such as hp, cost and
/// gauges, the card deck and hand, enemy hp, ids, button ids and skill ids for weak, strong and
/// boss tiers, and stage and area settings. Values arrive by three paths: the constructor copies
/// them from a SneakingSaveData, ClearData resets them to start values, and SetData overwrites
/// every one from caller arguments. Each property has a private setter, so outside code can read
/// but not assign them. Nothing here checks array lengths or how the enemy arrays relate to one
/// another.
/// </summary>
public class SneakingData
{
    /// <summary>
    /// The parameter defaults to null, so new SneakingData() gives an empty state instead of
    /// failing; a non-null save object fills every property field by field.
    /// </summary>
    public SneakingData(SneakingSaveData sneakingSaveData = default)
    {
        if(sneakingSaveData != null)
        {
            _hp = sneakingSaveData._hp;
            _cost = sneakingSaveData._cost;
            _hide_gauge = sneakingSaveData._hide_gauge;
            _zp = sneakingSaveData._zp;
            // The stored int is taken as is, not passed through GrantBadStatus.eRestraintType as
            // SetData does, so any int value in the save is kept.
            _restraint_type_index = sneakingSaveData._restraint_type_index;
            _baste_level = sneakingSaveData._baste_level;
            _baste_experience = sneakingSaveData._baste_experience;
            _buff_effect_values = sneakingSaveData._buff_effect_values;
            _buff_turns = sneakingSaveData._buff_turns;
            _remaining_deck = sneakingSaveData._remaining_deck;
            _hand_cards = sneakingSaveData._hand_cards;
            _hand_card_cost_modifiers = sneakingSaveData._hand_card_cost_modifiers;
            _weak_enemy_hp = sneakingSaveData._weak_enemy_hp;
            _strong_enemy_hp = sneakingSaveData._strong_enemy_hp;
            _boss_hp = sneakingSaveData._boss_hp;
            // Save field names differ here: _weak_button_ids and _strong_button_ids feed
            // _weak_enemy_button_ids and _strong_enemy_button_ids.
            _weak_enemy_button_ids = sneakingSaveData._weak_button_ids;
            _strong_enemy_button_ids = sneakingSaveData._strong_button_ids;
            _boss_button_ids = sneakingSaveData._boss_button_ids;
            _weak_enemy_ids = sneakingSaveData._weak_enemy_ids;
            _strong_enemy_ids = sneakingSaveData._strong_enemy_ids;
            _boss_ids = sneakingSaveData._boss_ids;
            _areas_with_strong_enemies = sneakingSaveData._areas_with_strong_enemies;
            _areas_with_boss_enemies = sneakingSaveData._areas_with_boss_enemies;
            _encount_gauge = sneakingSaveData._encount_gauge;
            _weak_enemy_skill_ids = sneakingSaveData._weak_enemy_skill_ids;
            _strong_enemy_skill_ids = sneakingSaveData._strong_enemy_skill_ids;
            _boss_enemy_skill_ids = sneakingSaveData._boss_enemy_skill_ids;
            _current_stage_id = sneakingSaveData._current_stage_id;
            _player_core_area_id = sneakingSaveData._player_core_area_id;
            _aria_type_ids = sneakingSaveData._aria_type_ids;
            _is_boss_battle = sneakingSaveData._is_boss_battle;
            _is_already_restraint_talk_id = sneakingSaveData._is_already_restraint_talk_id;
            _add_trap_aria_turn_counter = sneakingSaveData._add_trap_aria_turn_counter;
            _add_heal_aria_turn_counter = sneakingSaveData._add_heal_aria_turn_counter;
            _stage_params = sneakingSaveData._stage_params;
            _is_memory = sneakingSaveData._is_memory;
        }
        else
        {
            // With no save, only the stage id is set, to the same -1 that ClearData uses. Every
            // other property keeps its language default: _hp and _cost are 0 here, not the 40 and
            // 10 that ClearData gives, flags are false and every array is null.
            _current_stage_id = -1;
        }
    }

    /// <summary>
    /// Private setters mean these values change only through the constructor, ClearData or SetData.
    /// </summary>
    public int _hp { get; private set; }
    public int _cost { get; private set; }
    public int _hide_gauge { get; private set; }
    public int _zp { get; private set; }
    /// <summary>
    /// Holds a GrantBadStatus.eRestraintType as its underlying int, cast in SetData.
    /// </summary>
    public int _restraint_type_index { get; private set; }
    public int[] _baste_level { get; private set; }
    public int[] _baste_experience { get; private set; }
    public float[] _buff_effect_values { get; private set; }
    public int[] _buff_turns { get; private set; }
    public int[] _remaining_deck { get; private set; }
    public int[] _hand_cards { get; private set; }
    public int[] _hand_card_cost_modifiers { get; private set; }
    public int[] _weak_enemy_hp { get; private set; }
    public int[] _strong_enemy_hp { get; private set; }
    public int[] _boss_hp { get; private set; }
    public int[] _weak_enemy_button_ids { get; private set; }
    public int[] _strong_enemy_button_ids { get; private set; }
    public int[] _boss_button_ids { get; private set; }
    public int[] _weak_enemy_ids { get; private set; }
    public int[] _strong_enemy_ids { get; private set; }
    public int[] _boss_ids { get; private set; }
    public int[] _areas_with_strong_enemies { get; private set; }
    public int[] _areas_with_boss_enemies { get; private set; }
    public int[] _weak_enemy_skill_ids { get; private set; }
    public int[] _strong_enemy_skill_ids { get; private set; }
    public int[] _boss_enemy_skill_ids { get; private set; }
    /// <summary>
    /// -1 is what both the save-less constructor and ClearData put here, so it is the state before
    /// any stage is set.
    /// </summary>
    public int _current_stage_id { get; private set; }
    public int _player_core_area_id { get; private set; }
    public int _encount_gauge { get; private set; }
    public int[] _aria_type_ids { get; private set; }
    public bool _is_boss_battle { get; private set; }
    public int[] _is_already_restraint_talk_id { get; private set; }
    public int _add_heal_aria_turn_counter { get; private set; }
    public int _add_trap_aria_turn_counter { get; private set; }
    public int[] _stage_params { get; private set; }
    public bool _is_memory { get; private set; }

    /// <summary>
    /// Resets the same instance in place to start values: hp 40, cost 10, stage -1, and the
    /// remaining counters, gauges and flags to 0 or false.
    /// </summary>
    public void ClearData()
    {
        _hp = 40;
        _cost = 10;
        _hide_gauge = 0;
        _zp = 0;
        _restraint_type_index = 0;
        // default for an int[] or float[] is null, so after ClearData every array property is null
        // and readers must check before indexing or reading Length.
        _baste_level = default;
        _baste_experience = default;
        _buff_effect_values = default;
        _buff_turns = default;

        _remaining_deck = default;
        _hand_cards = default;
        _hand_card_cost_modifiers = default;
        _weak_enemy_hp = default;
        _strong_enemy_hp = default;
        _boss_hp = default;
        _weak_enemy_button_ids = default;
        _strong_enemy_button_ids = default;
        _boss_button_ids = default;
        _weak_enemy_ids = default;
        _strong_enemy_ids = default;
        _boss_ids = default;
        _areas_with_strong_enemies = default;
        _areas_with_boss_enemies = default;
        _encount_gauge = 0;
        _weak_enemy_skill_ids = default;
        _strong_enemy_skill_ids = default;
        _boss_enemy_skill_ids = default;
        _current_stage_id = -1;
        _player_core_area_id = 0;
        _aria_type_ids = default;
        _is_boss_battle = false;
        _is_already_restraint_talk_id = default;
        _add_trap_aria_turn_counter = 0;
        _add_heal_aria_turn_counter = 0;
        _stage_params = default;
        _is_memory = false;
    }

    /// <summary>
    /// Overwrites every property at once; no argument is checked, so null or mismatched arrays are
    /// stored exactly as given.
    /// </summary>
    public void SetData(
        int hp
        , int cost
        , int hide_gauge
        , int zp
        , GrantBadStatus.eRestraintType restraintType
        , int[] baste_level
        , int[] baste_experience
        , float[] buff_effect_values
        , int[] buff_turns

        , int[] remaining_deck
        , int[] hand_cards
        , int[] hand_card_cost_modifiers
        , int[] weak_enemy_hp
        , int[] strong_enemy_hp
        , int[] boss_hp
        , int[] weak_enemy_button_ids
        , int[] strong_enemy_button_ids
        , int[] boss_button_ids
        , int[] weak_enemy_ids
        , int[] strong_enemy_ids
        , int[] boss_ids
        , int[] areas_with_strong_enemies
        , int[] areas_with_boss_enemies
        , int encount_gauge
        , int[] weak_enemy_skill_ids
        , int[] strong_enemy_skill_ids
        , int[] boss_enemy_skill_ids
        , int current_stage_id
        , int player_core_area_id
        , int[] aria_type_ids
        , bool is_boss_battle
        , int[] is_already_restraint_talk_id
        , int add_heal_aria_turn_counter
        , int add_trap_aria_turn_counter
        , int[] stage_params
        , bool is_memory
    )
    {
        _hp = hp;
        _cost = cost;
        _hide_gauge = hide_gauge;
        _zp = zp;
        // The enum is stored as its int value, which is the form the constructor reads back from
        // save data.
        _restraint_type_index = (int)restraintType;
        // Arrays are stored by reference, not copied, so later changes the caller makes to these
        // arrays show up in this object.
        _baste_level = baste_level;
        _baste_experience = baste_experience;
        _buff_effect_values = buff_effect_values;
        _buff_turns = buff_turns;
        _remaining_deck = remaining_deck;
        _hand_cards = hand_cards;
        _hand_card_cost_modifiers = hand_card_cost_modifiers;
        _weak_enemy_hp = weak_enemy_hp;
        _strong_enemy_hp = strong_enemy_hp;
        _boss_hp = boss_hp;
        _weak_enemy_button_ids = weak_enemy_button_ids;
        _strong_enemy_button_ids = strong_enemy_button_ids;
        _boss_button_ids = boss_button_ids;
        _weak_enemy_ids = weak_enemy_ids;
        _strong_enemy_ids = strong_enemy_ids;
        _boss_ids = boss_ids;
        _areas_with_strong_enemies = areas_with_strong_enemies;
        _areas_with_boss_enemies = areas_with_boss_enemies;
        _encount_gauge = encount_gauge;
        _weak_enemy_skill_ids = weak_enemy_skill_ids;
        _strong_enemy_skill_ids = strong_enemy_skill_ids;
        _boss_enemy_skill_ids = boss_enemy_skill_ids;
        _current_stage_id = current_stage_id;
        _player_core_area_id = player_core_area_id;
        _aria_type_ids = aria_type_ids;
        _is_boss_battle = is_boss_battle;
        _is_already_restraint_talk_id = is_already_restraint_talk_id;
        // The parameter list takes the heal counter before the trap counter, while these lines
        // assign trap first; each still lands in its matching property, but positional callers
        // must follow the parameter order.
        _add_trap_aria_turn_counter = add_trap_aria_turn_counter;
        _add_heal_aria_turn_counter = add_heal_aria_turn_counter;
        _stage_params = stage_params;
        _is_memory = is_memory;
    }
}
