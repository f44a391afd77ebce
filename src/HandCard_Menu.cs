/*
 * Animates the player's hand of cards as a row of at most eight UI slots. Initialize builds a
 * fixed pool of slot wrappers, and AddCards, RemoveCards and ClearCards move slots in and out of
 * an ordered in-use list. A slot counts as free while its canvas group alpha is zero. UpdateCost
 * and PlayCardWaitEffect read the player's hand through StageManager by index, so the in-use list
 * must stay in the same order as that hand. FocusOnCard raises one card, and SetOffCard returns a
 * card to its resting slot, while DeleteExcessCard shows discarded cards one at a time in a
 * separate slot. Initialize must run before any other call.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HandCard_Menu : MenuBase
{
    /// <summary>
    /// Base duration for the removal fade and for the focus rise; the card shift in RemoveCards
    /// takes 1.4 times this.
    /// </summary>
    [SerializeField] private float _fade_out_time = 0.2f;
    [SerializeField] private float _scale_up_time = 0.25f;
    /// <summary>
    /// Horizontal gap between neighbouring cards; a card at index n rests at x = (width + gap) * n.
    /// </summary>
    [SerializeField] private int _hand_card_distance_x = 0;
    /// <summary>
    /// Extra x offset for the discard slot, added after the seventh slot position.
    /// </summary>
    [SerializeField] private int _delete_excess_offset = 0;
    /// <summary>
    /// Width of the first card object, read in Initialize and used only for the slide distances in
    /// RemoveCards.
    /// </summary>
    private int _card_size = 0;

    [SerializeField] private GameObject[] _handCardSpritesObj = null;
    [SerializeField] private GameObject _deleteExcessCardSpriteObj = null;
    private HandCardSpriteData _deleteExcessCardSpriteData = null;
    private bool _is_delete_complete = true;
    /// <summary>
    /// Fixed pool of eight wrappers; Initialize fills it from the first eight entries of
    /// _handCardSpritesObj, so that array needs at least eight objects.
    /// </summary>
    private HandCardSpriteData[] _handCardSpriteDatas = new HandCardSpriteData[8] { null, null, null, null, null, null, null, null };
    /// <summary>
    /// Slots currently showing cards, in left-to-right order; list index i is also hand index i for
    /// cost lookups and removal ids.
    /// </summary>
    private List<HandCardSpriteData> _useHandCardSpriteDatas = new List<HandCardSpriteData>();
    /// <summary>
    /// Index into _useHandCardSpriteDatas of the raised card, or -1 when none is raised.
    /// </summary>
    private int _current_focus_card_index = -1;
    /// <summary>
    /// Kept so SetOffCard can complete the rise before it snaps the card back.
    /// </summary>
    private Tween _focusCardTween = null;

    public override void Initialize()
    {
        base.Initialize();

        // Wrapper i is bound to scene object i, so pool order follows the serialized array order.
        for (int i = 0; i < _handCardSpriteDatas.Length; i++)
            _handCardSpriteDatas[i] = new HandCardSpriteData(_handCardSpritesObj[i]);

        _deleteExcessCardSpriteData = new HandCardSpriteData(_deleteExcessCardSpriteObj);
        
        _card_size = (int)_handCardSpritesObj[0].GetComponent<RectTransform>().sizeDelta.x;
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        // Re-activates all card objects, because ClearCards deactivates them.
        for (int i = 0; i < _handCardSpritesObj.Length; i++)
            _handCardSpritesObj[i].gameObject.SetActive(true);
        await base.Open(is_wait_open);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    public override async UniTask Terminate()
    {
        // Clears the cards before the base teardown, so every slot is hidden and marked free.
        ClearCards();
        await base.Terminate();
    }

    /// <summary>
    /// 手札UIに対してカードを足す
    /// </summary>
    public async UniTask AddCards(Card[] addCards,float setting_speed)
    {
        // 要素数0ならそもそも早期リターンして何も実行しないようにする
        if (addCards.Length == 0) { return; }

        float speed = _scale_up_time;

        int add_card_number = addCards.Length;

        // Picks free slots (alpha 0) in pool order. If fewer are free than requested, Take returns
        // fewer, and the extra cards are skipped.
        HandCardSpriteData[] addCardSpriteDatanArray = _handCardSpriteDatas.Where(x => x._handCardSpriteCanvasGroup.alpha == 0f).Take(add_card_number).ToArray();

        // Count taken before the loop, so new cards are placed after the ones already shown.
        int use_card_number = _useHandCardSpriteDatas.Count;

        for (int i = 0; i < addCardSpriteDatanArray.Length; i++)
        {
            HandCardSpriteData addCardSpriteData = addCardSpriteDatanArray[i];

            Card card = addCards[i];

            Sprite frame_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            Sprite card_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            Sprite skill_icon_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            Sprite cost_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
            Sprite name_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);

            addCardSpriteData.SetUseValue(card_sprite, frame_sprite, skill_icon_sprite, cost_sprite, name_sprite);

            _useHandCardSpriteDatas.Add(addCardSpriteData);

            addCardSpriteData._handCardSpriteCanvasGroup.gameObject.SetActive(true);
            // Example: with 3 cards shown, width 100 and gap 10, the second new card (i = 1) goes
            // to x = 110 * 4 = 440.
            addCardSpriteData._handCardRectTransform.anchoredPosition = new Vector2((addCardSpriteData._handCardRectTransform.sizeDelta.x + _hand_card_distance_x) * (i + use_card_number), 0f);
            // Starts with zero width so the later scale to one looks like the card flipping open.
            addCardSpriteData._handCardRectTransform.localScale = new Vector3(0f, 1f, 1f);
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_PAPER);

        for (int i = 0; i < addCardSpriteDatanArray.Length; i++)
        {
            HandCardSpriteData addCardSpriteData = addCardSpriteDatanArray[i];
            addCardSpriteData._handCardSpriteCanvasGroup.alpha = 1f;
            // Puts the card at sibling position 6 so it draws above lower siblings while it grows.
            addCardSpriteData._handCardRectTransform.transform.SetSiblingIndex(6);
            // Only the last card's scale-up is awaited. Earlier cards grow alongside, so the
            // method returns once the final card has finished.
            if (i == addCardSpriteDatanArray.Length - 1)
                await UITween.DoScaleWait(addCardSpriteData._handCardRectTransform, Vector3.one, speed / setting_speed, Ease.OutSine);
            UITween.DoScale(addCardSpriteData._handCardRectTransform, Vector3.one, speed / setting_speed, Ease.OutSine);
        }

        // Refreshes costs after the new slots join the list, because discounts are applied by hand
        // index.
        UpdateCost();
    }

    public void UpdateCost()
    {
        for (int i = 0; i < _useHandCardSpriteDatas.Count; i++)
        {
            HandCardSpriteData handCardSpriteData = _useHandCardSpriteDatas[i];

            // Discount for hand index i; it assumes the hand and _useHandCardSpriteDatas have the
            // same length and order.
            int minus = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.minus_costs[i];

            int cost = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.GetCard(i)._card_cost - minus;

            Sprite apply_cost_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(cost, PrefabLoader.eSpriteAssetType.CARD_COST);

            handCardSpriteData._cardCostImage.sprite = apply_cost_sprite;
            // A positive discount tints the cost green, otherwise white. Example: cost 3 with
            // discount 1 shows the sprite for 2 in green.
            if (minus > 0)
                handCardSpriteData._cardCostImage.color = Color.green;
            else
                handCardSpriteData._cardCostImage.color = Color.white;
        }
    }

    /// <summary>
    /// 手札UIに対してカードを除外する
    /// </summary>
    public async UniTask RemoveCards(int[] remove_hand_card_ids, bool is_use_card, float setting_speed)
    {
        // Cleared here and set again only when the whole sequence completes; IsCompleteDeleteCards
        // reports it.
        _is_delete_complete = false;
        
        float speed = _fade_out_time;

        bool is_check_await = false;

        Sequence removeSequence = DOTween.Sequence();

        List<HandCardSpriteData> removeHandCardSpriteDatas = new List<HandCardSpriteData>();

        // Leftward shift per shown card, built up over all removed ids. The ids are indices into
        // the list as it stands before this call.
        int[] add_positions = new int[_useHandCardSpriteDatas.Count];
        for (int i = 0; i < remove_hand_card_ids.Length; i++)
        {
            HandCardSpriteData removeHandCardSpriteData = _useHandCardSpriteDatas[remove_hand_card_ids[i]];

            removeHandCardSpriteDatas.Add(removeHandCardSpriteData);

            int index = remove_hand_card_ids[i];
            // Every card to the right of a removed one slides left by one card step. Example: with
            // width 100 and gap 10, removing indices 1 and 3 shifts card 2 by 110 and card 4 by
            // 220.
            for (int j = 0; j < _useHandCardSpriteDatas.Count; j++)
            {
                if (index < j)
                    add_positions[j] += _hand_card_distance_x + _card_size;
            }

            // A single removal fades alone. With several removals, the first fade is appended and
            // the rest are joined, so all fade together.
            if (remove_hand_card_ids.Length == 1)
            {
                
                removeSequence.Append(UITween.DoFade(removeHandCardSpriteData._handCardSpriteCanvasGroup, 0f, speed / setting_speed, Ease.OutSine));

                if (is_use_card)
                {
                    // For a used card, the card is lifted 20 units at once and then rises a
                    // further 40 while it fades; only the single-card case gets this extra lift.
                    removeHandCardSpriteData._handCardRectTransform.anchoredPosition = removeHandCardSpriteData._handCardRectTransform.anchoredPosition + new Vector2(0, 20);
                    removeSequence.Join(removeHandCardSpriteData._handCardRectTransform.DOLocalMoveY(40f, speed / setting_speed).SetRelative());
                }
            }
            else
            {
                if (i == 0)
                {
                    removeSequence.Append(UITween.DoFade(removeHandCardSpriteData._handCardSpriteCanvasGroup, 0f, speed / setting_speed, Ease.OutSine));
                    
                    if (is_use_card)
                        removeSequence.Join(removeHandCardSpriteData._handCardRectTransform.DOLocalMoveY(40f, speed / setting_speed).SetRelative());
                }
                else
                {
                    removeSequence.Join(UITween.DoFade(removeHandCardSpriteData._handCardSpriteCanvasGroup, 0f, speed / setting_speed, Ease.OutSine));
                    
                    if (is_use_card)
                        removeSequence.Join(removeHandCardSpriteData._handCardRectTransform.DOLocalMoveY(40f, speed / setting_speed).SetRelative());
                }
            }
        }

        // Joins a slide for each remaining card that must close a gap. It lasts 1.4 times the
        // fade, so the sequence is as long as the slide whenever a card moves.
        for (int i = 0; i < add_positions.Length; i++)
        {
            int move_pos_x = add_positions[i];
            // Removed cards and cards with nothing to the left removed stay where they are.
            if (move_pos_x == 0 || remove_hand_card_ids.Contains(i))
                continue;
            Transform moveCard = _useHandCardSpriteDatas[i]._handCardSpriteCanvasGroup.gameObject.transform;
            removeSequence.Join(moveCard.DOLocalMoveX(-move_pos_x, speed * 1.4f / setting_speed).SetRelative());
        }

        // Sets a flag once two thirds of the sequence has elapsed, which lets the caller continue
        // before the slide finishes.
        removeSequence.OnUpdate(() =>
        {
            if (!is_check_await && removeSequence.ElapsedPercentage(true) >= 0.6666667f)
                is_check_await = true;
        });

        // The full finish is only reported through _is_delete_complete, not through the awaited
        // task.
        removeSequence.OnComplete(() =>
        {
            removeSequence.Kill(true);
            _is_delete_complete = true;
        });

        removeSequence.Play();

        // Returns at the two-thirds point, so callers needing the final layout must also poll
        // IsCompleteDeleteCards.
        await Utility.WaitGeneralProcess(() => is_check_await);

        // The removed slots leave the list only after the animation has started, so the ids above
        // index the original order. Their alpha keeps falling to 0, which frees them for AddCards.
        foreach (HandCardSpriteData removeHandCardSpriteData in removeHandCardSpriteDatas)
        {
            _useHandCardSpriteDatas.Remove(removeHandCardSpriteData);
        }
    }

    public void FocusOnCard(int button_index)
    {
        _current_focus_card_index = button_index;

        float scale_time = _fade_out_time;

        HandCardSpriteData focusCardData = _useHandCardSpriteDatas[_current_focus_card_index];

        for (int i = 0; i < _useHandCardSpriteDatas.Count; i++)
        {
            if (i != button_index)
            {
                // A y of 0 means the card is resting; any other value means it is still raised and
                // must be reset.
                float card_sizeY = _useHandCardSpriteDatas[i]._handCardRectTransform.anchoredPosition.y;

                // For resting cards this moves the focused card's sibling index step by step; the
                // final index is set right after the loop.
                if (card_sizeY == 0)
                    focusCardData._handCardRectTransform.transform.SetSiblingIndex(i);
                else
                    SetOffCard(i);
            }
        }

        // Draws the focused card above lower siblings.
        focusCardData._handCardRectTransform.transform.SetSiblingIndex(6);

        // Raises the card 20 units relative to its current height; SetOffCard completes this tween
        // before resetting the card.
        _focusCardTween = focusCardData._handCardRectTransform.DOLocalMoveY(20, scale_time).SetRelative();
    }

    public void FocusOffCard()
    {
        // Does nothing when no card is focused, because SetOffCard ignores -1.
        SetOffCard(_current_focus_card_index);
        _current_focus_card_index = -1;
    }

    private void SetOffCard(int card_index)
    {
        if (card_index == -1)
            return;

        if (card_index >= _useHandCardSpriteDatas.Count)
            return;

        // Completing the rise first lets the snap below set the final resting position; a running
        // relative tween would otherwise keep moving the card.
        if (_focusCardTween != null && _focusCardTween.IsActive())
            _focusCardTween.Complete();

        HandCardSpriteData setOffCardData = _useHandCardSpriteDatas[card_index];
        // Resets the card to its resting slot: x = (width + gap) * index and y = 0, the same
        // layout AddCards uses.
        setOffCardData._handCardRectTransform.anchoredPosition = new Vector2((setOffCardData._handCardRectTransform.sizeDelta.x + _hand_card_distance_x) * card_index, 0f);
        setOffCardData._handCardRectTransform.transform.SetSiblingIndex(card_index);
    }

    public void ClearCards()
    {
        // Hides every card object; Open turns them back on.
        for (int i = 0; i < _handCardSpritesObj.Length; i++)
            _handCardSpritesObj[i].gameObject.SetActive(false);

        for (int i = 0; i < _handCardSpriteDatas.Length; i++)
        {
            HandCardSpriteData handCardSpriteData = _handCardSpriteDatas[i];
            handCardSpriteData.SetUseValue(null, null, null, null, null);
            // Alpha 0 marks the slot as free for the next AddCards.
            handCardSpriteData._handCardSpriteCanvasGroup.alpha = 0f;
        }

        _useHandCardSpriteDatas.Clear();
    }

    public async UniTask DeleteExcessCard(Card[] deleteCards,float setting_speed)
    {
        // 要素数0ならそもそも早期リターンして何も実行しないようにする
        if (deleteCards.Length == 0) { return; }

        float add_speed = _scale_up_time;
        float delete_speed = _fade_out_time;

        int delete_card_count = deleteCards.Length;
        for (int i = 0; i < delete_card_count; i++)
        {
            // Each discarded card reuses the one discard slot, so they are shown in turn rather
            // than side by side.
            HandCardSpriteData addCardSpriteData = _deleteExcessCardSpriteData;

            Card card = deleteCards[i];

            Sprite card_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            Sprite frame_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            Sprite skill_icon_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            Sprite cost_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
            Sprite card_name_Sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);

            addCardSpriteData.SetUseValue(card_sprite, frame_sprite, skill_icon_sprite, cost_sprite, card_name_Sprite);

            addCardSpriteData._handCardSpriteCanvasGroup.gameObject.SetActive(true);
            // Example: width 100, gap 10 and offset 30 give x = 110 * 7 + 30 = 800.
            addCardSpriteData._handCardRectTransform.anchoredPosition = new Vector2((addCardSpriteData._handCardRectTransform.sizeDelta.x + _hand_card_distance_x) * 7f + _delete_excess_offset, 0f);
            addCardSpriteData._handCardRectTransform.localScale = new Vector3(0f, 1f, 1f);

            addCardSpriteData._handCardSpriteCanvasGroup.alpha = 1f;

            // Waits for the scale-up and then the fade-out before the next card, so the time taken
            // grows with the number of cards.
            await UITween.DoScaleWait(addCardSpriteData._handCardRectTransform, Vector3.one, add_speed / setting_speed, Ease.OutSine);
            await UITween.DoFadeWait(addCardSpriteData._handCardSpriteCanvasGroup, 0f, delete_speed / setting_speed, Ease.OutSine);
        }
    }

    public void PlayCardWaitEffect()
    {
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        BlukBlinkUI blukBlinkUI = SingletonMonobehaviour<BlukBlinkUI>.instance;

        // True when the controller does not report the ALL operation type, in which case every
        // card shows the unusable blink.
        bool condition = !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.IsOperate(DirectionPlayerBase.ePossibleOperateType.ALL);

        int use_card_count = _useHandCardSpriteDatas.Count;
        for (int i = 0; i < playerCore._handCard.cards_id.Count; i++)
        {
            // Stops at the number of shown slots, so hand cards without a slot get no effect.
            if (i == use_card_count)
                return;

            CanvasGroup onUseEffectImage = _useHandCardSpriteDatas[i]._onEffectImage;
            CanvasGroup offUseEffectImage = _useHandCardSpriteDatas[i]._offEffectImage;

            // A card is unusable when its discounted cost exceeds the player's cost. Example: cost
            // 3 with discount 1 against a cost of 1 gives 2 > 1, which is unusable.
            if (condition || playerCore._handCard.GetCard(i)._card_cost - playerCore._handCard.minus_costs[i] > playerCore.cost)
            {
                blukBlinkUI.RemoveBlinkImage(onUseEffectImage, BlukBlinkUI.eBlinkUIType.USE_BUTTON);
                blukBlinkUI.AddBlinkImage(offUseEffectImage, BlukBlinkUI.eBlinkUIType.NOT_USE_BUTTON);
            }
            else
            {
                blukBlinkUI.RemoveBlinkImage(offUseEffectImage, BlukBlinkUI.eBlinkUIType.NOT_USE_BUTTON);
                blukBlinkUI.AddBlinkImage(onUseEffectImage, BlukBlinkUI.eBlinkUIType.USE_BUTTON);
            }
        }
    }

    public bool IsCompleteDeleteCards()
    {
        return _is_delete_complete;
    }

    /// <summary>
    /// Holds the components of one card object so the menu can change its sprites, fade, position
    /// and blink images.
    /// </summary>
    public class HandCardSpriteData
    {
        public CanvasGroup _handCardSpriteCanvasGroup = null;
        public Image _cardImage = null;
        public Image _cardFrameImage = null;
        public Image _skillTypeImage = null;
        public Image _cardCostImage = null;
        public Image _cardNameImage = null;
        public RectTransform _handCardRectTransform = null;
        public CanvasGroup _onEffectImage = null;
        public CanvasGroup _offEffectImage = null;

        public HandCardSpriteData(GameObject handCardSpriteObj)
        {
            _handCardSpriteCanvasGroup = handCardSpriteObj.GetComponent<CanvasGroup>();
            _handCardRectTransform = handCardSpriteObj.GetComponent<RectTransform>();

            // The object must have its images as children 0 to 4 in this order: card, frame, skill
            // type, cost, name.
            _cardImage = handCardSpriteObj.transform.GetChild(0).GetComponent<Image>();
            _cardFrameImage = handCardSpriteObj.transform.GetChild(1).GetComponent<Image>();
            _skillTypeImage = handCardSpriteObj.transform.GetChild(2).GetComponent<Image>();
            _cardCostImage = handCardSpriteObj.transform.GetChild(3).GetComponent<Image>();
            _cardNameImage = handCardSpriteObj.transform.GetChild(4).GetComponent<Image>();
            
            // Child 5 must hold two children, the usable effect first and the unusable effect
            // second, each with a CanvasGroup.
            _onEffectImage = handCardSpriteObj.transform.GetChild(5).GetChild(0).GetComponent<CanvasGroup>();
            _offEffectImage = handCardSpriteObj.transform.GetChild(5).GetChild(1).GetComponent<CanvasGroup>();
        }

        public void SetUseValue(Sprite cardSprite, Sprite cardFrameSprite, Sprite skillTypeSprite, Sprite cardCostImage, Sprite cardNameImage)
        {
            _cardImage.sprite = cardSprite;
            _cardFrameImage.sprite = cardFrameSprite;
            _skillTypeImage.sprite = skillTypeSprite;
            _cardCostImage.sprite = cardCostImage;
            _cardNameImage.sprite = cardNameImage;
        }
    }
}
