/*
 * Tab version of the card-learning tree, used inside LearnSkill_TabMenu through ITabComponent. On
 * each Open it builds its buttons and arrows and then drops focus. The tab menu calls Valid to
 * give it focus and reads IsValid to decide whether to forward input to it. The purchase flow
 * matches the button menu: the lock, cap and experience checks, then a confirmation, then an
 * increment and a deduction. Refusals that fail the lock or experience check only play a sound,
 * and the dialog messages are built inline from the card name.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード習得 タブ
/// </summary>
public class LearnSkill_Tab : ButtonMenuBase, ITabComponent
{
    /// <summary>このタブをメニュー開始したかどうか</summary>
    private bool _is_valid_tab = false;

    /// <summary>距離 </summary>
    [SerializeField] Vector2 _cardDistanceMas = new Vector2();

    /// <summary>習得する職業</summary>
    [SerializeField] Card.eCardJobType _learnJobType = default;

    /// <summary>矢印のプレハブ </summary>
    [SerializeField] GameObject _arrowPrefab = default;

    /// <summary>ボタンの有効状態 </summary>
    private bool[] _is_button_active;

    /// <summary>カード画像の配列</summary>
    private Image[] _cardImages;

    private TextMeshProUGUI[] _possessionCardText;

    /// <summary>経験値</summary>
    [SerializeField] TextMeshProUGUI _experienceText = default;

    /// <summary>カードテキストメニュー</summary>
    [SerializeField] CardText_Menu _cardTextMenu = default;

    public override async UniTask Open(bool is_open_await = true)
    {
        // Rebuilds the buttons and arrows on every Open. The selection is then reset with
        // MoveButton, and Invalid leaves the tab unfocused until the tab menu calls Valid.
        CreateButtons();
        UpdateExperienceText();
        await base.Open();
        MoveButton(false);
        Invalid();
    }

    public override async UniTask Close(bool is_open_await = true)
    {
        await base.Close();
    }

    /// <summary>
    /// メニュー開始
    /// </summary>
    public override void Valid()
    {
        _is_valid_tab = true;
        UpdateCardText();
        base.Valid();
    }

    /// <summary>
    /// メニュー無効
    /// </summary>
    public override void Invalid()
    {
        _is_valid_tab = false;
        // Clears the detail panel whenever focus leaves, including on the Invalid at the end of
        // Open.
        _cardTextMenu.ClearCardData();
        base.Invalid();
    }

    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// 入力実行
    /// </summary>
    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            UpdateCardText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            UpdateCardText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, true);
            UpdateCardText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, false);
            UpdateCardText();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            // Only drops focus; the tab menu then handles input again because IsValid now returns
            // false.
            Invalid();
        }
    }

    /// <summary>
    /// 決定
    /// </summary>
    protected override async void DoDecision()
    {
        base.DoDecision();


        //解放されていない
        if (!_is_button_active[_select_button_index])
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        //スキルIDからボタンID取得
        SkillTree_MasterData.SkillTreeData skillTreeData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetData(_select_button_index);

        int card_id = skillTreeData._id;
        Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(card_id);
        PlayerData playerData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;
        int possession_card = playerData._possessionCardData._possession_cards[card_id];

        //全部習得済み
        if (possession_card >= 3)
        {
        
            string message = "既に" + card._name + "を最大数所持しています。";
            var decisionWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
            await decisionWindow.Open(message);
            await decisionWindow.WaitUntilClose();
            return;
        }

        //経験足りない
        if (skillTreeData._need_experiences[possession_card] > playerData._possessionCardData._experience)
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        //初回
        if (possession_card == 0)
        {
            string message = card._name + "をアンロックしますか。";
            var cardAnlockWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            await cardAnlockWindow.Open(message);
            bool result = await cardAnlockWindow.WaitUntilClose();

            //解放
            if (result)
            {
                playerData._possessionCardData._possession_cards[card_id] += 1;
            }
            //解放しない(キャンセル)
            else
            {
                return;
            }
        }
        else
        {
            string message = card._name + "を追加で取得しますか。";
            var cardAnlockWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            await cardAnlockWindow.Open(message);
            bool result = await cardAnlockWindow.WaitUntilClose();

            //解放
            if (result)
            {
                playerData._possessionCardData._possession_cards[card_id] += 1;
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
        AnlockSkill();
        UpdateExperienceText();
    }

    public bool IsValid()
    {
        return _is_valid_tab;
    }

    public void CreateButtons()
    {
        //パラーメタを取得
        var skillTreeDatas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<SkillTree_MasterData>().GetAllDatas();
        List<Vector2> vecs = new List<Vector2>();

        int count = skillTreeDatas.Length;
        //ボタンの方を作る
        _cardImages = new Image[count];
        _possessionCardText = new TextMeshProUGUI[count];
        for (int i = 0; i < count; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];
            // Vertical position is used unnegated here, unlike the button menu.
            Vector2 buttonPos = _cardDistanceMas * new Vector2(skillTreeData._button_horizontal_pos, skillTreeData._button_vertical_pos);
            vecs.Add(buttonPos);
        }
        //ボタンを作る
        CreateButtons(vecs);

        for (int i = 0; i < skillTreeDatas.Length; i++)
        {
            SkillTree_MasterData.SkillTreeData skillTreeData = skillTreeDatas[i];

            Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(skillTreeData._id);

            //カードをセット
            Image[] _card_images = new Image[3];
            for (int j = 0; j < _card_images.Length; j++)
            {
                _card_images[j] = _buttons[i].transform.GetChild(j).GetComponent<Image>();
            }
            Sprite card_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            Sprite card_frame_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            Sprite card_type_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            _card_images[0].sprite = card_sprite;
            _card_images[1].sprite = card_frame_sprite;
            _card_images[2].sprite = card_type_sprite;
            // Cost and name are written as text into children 5 and 6, not set as sprites.
            _buttons[i].transform.GetChild(5).GetComponent<TextMeshProUGUI>().text = card._card_cost.ToString();
            _cardImages[i] = _card_images[0];
            _buttons[i].transform.GetChild(6).GetComponent<TextMeshProUGUI>().text = card._name;

            //矢印を作る
            for (int j = 0; j < skillTreeData._anlock_button_ids.Length; j++)
            {
                RectTransform parentRect = _buttonRectTransforms[i];
                RectTransform childRect = _buttonRectTransforms[skillTreeData._anlock_button_ids[j]];

                //終点は子供のボタンの右
                Vector3 childPos = new Vector3(childRect.anchoredPosition.x + childRect.sizeDelta.x / 2, childRect.anchoredPosition.y, 0);
                //始点は親のボタンの左
                Vector3 parentPos = new Vector3(parentRect.anchoredPosition.x - parentRect.sizeDelta.x / 2, parentRect.anchoredPosition.y, 0);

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
            _possessionCardText[i] = _card_images[0].gameObject.transform.parent.GetChild(3).GetComponent<TextMeshProUGUI>();
            UpdatePossessionCardText(i);
        }

        // Allocated before AnlockSkill, which loops over its length; the image array was filled in
        // the loop above.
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
                // Locked cards are tinted black here.
                _cardImages[i].color = Color.black;
            }
            else
            {
                _cardImages[i].color = Color.white;
            }
        }
    }

    private void UpdatePossessionCardText(int button_id)
    {
        int id = button_id;
        _possessionCardText[button_id].text = "×" + SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._possession_cards[id];
    }

    private void UpdateExperienceText()
    {
        _experienceText.text = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._experience.ToString();
    }

    private void UpdateCardText()
    {
        int id = _select_button_index;
        Card card = SingletonMonobehaviour<CardManager>.instance.GetCard(id);
        _cardTextMenu.SetCardData(card);
    }
}
