using System.Linq;

/// <summary>
/// The player in a stage run: position, hand and deck, cost, HP, ZP, hide gauge, bad states and
/// buffs. Built by AriaNodeManager.CreateMap, new (sneakingData null) or restored from a saved
/// run (what SneakingData holds; the hand itself is restored later by Sneaking_Part).
/// </summary>
public class PlayerCore : UnitCoreBase
{
    /// <summary>Character status id of the player; NarrowDataSneakingPart keeps it on every stage.</summary>
    public const int PLAYER_CHARACTER_ID = 0;

    /// <summary>Max HP when the character table has no row for the player (SneakingData.ClearData starts runs at 40).</summary>
    private const int DEFAULT_MAX_HP = 40;

    /// <summary>Cost cap, which is also the cost a new run starts with (SneakingData.ClearData: 10).</summary>
    private const int DEFAULT_MAX_COST = 10;

    /// <summary>Areas one move can reach before the MOVE buff</summary>
    private const int DEFAULT_MOVE_AMOUNT = 1;

    public HandCard _handCard { get; private set; }
    public Deck _deck { get; private set; }
    public AriaNode _playerAriaNode { get; private set; }
    public GrantBadStatus _grantBadStatus { get; private set; }
    public HideParam _hideParam { get; private set; }
    public ZStatus _zpStatus { get; private set; }
    public UnableActFlagStatus _unableActFlagStatus { get; private set; }

    public int cost { get; private set; }
    public int max_cost { get; private set; }

    private int _move_amount;
    /// <summary>Areas one move can reach, with the MOVE buff added.</summary>
    public int move_amount
    {
        get { return _grantBuff.ApplyBuffToValue(_move_amount, GrantBuff.eBuffType.MOVE); }
    }

    /// <summary>Set by DoDeath, so the defeat message is shown only once.</summary>
    public bool is_already_death { get; private set; }

    public PlayerCore(AriaNode ariaNode, SneakingData sneakingData)
    {
        _playerAriaNode = ariaNode;

        // デッキ
        var possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        int[] deck_cards = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids.ToArray();
        int[] remain_cards = (sneakingData != null && sneakingData._remaining_deck != null) ? sneakingData._remaining_deck.ToArray() : deck_cards.ToArray();
        _deck = new Deck(remain_cards, deck_cards);
        _handCard = new HandCard(_deck);

        // バフ
        int buff_count = (int)GrantBuff.eBuffType.MAX;
        if (sneakingData != null && sneakingData._buff_effect_values != null && sneakingData._buff_turns != null
            && sneakingData._buff_effect_values.Length >= buff_count && sneakingData._buff_turns.Length >= buff_count)
        {
            _grantBuff = new GrantBuff(sneakingData._buff_effect_values.ToArray(), sneakingData._buff_turns.ToArray());
        }
        else
        {
            _grantBuff = CreateEmptyGrantBuff();
        }

        // 状態異常 (levels, experiences and restraint device of a saved run)
        _grantBadStatus = new GrantBadStatus(sneakingData);
        _unableActFlagStatus = new UnableActFlagStatus(_grantBadStatus);

        // HP
        int max_hp = DEFAULT_MAX_HP;
        var playerStatusData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<CharacterStatus_MasterData>().GetData(PLAYER_CHARACTER_ID);
        if (playerStatusData != null && playerStatusData._hp > 0)
        {
            max_hp = playerStatusData._hp;
        }
        int hp = sneakingData != null ? sneakingData._hp : max_hp;
        hp = hp > max_hp ? max_hp : hp;
        _status = new UnitStatus(hp, max_hp);
        _damage = new PlayerDamage(this);
        is_already_death = sneakingData != null && hp <= 0;

        // コスト
        max_cost = DEFAULT_MAX_COST;
        cost = max_cost;
        if (sneakingData != null)
        {
            cost = 0;
            ChangeCost(-sneakingData._cost);
        }

        // 隠密度とZP
        _hideParam = new HideParam(sneakingData != null ? sneakingData._hide_gauge : 0);
        _zpStatus = new ZStatus(this, sneakingData != null ? sneakingData._zp : 0);

        _move_amount = DEFAULT_MOVE_AMOUNT;
    }

    /// <summary>
    /// Pays cost (a negative amount gains it). The result stays between 0 and max_cost.
    /// </summary>
    public void ChangeCost(int consume_cost)
    {
        int result = cost - consume_cost;
        if (result < 0) result = 0;
        if (result > max_cost) result = max_cost;
        cost = result;
    }

    public void SetPlayerAriaNode(AriaNode ariaNode)
    {
        _playerAriaNode = ariaNode;
    }

    /// <summary>Sets the move amount before the MOVE buff.</summary>
    public void SetMoveAmount(int move_amount)
    {
        _move_amount = move_amount;
    }

    /// <summary>Marks the defeat as already reported.</summary>
    public void SetAlreadyDeath()
    {
        is_already_death = true;
    }
}
