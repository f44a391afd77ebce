/*
 * Shows every card as a grid of buttons for deck building, each labelled with a remaining/owned
 * count, and moves picked cards into the deck held by DecreaseDeck_ButtonMenu. SetClass must wire
 * the deck, card text and sort/filter menus before Open, because Open, Close and the input
 * handlers use them. Open lists every card id, and CreateCardButtons filters and sorts them with
 * _currentSortFilterData and fills each button's sprites. UpdateCardButton then computes the
 * counts from the player's owned cards and the active deck slot. SortFilter_Menu later calls
 * ApplySortFilter to rebuild the list, and Close resets both menus' sort and filter settings.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PossessionCard_ButtonMenu : ButtonMenuBase
{
    DecreaseDeck_ButtonMenu _decreaseDeckMenu;
    CardText_Menu _cardTextMenu;
    SortFilter_Menu _sortFilterMenu;

    /// <summary>
    /// Tint for the icon and frame of cards the player owns none of; owned cards are drawn white
    /// instead.
    /// </summary>
    [SerializeField]
    Color _noPossessionColor;

    /// <summary>
    /// Card ids in display order after filtering and sorting; entry i belongs to _buttons[i] and
    /// _cardAmountDatas[i].
    /// </summary>
    int[] _card_ids;
    /// <summary>
    /// Per-button counts and images, kept parallel to _card_ids.
    /// </summary>
    public CardAmountData[] _cardAmountDatas;

    public void SetClass(DecreaseDeck_ButtonMenu decreaseDeckMenu, CardText_Menu cardTextMenu, SortFilter_Menu sortFilterMenu)
    {
        _decreaseDeckMenu = decreaseDeckMenu;
        _cardTextMenu = cardTextMenu;
        _sortFilterMenu = sortFilterMenu;
        // Gives SortFilter_Menu a back reference so its Apply step can call ApplySortFilter on
        // this menu.
        _sortFilterMenu.SetPossessionCardMenu(this); // SortFilterメニューにこのクラスの参照を渡す
    }
    public override async UniTask Open(bool is_wait_open = true)
    {
        //全部のカードを入れる
        //カード取得
        var cardM = SingletonMonobehaviour<CardManager>.instance;
        //カードの総数
        var cardCount = cardM.GetCardCount();

        //いっかい配列に入れる
        _card_ids = new int[cardCount];
        //カードデータ取得
        for (int i = 0; i < cardCount; i++)
        {
            // Card ids are taken as 0 to GetCardCount()-1, so 5 cards give 0,1,2,3,4 before
            // filtering.
            _card_ids[i] = i;
        }
        // SortFilterメニューから呼び出された場合にそなえて引数をいれた
        CreateCardButtons(_card_ids);

        //ここで非同期化を行う
        await base.Open();
    }
    public override async UniTask Close(bool is_wait_close = true)
    {
        // Resetting both the sort/filter menu's working data and this menu's applied data means
        // the next Open lists all cards again, ordered by cost.
        _sortFilterMenu.ResetSortFilter();
        _currentSortFilterData = new DeckCardSortFilterData();
        //ここで非同期化を行う
        await base.Close();
    }
    public override void Execute()
    {
        base.Execute();
        InputExecute();
    }
    /// <summary>
    /// Only the first matching key acts in a frame, checked in the order vertical, horizontal,
    /// decision, cancel. Up/down and left/right call the same selectors and differ only in the flag
    /// passed.
    /// </summary>
    void InputExecute()
    {

        //上下
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            //前の選択ボタンを選択する
            SelectBackButton(SoundManager.eSEType.SELECT_01, false);
            return;
        }
        // 下ボタンが押されたら次の選択ボタンを選択する
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, false);
            return;
        }

        //左右
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            //選択ボタンを右に動かす
            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }
        // 左ボタンが押されたら前の選択ボタンを選択する
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }

        //決定、キャンセル
        // 決定ボタンが押されたら選択中のカードをデッキに入れる
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }
        // キャンセルボタンが押されたら、デッキ編集メニューに戻す
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
            return;
        }
    }
    protected override void DoDecision()
    {
        // When the filter matches nothing there are no buttons, so _select_button_index has no
        // card to point at.
        if (_buttons.Count == 0)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }
        var card_id = _card_ids[_select_button_index];
        var card_data = _cardAmountDatas[_select_button_index];
        // A deck that already holds 60 or more cards takes no more; at 59 cards one more is still
        // accepted.
        if (_decreaseDeckMenu.card_ids.Count > 59)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }
        // Example: owning 3 copies with 1 in the deck leaves 2, so the press succeeds and the
        // button then reads 1/3; with 0 remaining the press only plays the cancel sound.
        if (card_data._remain_card_amount > 0)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
            // RemoveRemainCard takes the button position, while AddDeckCard takes the card id.
            RemoveRemainCard(_select_button_index);
            _decreaseDeckMenu.AddDeckCard(card_id);
            return;
        }
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
    }

    protected override void DoCancel()
    {
        // キャンセル SE を再生
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        // Clears the card text and refreshes the deck display before control returns to
        // DeckEdit_ButtonMenu.
        _cardTextMenu.ClearCardData();
        _decreaseDeckMenu.SetDeck();
        // デッキ編集メニューを開く
        var defaultMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_ButtonMenu>();
        //変更操作もとを変更する
        ChangeOperateMenu(defaultMenu);
        base.DoCancel();
    }
    protected override void ChangeSelectButton()
    {
        base.ChangeSelectButton();

        // Skipped for an empty list, since _card_ids has no entry at the selected index.
        if (_buttons.Count == 0)
        {
            return;
        }
        //カード情報を入れる
        var cardM = SingletonMonobehaviour<CardManager>.instance;
        //選択したCardのデータを送る
        var card = cardM.GetCard(_card_ids[_select_button_index]);
        _cardTextMenu.SetCardData(card);
    }
    /// <summary>
    /// Filters first, then sorts, then rebuilds every button, so callers may pass the ids in any
    /// order.
    /// </summary>
    public void CreateCardButtons(int[] card_ids) // SortFilterメニューから呼び出された場合にそなえて引数をいれた
    {

        //ソートをかける
        card_ids = FilterCard(card_ids, _currentSortFilterData); // filterData を渡す
        card_ids = SortCard(card_ids, _currentSortFilterData.CurrentSortType);
        _card_ids = card_ids;
        // ボタンの数
        int num = _card_ids.Length;
        // One button is made per remaining id. The child order read below (0 icon, 1 frame, 2
        // skill type, 3 count text, 4 cost, 5 name) has to match the button's hierarchy.
        base.CreateButtons(num);

        //ボタン更新
        //イメージ
        var player_data = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;

        var possession_card_data = player_data._possessionCardData;
        var possession_cards = possession_card_data._possession_cards;
        var use_deck_index = possession_card_data._use_deck_slot;
        var use_deck_data = possession_card_data._deckDatas[use_deck_index];
        var use_deck = use_deck_data._card_ids;


        //カードアイコンとフレーム保持変数を作る
        _cardAmountDatas = new CardAmountData[num];
        for (int i = 0; i < num; i++)
        {
            var card_id = _card_ids[i];
            // カード情報を入れる
            var cardM = SingletonMonobehaviour<CardManager>.instance;
            //選択したCardのデータを送る
            var card = cardM.GetCard(card_id);

            //微調整ができるようにめんどくささを残しておきましょ
            Image[] images = new Image[3];
            //カードアイコンComponent取得
            //カードフレームComponent取得
            //カードスキーマComponent取得
            for (int j = 0; j < images.Length; j++)
            {
                images[j] = _buttons[i].transform.GetChild(j).GetComponent<Image>();
            }

            //カードアイコンSprite取得
            var sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            //カードフレームSprite取得
            var card_frame_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            //カードスキーマSprite取得
            var card_skill_icon_type_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            //カードコストSprite取得
            var card_cost_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
            //カード名スプライト取得
            var card_name_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);

            //インデックス事に入れるスプライトを変える
            images[0].sprite = sprite;
            images[1].sprite = card_frame_sprite;
            images[2].sprite = card_skill_icon_type_sprite;
            _buttons[i].transform.GetChild(4).GetComponent<Image>().sprite = card_cost_sprite;
            _buttons[i].transform.GetChild(5).GetComponent<Image>().sprite = card_name_sprite;
            // Only the icon and frame images are kept, because UpdateCardAmount tints just those
            // two.
            _cardAmountDatas[i] = new CardAmountData(_buttons[i], images[0], images[1]);
        }
        // Counts are filled in only after every CardAmountData exists.
        UpdateCardButton();
        // Moving the selection frame to the last sibling draws it over the newly created buttons.
        _buttonFrame.transform.SetAsLastSibling();
        //選択してるボタンを入れる
        _select_button_index = 0;
    }
    public void UpdateCardButton()
    {
        var player_data = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;

        var possession_card_data = player_data._possessionCardData;
        var possession_cards = possession_card_data._possession_cards;
        var use_deck_index = possession_card_data._use_deck_slot;
        var use_deck_data = possession_card_data._deckDatas[use_deck_index];
        var use_deck = use_deck_data._card_ids.ToList();

        //カードアイコンとフレーム保持変数を作る
        for (int i = 0; i < _cardAmountDatas.Length; i++)
        {
            var card_id = _card_ids[i];

            // Remaining equals owned copies minus copies of that id in the active deck slot;
            // possession_cards is indexed by card id.
            _cardAmountDatas[i].UpdateCardAmount(card_id, possession_cards[card_id], use_deck.Where(x => x == card_id).Count(), _noPossessionColor);
        }
    }
    public void AddRemainCard(int card_id)
    {
        // Looked up by card id, so a card hidden by the current filter gets -1 and is ignored.
        var index = Array.IndexOf(_card_ids, card_id);
        if (index >= _cardAmountDatas.Length || index == -1)
        {
            return;
        }
        var card_amount_data = _cardAmountDatas[index];
        card_amount_data.SetReaminCardCount(true);
        card_amount_data.SetCardAmountText();
    }
    /// <summary>
    /// Takes a button position, not a card id, then lowers that button's remaining count by one and
    /// redraws its text.
    /// </summary>
    public void RemoveRemainCard(int select_button_index)
    {
        var index = Array.IndexOf(_card_ids, select_button_index);
        var card_amount_data = _cardAmountDatas[select_button_index];
        card_amount_data.SetReaminCardCount(false);
        card_amount_data.SetCardAmountText();
    }

    /// <summary>
    /// OrderBy is a stable sort, so cards with equal keys keep their filtered order; for ids 0,1,2
    /// with costs 3,1,3 the result is 1,0,2. Any other sort type returns the list unchanged.
    /// </summary>
    private int[] SortCard(int[] card_ids, DeckCardSortFilterData.eSortType sortType)
    {
        switch (sortType)
        {
            case DeckCardSortFilterData.eSortType.COST:
                return card_ids.OrderBy(x => SingletonMonobehaviour<CardManager>.instance.GetCard(x)._card_cost).ToArray();
            case DeckCardSortFilterData.eSortType.COLOR:
                return card_ids.OrderBy(x => SingletonMonobehaviour<CardManager>.instance.GetCard(x)._cardJobType).ToArray();
            case DeckCardSortFilterData.eSortType.EFFECT_TYPE:
                return card_ids.OrderBy(x => SingletonMonobehaviour<CardManager>.instance.GetCard(x)._skillIconType).ToArray();
        }
        return card_ids;
    }
    private int[] FilterCard(int[] card_ids, DeckCardSortFilterData filterData)
    {
        List<int> filtered = new();

        foreach (var id in card_ids)
        {
            var card = SingletonMonobehaviour<CardManager>.instance.GetCard(id);

            // An empty set places no limit on its category. Categories combine with AND and values
            // within one category with OR, so costs {2,3} with no colors or effects chosen keeps
            // every card of cost 2 or 3.
            bool matchesCost = filterData.SelectedCosts.Count == 0 || filterData.SelectedCosts.Contains(card._card_cost);
            // Job type and skill icon type are compared through casts to the filter enums, so
            // their numeric values must line up with those enums.
            bool matchesColor = filterData.SelectedColors.Count == 0 || filterData.SelectedColors.Contains((DeckCardSortFilterData.eCardColorType)card._cardJobType);
            bool matchesEffect = filterData.SelectedSkillEffects.Count == 0 || filterData.SelectedSkillEffects.Contains((DeckCardSortFilterData.eSkillEffectType)card._skillIconType);

            if (matchesCost && matchesColor && matchesEffect)
            {
                filtered.Add(id);
            }
        }

        return filtered.ToArray();
    }
    /// <summary>
    /// The settings last applied, which start with no filter and cost order.
    /// </summary>
    DeckCardSortFilterData _currentSortFilterData = new DeckCardSortFilterData();

    /// <summary>
    /// Starts again from every card id rather than the current list, so each apply replaces the
    /// previous filter instead of narrowing it further.
    /// </summary>
    public void ApplySortFilter(DeckCardSortFilterData newData)
    {
        _currentSortFilterData = newData;

        // カードID全件取得
        int cardCount = SingletonMonobehaviour<CardManager>.instance.GetCardCount();
        int[] allCardIds = new int[cardCount];
        for (int i = 0; i < cardCount; i++)
        {
            allCardIds[i] = i;
        }

        // フィルターとソートを適用して再作成
        CreateCardButtons(allCardIds);
    }

    /// <summary>
    /// Tracks, for one button, how many copies are owned and how many are still free to add, and
    /// shows them as remaining/owned.
    /// </summary>
    public class CardAmountData
    {
        public int _remain_card_amount;
        public int _possession_card_amount;
        public TextMeshProUGUI _cardAmountText;
        public Image _cardImage;
        public Image _cardFrame;


        public CardAmountData(GameObject buttonObj, Image cardImage, Image cardFrameImage)
        {
            _cardAmountText = buttonObj.transform.GetChild(3).GetComponent<TextMeshProUGUI>();
            _cardImage = cardImage;
            _cardFrame = cardFrameImage;
        }
        /// <summary>
        /// Changes only the remaining count by one and does not redraw it; callers follow up with
        /// SetCardAmountText.
        /// </summary>
        public void SetReaminCardCount(bool is_increase)
        {
            if (is_increase)
            {
                _remain_card_amount++;
            }
            else
            {
                _remain_card_amount--;
            }
        }

        public void UpdateCardAmount(int card_id, int possession_card_amount, int possession_card_in_deck, Color noPossessionColor)
        {
            _possession_card_amount = possession_card_amount;
            // Example: 3 owned with 1 in the deck gives 2 remaining, while 0 owned gives the
            // no-possession tint.
            _remain_card_amount = _possession_card_amount - possession_card_in_deck;
            if (_possession_card_amount == 0)
            {
                _cardImage.color = noPossessionColor;
                _cardFrame.color = noPossessionColor;
            }
            else
            {
                _cardImage.color = Color.white;
                _cardFrame.color = Color.white;
            }
            SetCardAmountText();
        }

        public void SetCardAmountText()
        {
            // Example: 2 remaining of 3 owned shows "2/3".
            _cardAmountText.text = _remain_card_amount.ToString() + "/" + _possession_card_amount.ToString();
        }

    }
}
