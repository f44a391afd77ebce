/*
 * Lets the player pick which deck slot is in use from a vertical list of buttons, drawing the
 * chosen one in white and the rest in gray. Each cursor move is passed straight to the deck edit
 * menu, which writes the new slot into the player data and rebuilds its card lists, so the switch
 * takes effect before any decision. Decision and cancel both just hand control back to the deck
 * edit menu, differing only in the sound. Initialize must run before Open, because the highlight
 * arrays are built there.
 */
using System;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeDeck_ButtonMenu : ButtonMenuBase
{
    private DeckEdit_ButtonMenu _deckEditButtonMenu;

    private Image[] _buttonImages;
    private TextMeshProUGUI[] _buttonTexts;

    public override void Initialize()
    {
        base.Initialize();
        _buttonImages = new Image[_buttons.Count];
        _buttonTexts = new TextMeshProUGUI[_buttons.Count];
        for (int i = 0; i < _buttonImages.Length; i++)
        {
            // Each button is expected to carry an Image itself and to have its label text on its
            // first child.
            _buttonImages[i] = _buttons[i].GetComponent<Image>();
            _buttonTexts[i] = _buttons[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        }
    }

    public void SetClass(DeckEdit_ButtonMenu deckEditButtonMenu)
    {
        _deckEditButtonMenu = deckEditButtonMenu;
    }

    public override async UniTask Open(bool is_wait_close = true)
    {
        await base.Open();
        // The cursor is placed on the slot currently in use and the highlight redrawn to match it.
        _select_button_index = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._use_deck_slot;
        ActiveButtonDisplay();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    public override void Valid()
    {
        // Resynced before base.Valid so the cursor matches the stored slot whenever this menu
        // regains control.
        _select_button_index = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._use_deck_slot;
        base.Valid();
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
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        DeckEdit_ButtonMenu deckEditMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_ButtonMenu>();
        // The slot was already applied on each cursor move, so deciding only returns to the deck
        // edit menu, just like cancel apart from the sound.
        ChangeOperateMenu(deckEditMenu);
        base.DoCancel();
    }

    protected override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        DeckEdit_ButtonMenu deckEditMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_ButtonMenu>();
        ChangeOperateMenu(deckEditMenu);
        base.DoCancel();
    }

    protected override void ChangeSelectButton()
    {
        base.ChangeSelectButton();
        // Rebuilds the deck edit views for the newly selected slot, which UpdateDeckEditMenus
        // takes from this menu's select_button_index.
        _deckEditButtonMenu.UpdateDeckEditMenus();
        ActiveButtonDisplay();
    }

    private void ActiveButtonDisplay()
    {
        for (int i = 0; i < _buttonImages.Length; i++)
        {
            Image buttonImage = _buttonImages[i];
            TextMeshProUGUI buttonText = _buttonTexts[i];
            if (_select_button_index == i)
            {
                buttonImage.color = Color.white;
                buttonText.color = Color.white;
            }
            else
            {
                buttonImage.color = Color.gray;
                buttonText.color = Color.gray;
            }
        }
    }
}
