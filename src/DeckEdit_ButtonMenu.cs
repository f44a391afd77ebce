/*
 * Runs the deck edit screen's main command buttons: browsing owned cards, editing the deck list,
 * switching, copying and pasting decks, learning skills, sorting and leaving. The cursor index
 * doubles as an eDeckEditButtonType value, and after each move a frame is resized to the chosen
 * button using sizes recorded on open. The list, deck and slot commands hand control to a submenu.
 * Leaving is refused until the deck list menu reports a complete deck, and a copied deck is
 * dropped on leaving. UpdateDeckEditMenus is the shared path that switches the slot and rebuilds
 * both card lists.
 */
using System;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeckEdit_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// Order must match the buttons' order, since values are cast to and from _select_button_index;
    /// MAX is the button count used to size and fill _buttonSizes.
    /// </summary>
    public enum eDeckEditButtonType
    {
        POSSESSION_CARD,
        DECREASE_DECK,
        BACK,
        LEARN,
        COPY,
        PASTE,
        CHANGE_DECK,
        SORT_MENU,

        MAX,
    }

    private DecreaseDeck_ButtonMenu _decreaseDeckButtonMenu;
    private PossessionCard_ButtonMenu _possessionCardButtonMenu;
    private ChangeDeck_ButtonMenu _changeDeckButtonMenu;

    /// <summary>
    /// Card ids taken by COPY; null means nothing has been copied, which PASTE reports with a
    /// message.
    /// </summary>
    private int[] _copy_card_ids;
    /// <summary>
    /// Each button's sizeDelta, captured in Open so FocusButton can fit the frame to the selected
    /// button; needs at least MAX rect transforms.
    /// </summary>
    private Vector2[] _buttonSizes = new Vector2[(int)eDeckEditButtonType.MAX];

    [SerializeField] private Image[] _sortIconImages;

    public void SetClass(DecreaseDeck_ButtonMenu decreaseDeckButtonMenu, PossessionCard_ButtonMenu possessionCardButtonMenu, ChangeDeck_ButtonMenu changeDeckButtonMenu)
    {
        _decreaseDeckButtonMenu = decreaseDeckButtonMenu;
        _possessionCardButtonMenu = possessionCardButtonMenu;
        _changeDeckButtonMenu = changeDeckButtonMenu;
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
            // After every arrow move the frame is refit to the new selection.
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, true);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, false);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            FocusButton();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            // Cancel works in two steps: the first press only moves the cursor to BACK, and a
            // second press on BACK tries to leave.
            if (_select_button_index != (int)eDeckEditButtonType.BACK)
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
                _select_button_index = (int)eDeckEditButtonType.BACK;
                ChangeSelectButton();
                FocusButton();
            }
            else
            {
                DoCancel();
            }
        }
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(is_wait_open);
        // Sizes are recaptured on every open, after the base open, indexed 0 to MAX-1 to line up
        // with the enum.
        for (int i = 0; i < (int)eDeckEditButtonType.MAX; i++)
        {
            _buttonSizes[i] = _buttonRectTransforms[i].sizeDelta;
        }
        FocusButton();
    }

    protected override async void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        // Leaving needs exactly 30 cards; with fewer or more a message is shown and the screen
        // stays.
        if (!_decreaseDeckButtonMenu.IsCompleteDeckEdit())
        {
            DecisionWindow_Menu decisionWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            string text = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(100001);
            await decisionWindowMenu.Open(text);
            await decisionWindowMenu.WaitUntilClose();
            return;
        }

        _copy_card_ids = null;
        // BackMenu runs between BlackFeedIn and BlackFeedOut, each awaited, so each step starts
        // only after the one before completes.
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn();

        SingletonMonobehaviour<MenuManager>.instance.BackMenu(6);

        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut();
    }

    protected override async void DoDecision()
    {
        // Each case plays its own sound except BACK and LEARN, whose handlers play one themselves.
        eDeckEditButtonType select_type = (eDeckEditButtonType)_select_button_index;

        switch (select_type)
        {
            case eDeckEditButtonType.POSSESSION_CARD:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                PossessionCard_ButtonMenu possessionCardButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PossessionCard_ButtonMenu>();
                ChangeOperateMenu(possessionCardButtonMenu);
                break;
            case eDeckEditButtonType.DECREASE_DECK:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                DecreaseDeck_ButtonMenu decreaseDeck_ButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecreaseDeck_ButtonMenu>();
                ChangeOperateMenu(decreaseDeck_ButtonMenu);
                break;
            case eDeckEditButtonType.BACK:
                // Goes through the same sound and complete-deck check as leaving by cancel.
                DoCancel();
                break;
            case eDeckEditButtonType.CHANGE_DECK:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                ChangeDeck_ButtonMenu changeDeckButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<ChangeDeck_ButtonMenu>();
                ChangeOperateMenu(changeDeckButtonMenu);
                break;
            case eDeckEditButtonType.COPY:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                CopyCurrentDeck();
                break;
            case eDeckEditButtonType.PASTE:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                PasteDeck();
                break;
            case eDeckEditButtonType.LEARN:
                await OpenLearnMenu();
                break;
            case eDeckEditButtonType.SORT_MENU:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                SortFilter_Menu sortFilter_Menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SortFilter_Menu>();
                // Awaited, so this handler finishes only after the sort menu's Open completes.
                await sortFilter_Menu.Open();
                break;
        }
    }

    public override void Valid()
    {
        // Runs whenever this menu regains control, refitting the frame and refreshing the
        // owned-card buttons before the base call.
        FocusButton();
        _possessionCardButtonMenu.UpdateCardButton();
        base.Valid();
    }

    private void FocusButton()
    {
        _buttonFrame.ChangeFrameSize(_buttonSizes[_select_button_index]);
    }

    private async UniTask OpenLearnMenu()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn();

        // Both menus are opened with is_wait_open false; the back menu is then made invalid and
        // the skill menu valid, all before BlackFeedOut.
        LearnSkillBack_ButtonMenu learnSkillBackMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LearnSkillBack_ButtonMenu>();
        await learnSkillBackMenu.Open(false);
        learnSkillBackMenu.Invalid();

        LearnSkill_ButtonMenu learnSkillMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LearnSkill_ButtonMenu>();
        await learnSkillMenu.Open(false);
        learnSkillMenu.Valid();

        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut();
    }

    private async void CopyCurrentDeck()
    {
        PossessionCardData possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        // Takes the card ids of the slot in use; the message shows the slot 1-based, so slot 0
        // appears as 1.
        _copy_card_ids = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids;

        DecisionWindow_Menu decisionWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
        string text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100018, possessionCardData._use_deck_slot + 1);

        await decisionWindowMenu.Open(text);
        await decisionWindowMenu.WaitUntilClose();
    }

    private async void PasteDeck()
    {
        PossessionCardData possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        // With a copy, the player must confirm overwriting the slot in use, and declining changes
        // nothing; with no copy, a message is shown and nothing changes.
        if (_copy_card_ids != null)
        {
            CheckWindow_Menu checkWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            string text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100019, possessionCardData._use_deck_slot + 1);

            await checkWindowMenu.Open(text);
            if (!await checkWindowMenu.WaitUntilClose())
                return;
        }
        else
        {
            DecisionWindow_Menu decisionWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            string text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100020);

            await decisionWindowMenu.Open(text);
            await decisionWindowMenu.WaitUntilClose();
            return;
        }

        // The deck data is written before the lists are rebuilt because
        // DecreaseDeck_ButtonMenu.CreateButtons reads the deck from player data, not from its
        // argument.
        possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids = _copy_card_ids;
        int card_count = SingletonMonobehaviour<CardManager>.instance.GetCardCount();
        // Index list 0 to card_count-1 covering every card, e.g. 3 cards give {0, 1, 2}.
        int[] button_indices = new int[card_count];
        for (int i = 0; i < card_count; i++)
        {
            button_indices[i] = i;
        }
        _possessionCardButtonMenu.CreateCardButtons(button_indices);
        _decreaseDeckButtonMenu.CreateButtons(_copy_card_ids.Length);
    }

    /// <summary>
    /// Called by ChangeDeck_ButtonMenu on each cursor move: stores its selected index as the slot
    /// in use, then rebuilds the owned-card buttons and the deck buttons for that slot.
    /// </summary>
    public void UpdateDeckEditMenus()
    {
        PossessionCardData possessionCardData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData;
        possessionCardData._use_deck_slot = _changeDeckButtonMenu.select_button_index;

        //所持カードのカードボタン生成
        int card_count = SingletonMonobehaviour<CardManager>.instance.GetCardCount();
        int[] button_indices = new int[card_count];
        for (int i = 0; i < card_count; i++)
        {
            button_indices[i] = i;
        }
        _possessionCardButtonMenu.CreateCardButtons(button_indices);
        // The deck menu is rebuilt with the new slot's length, which replaces its card list and
        // resets its selection.
        int deck_length = possessionCardData._deckDatas[possessionCardData._use_deck_slot]._card_ids.Length;
        _decreaseDeckButtonMenu.CreateButtons(deck_length);
    }
}
