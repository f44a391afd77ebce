/*
 * Shows the skill tree as a grid of card buttons and lets the player spend experience to get up to
 * three copies of each card. Initialize builds the buttons and the arrows between them once. Each
 * Open refreshes the sprites, owned counts and lock state from master data and player data. While
 * this menu has focus, arrow keys move the selection and refresh the card text and experience
 * preview. Decision runs the purchase checks and dialogs. Cancel gives focus back to the menu
 * fetched from MenuManager on the first Open.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LearnSkill_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// Panel that shows the selected card's details; it is cleared on Close and set to null on Open
    /// and on Cancel.
    /// </summary>
    [SerializeField] private CardText_Menu _cardTextMenu = default;
    /// <summary>距離 </summary>
    [SerializeField] Vector2 _cardDistanceMas = new Vector2();
    /// <summary>矢印のプレハブ </summary>
    [SerializeField] GameObject _arrowPrefab = default;
    /// <summary>ボタンの有効状態 </summary>
    private bool[] _is_button_active;
    /// <summary>カード画像の配列</summary>
    private Image[] _cardImages;
    /// <summary>
    /// Frame images, tinted together with _cardImages by AnlockSkill; both arrays are sized in
    /// CreateButtons and filled in UpdateButtons.
    /// </summary>
    private Image[] _cardFrames;
    /// <summary>
    /// "×n" owned-count label of each button, taken from child 3 of the card image's parent.
    /// </summary>
    private TextMeshProUGUI[] _possessionCardText;
    /// <summary>
    /// Index 0 is the headline message, 1 the current experience, 2 the cost and 3 the experience
    /// left after buying; this layout is what UpdateExperienceText writes to.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] _experienceTexts = default;
    /// <summary>
    /// Fetched lazily on the first Open and given focus when Cancel is pressed.
    /// </summary>
    private LearnSkillBack_ButtonMenu _learnSkillBackButtonMenu;
    /// <summary> 未開放のカードの色</summary>
    [SerializeField] private Color _noPossessionColor = default;
    /// <summary>
    /// Original colour of _experienceTexts[3], stored so it can be restored after the text is
    /// turned red for a negative balance.
    /// </summary>
    private Color _experienceTextColor;

    public override void Initialize()
    {
        // Captured before any update can turn the text red, so the stored colour is the Inspector
        // colour.
        _experienceTextColor = _experienceTexts[3].color;
        // Starts at 1, so the headline text keeps its own spacing and only the number fields are
        // widened.
        for (int i = 1; i < _experienceTexts.Length; i++)
        {
            _experienceTexts[i].characterSpacing = 10;
        }
        base.Initialize();
        // Must run after base.Initialize, because it relies on the base CreateButtons(List) and
        // _buttonRectTransforms. The arrays it allocates are filled later by UpdateButtons on
        // Open.
        CreateButtons();
    }

    public override async UniTask Open(bool is_open_await = true)
    {
        if (_learnSkillBackButtonMenu == null)
        {
            _learnSkillBackButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LearnSkillBack_ButtonMenu>();
        }
        _cardTextMenu.SetCardData(null);
        // Refreshes sprites and lock state before the base Open makes the menu visible, so the old
        // state is never shown.
        UpdateButtons();
        UpdateExperienceText();
        await base.Open();
        MoveButton(false);
    }

    public override async UniTask Close(bool is_open_await = true)
    {
        _cardTextMenu.ClearCardData();
        await base.Close(is_open_await);
    }

    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// メニュー開始
    /// </summary>
    public override void Valid()
    {
        UpdateCardText();
        base.Valid();
    }

    /// <summary>
    /// 入力実行
    /// </summary>
    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            // Each direction moves the selection and then refreshes the detail panel and the cost
            // preview for the newly selected button.
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            UpdateCardText();
            UpdateExperienceText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            UpdateCardText();
            UpdateExperienceText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, true);
            UpdateCardText();
            UpdateExperienceText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, false);
            UpdateCardText();
            UpdateExperienceText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            // Drops focus and clears the card panel before handing focus to the back menu, so only
            // one menu handles input.
            Invalid();
            _cardTextMenu.SetCardData(null);
            _learnSkillBackButtonMenu.Valid();
        }
    }

    /// <summary>
    /// 決定
    /// </summary>
    protected override async void DoDecision()
    {
        base.DoDecision();

        // Master data is looked up by button index; the card id and owned count come from that
        // entry.
        SkillTree_MasterData.SkillTreeData skillTreeData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetData(_select_button_index);
        int card_id = skillTreeData._id;
       
        Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(card_id);
        PlayerData playerData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;
        int possession_card = playerData._possessionCardData._possession_cards[card_id];

        //解放されていない
        if (!_is_button_active[_select_button_index])
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100006);
            var decisionWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            await decisionWindow.Open(message);
            await decisionWindow.WaitUntilClose();
            return;
        }

        //全部習得済み
        if (possession_card >= 3)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 128, card._name);
            var decisionWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            await decisionWindow.Open(message);
            await decisionWindow.WaitUntilClose();
            return;
        }

        //経験足りない
        if (skillTreeData._need_experiences[possession_card] > playerData._possessionCardData._experience)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100005);
            var decisionWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            await decisionWindow.Open(message);
            await decisionWindow.WaitUntilClose();
            return;
        }



        //初回
        if (possession_card == 0)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 129, card._name);
            var cardAnlockWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            await cardAnlockWindow.Open(message);
            bool result = await cardAnlockWindow.WaitUntilClose();

            //解放
            if (result)
            {
                playerData._possessionCardData._possession_cards[card_id]++;
                _cardTextMenu.SetCardData(card);
            }
            //解放しない(キャンセル)
            else
            {
                return;
            }
        }
        else
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 130, card._name);
            var cardAnlockWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            await cardAnlockWindow.Open(message);
            bool result = await cardAnlockWindow.WaitUntilClose();

            //解放
            if (result)
            {
                playerData._possessionCardData._possession_cards[card_id]++;

            }
            //解放しない(キャンセル)
            else
            {
                return;
            }
        }
        
        //経験値消費
        playerData._possessionCardData.CalculateExp(-skillTreeData._need_experiences[possession_card]);
        UpdatePossessionCardText(_select_button_index);
        // Owning the card can satisfy other buttons' prerequisites, so lock state is recomputed
        // after every purchase.
        AnlockSkill();
        UpdateExperienceText();
    }

    private void CreateButtons()
    {
        //パラーメタを取得
        var skillTreeDatas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetAllDatas();
        List<Vector2> vecs = new List<Vector2>();

        int count = skillTreeDatas.Length;
        //ボタンの方を作る
        _cardImages = new Image[count];
        _cardFrames = new Image[count];
        _possessionCardText = new TextMeshProUGUI[count];
        for (int i = 0; i < count; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];
            // Vertical position is negated because UI y grows upward, so larger master-data rows
            // sit lower on screen.
            Vector2 buttonPos = _cardDistanceMas * new Vector2(skillTreeData._button_horizontal_pos, -skillTreeData._button_vertical_pos);
            vecs.Add(buttonPos);
        }
        //ボタンを作る
        CreateButtons(vecs);

        for (int i = 0; i < skillTreeDatas.Length; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];

            //矢印を作る
            for (int j = 0; j < skillTreeData._anlock_button_ids.Length; j++)
            {
                RectTransform parentRect = _buttonRectTransforms[i];
                RectTransform childRect = _buttonRectTransforms[skillTreeData._anlock_button_ids[j]];

                //終点は子供のボタンの下
                Vector3 childPos = new Vector3(childRect.anchoredPosition.x, childRect.anchoredPosition.y - childRect.sizeDelta.y / 2, 0);
                //始点は親のボタンの上
                //親と子供のx座標の位置が同じなら上の中
                Vector3 parentPos = Vector3.zero;
                // The arrow starts at the top centre when the two buttons share a column.
                // Otherwise it starts at the top corner on the prerequisite's side.
                if (childRect.anchoredPosition.x == parentRect.anchoredPosition.x)
                {
                    parentPos = new Vector3(parentRect.anchoredPosition.x, parentRect.anchoredPosition.y + parentRect.sizeDelta.y / 2, 0);
                }
                //親の方が左にある or 親の方が右にあるなら上の左端、又は右端
                else if (childRect.anchoredPosition.x < parentRect.anchoredPosition.x)
                {
                    parentPos = new Vector3(parentRect.anchoredPosition.x - parentRect.sizeDelta.x / 2, parentRect.anchoredPosition.y + parentRect.sizeDelta.y / 2, 0);
                }
                else
                {
                    parentPos = new Vector3(parentRect.anchoredPosition.x + parentRect.sizeDelta.x / 2, parentRect.anchoredPosition.y + parentRect.sizeDelta.y / 2, 0);
                }

                //ベクトルの向きと大きさ
                Vector3 vec = parentPos - childPos;
                //ベクトルの大きさ
                float length = vec.magnitude;

                RectTransform rect = Instantiate(_arrowPrefab, _buttonParentTr).GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(length, rect.sizeDelta.y);
                //回転
                float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
                rect.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                rect.anchoredPosition = (parentPos + childPos) / 2;
            }
        }
    }

    private void UpdateButtons()
    {
        //パラーメタを取得
        var skillTreeDatas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetAllDatas();

        int count = skillTreeDatas.Length;
        for (int i = 0; i < count; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];
            Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(skillTreeData._id);
            //データ
            Image[] _card_images = new Image[3];
            for (int j = 0; j < _card_images.Length; j++)
            {
                // Children 0–2 of each button are the card art, the frame and the skill-type icon.
                // Child 5 gets the cost sprite and child 6 the name sprite.
                _card_images[j] = _buttons[i].transform.GetChild(j).GetComponent<Image>();
            }
            Sprite card_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            Sprite card_frame_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            Sprite card_type_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            Sprite card_cost_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
            Sprite card_name_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);
            _card_images[0].sprite = card_sprite;
            _card_images[1].sprite = card_frame_sprite;
            _card_images[2].sprite = card_type_sprite;
            _buttons[i].transform.GetChild(5).GetComponent<Image>().sprite = card_cost_sprite;
            _cardImages[i] = _card_images[0];
            _cardFrames[i] = _card_images[1];
            _buttons[i].transform.GetChild(6).GetComponent<Image>().sprite = card_name_sprite;
            _possessionCardText[i] = _card_images[0].gameObject.transform.parent.GetChild(3).GetComponent<TextMeshProUGUI>();
            UpdatePossessionCardText(i);
        }

        // Allocated here because AnlockSkill sizes its loop by this array's length.
        _is_button_active = new bool[count];
        AnlockSkill();
    }


    /// <summary>
    /// スキル習得条件をクリアしたかを調べる
    /// </summary>
    private void AnlockSkill()
    {
        //パラーメタを取得
        var skillTreeDatas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetAllDatas();
        int[] possessionCards = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._possession_cards;
        int count = _is_button_active.Length;
        for (int i = 0; i < count; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];
            bool isAnlock = true;
            for (int j = 0; j < skillTreeData._anlock_button_ids.Length; j++)
            {
                // Prerequisites are button indices, so each one is mapped through master data to
                // its card id before the owned count is read.
                int cardID = skillTreeDatas[skillTreeData._anlock_button_ids[j]]._id;
                if (possessionCards[cardID] == 0)
                {
                    isAnlock = false;
                    break;
                }
            }
            _is_button_active[i] = isAnlock;
        }

        for (int i = 0; i < count; i++)
        {
            if (!_is_button_active[i])
            {
                _cardImages[i].color = _noPossessionColor;
                _cardFrames[i].color = _noPossessionColor;
            }
            else
            {
                _cardImages[i].color = Color.white;
                _cardFrames[i].color = Color.white;
            }
        }
    }

    private void UpdatePossessionCardText(int button_id)
    {
        int id = button_id;
        // The button index is used directly as the index into the owned-card array.
        _possessionCardText[id].text = "×" + SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._possession_cards[id];
    }

    private void UpdateCardText()
    {
        Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(_select_button_index);
        _cardTextMenu.SetCardData(card);
    }

    public override async UniTask Terminate()
    {
        await base.Terminate();
    }

    public void UpdateExperienceText()
    {
        string name = SingletonMonobehaviour<CardManager>.instance.GetCard(_select_button_index)._name;
        int card_count = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._possession_cards[_select_button_index];
        bool is_no_possession = card_count == 0;
        int need_exprerience = 0;
        var skillTreeData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetData(_select_button_index);
        // At three copies the cost stays 0, which triggers the "maximum" layout below. A
        // master-data cost of 0 shows the same layout.
        if (card_count < 3)
        {
            need_exprerience = skillTreeData._need_experiences[card_count];
        }
        int player_exprerience = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._experience;
        //最大なら
        if (need_exprerience == 0)
        {
            _experienceTexts[0].text = "";
            _experienceTexts[1].text = player_exprerience.ToString();
            _experienceTexts[2].text = "";
            _experienceTexts[3].text = player_exprerience.ToString();
        }
        //それ以外
        else
        {
            // Example: 50 experience and a cost of 80 give -30, and the remaining text turns red.
            int endExperience = player_exprerience - need_exprerience;
            _experienceTexts[1].text = player_exprerience.ToString();
            _experienceTexts[2].text = need_exprerience.ToString();
            _experienceTexts[3].text = endExperience.ToString();
            if (is_no_possession)
            {
                _experienceTexts[0].text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 133, name);
            }
            else
            {
                // Shows the number of the copy that would be bought next: owning 1 makes the
                // message refer to copy 2.
                int count = ++card_count;
                _experienceTexts[0].text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 131, count, name);
            }
            if (endExperience < 0)
            {
                _experienceTexts[3].color = Color.red;
            }
            else
            {
                _experienceTexts[3].color = _experienceTextColor;
            }
        }
    }
}
