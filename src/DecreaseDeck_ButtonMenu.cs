/*
 * Shows the deck being edited as a row of card buttons and keeps _card_ids in step with them,
 * index for index. CreateButtons reloads both from the player's slot in use, AddDeckCard and
 * RemoveDeckCard change them one card at a time, and SetDeck writes the list back to the player
 * data when the player cancels out. Moving the cursor shows that card in the card text menu, and
 * removing a card hands it back to the owned-card menu. A count against 30 is redrawn after each
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DecreaseDeck_ButtonMenu : ButtonMenuBase
{
    private PossessionCard_ButtonMenu _possessionCardMenu;
    private CardText_Menu _cardTextMenu;

    [SerializeField] private TextMeshProUGUI _deckNoText;
    /// <summary>
    /// Working copy of the deck; entry i is the card on button i. Edits stay here until SetDeck
    /// stores them.
    /// </summary>
    private List<int> _card_ids;
    [SerializeField] private TextMeshProUGUI _deckAmountText;

    public void SetClass(PossessionCard_ButtonMenu possessionCardMenu, CardText_Menu cardTextMenu)
    {
        _possessionCardMenu = possessionCardMenu;
        _cardTextMenu = cardTextMenu;
    }

    public List<int> card_ids
    {
        get
        {
            return _card_ids;
        }
    }

    private void SetDeckAmountText()
    {
        int card_ids_count = _card_ids.Count;

        // Uses one color below 30, another at exactly 30 and a third above, e.g. 28 cards show "28
        // /30" in the first color.
        if (card_ids_count < 30)
            _deckAmountText.text = "<color=#696969>" + _card_ids.Count.ToString() + "</color>" + " /" + 30.ToString();
        else if (card_ids_count == 30)
            _deckAmountText.text = "<color=#ffffff>" + _card_ids.Count.ToString() + "</color>" + " /" + 30.ToString();
        else
            _deckAmountText.text = "<color=#800000>" + _card_ids.Count.ToString() + "</color>" + " /" + 30.ToString();
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        PossessionCardData possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        int deck_length = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids.Length;
        // Buttons are built from the slot in use before the base open.
        CreateButtons(deck_length);
        await base.Open();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    public override void Execute()
    {
        base.Execute();
        InputExecute();
    }

    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, false);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, false);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
    }

    protected override void DoDecision()
    {
        // Deciding removes the selected card; on an empty deck only the cancel sound plays.
        if (_card_ids.Count > 0)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
            RemoveDeckCard(_select_button_index);
        }
        else
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        }
    }

    protected override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        _cardTextMenu.ClearCardData();
        // Edits are saved to the player data before control returns to the deck edit menu.
        SetDeck();
        DeckEdit_ButtonMenu deckEditMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_ButtonMenu>();
        ChangeOperateMenu(deckEditMenu);
        base.DoCancel();
    }

    protected override void ChangeSelectButton()
    {
        base.ChangeSelectButton();

        // Only an index inside the list updates the details; on an empty deck or a cursor past the
        // end, the previous details stay.
        if (_select_button_index >= 0 && _card_ids.Count > _select_button_index)
        {
            Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(_card_ids[_select_button_index]);
            _cardTextMenu.SetCardData(card);
        }
    }

    public override void CreateButtons(int button_count)
    {
        PossessionCardData possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        // The deck comes from player data, not the argument; button_count must not exceed its
        // length, since entries 0 to button_count-1 are read.
        int[] deck_card_ids = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids;

        base.CreateButtons(button_count);
        for (int i = 0; i < button_count; i++)
        {
            SetCardImage(deck_card_ids[i], i);
        }
        // Rebuilding from data discards any edits not yet stored by SetDeck.
        _card_ids = deck_card_ids.ToList();
        SetDeckAmountText();
        // Moved to the last sibling so the frame draws over the newly created buttons.
        _buttonFrame.transform.SetAsLastSibling();

        SetDeckNoText();

        // Selection restarts on the first card.
        _select_button_index = 0;
    }

    private void SetDeckNoText()
    {
        // Shown as the slot in use plus one, e.g. slot 0 shows 1.
        _deckNoText.text = (SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._use_deck_slot + 1).ToString();
    }

    private void SetCardImage(int card_id, int button_index)
    {
        Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(card_id);
        Image[] images = new Image[3];

        for(int i = 0; i < images.Length; i++)
        {
            // Children 0, 1 and 2 of the button hold the art, frame and skill type images, and 4
            // and 5 the cost and name; child 3 is not touched here.
            images[i] = _buttons[button_index].transform.GetChild(i).GetComponent<Image>();
        }

        Sprite cardImageSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
        Sprite cardjobImageSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
        Sprite skillTypeImageSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
        Sprite cardCostImageSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
        Sprite cardNameImageSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);

        images[0].sprite = cardImageSprite;
        images[1].sprite = cardjobImageSprite;
        images[2].sprite = skillTypeImageSprite;
        _buttons[button_index].transform.GetChild(4).GetComponent<Image>().sprite = cardCostImageSprite;
        _buttons[button_index].transform.GetChild(5).GetComponent<Image>().sprite = cardNameImageSprite;
    }

    public bool IsCompleteDeckEdit()
    {
        // Exactly 30; the deck edit menu's leave check rejects both fewer and more.
        return _card_ids.Count == 30;
    }

    public void AddDeckCard(int card_id)
    {
        // A card already in the deck is inserted at its first existing copy, keeping copies
        // together.
        int index = _card_ids.IndexOf(card_id);
        if (index == -1)
        {
            int cost = SingletonMonobehaviour<CardManager>.instance.GetCard(card_id)._card_cost;

            if (_card_ids.Count == 0)
                index = 0;
            // Otherwise it goes before the first card with a strictly higher cost, or at the end
            // if there is none. E.g. costs {1, 2, 2, 5} plus a cost 2 card give index 3, after the
            // existing 2s.
            for (int i = 0; i < _card_ids.Count; i++)
            {
                int _cost = SingletonMonobehaviour<CardManager>.instance.GetCard(_card_ids[i])._card_cost;
                if (cost < _cost)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
                index = _card_ids.Count;
        }

        // An insert at the end passes -1 to CreateButton instead of the index.
        if (index == _card_ids.Count)
            CreateButton(1, -1);
        else
            CreateButton(1, index);
        // No upper limit here: the list may pass 30, which the count color and the leave check
        // then reflect.
        _card_ids.Insert(index, card_id);
        SetCardImage(card_id, index);
        SetDeckAmountText();
        _buttonFrame.transform.SetAsLastSibling();
    }

    public void RemoveDeckCard(int select_button_index)
    {
        // The id is read before removal so it can be handed back to the owned-card menu.
        int remove_card_id = _card_ids[select_button_index];
        _card_ids.RemoveAt(select_button_index);
        SelectRemoveButton(new int[] { select_button_index });
        // Refreshes the card details for the selection after the removal.
        ChangeSelectButton();
        _possessionCardMenu.AddRemainCard(remove_card_id);
        SetDeckAmountText();
    }

    public void SetDeck()
    {
        SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData.SetDeckData(_card_ids.ToArray());
    }
}
