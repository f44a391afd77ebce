/*
 * Debug screen for previewing the character sprite: each row holds an integer index for one field
 * of PlayerStateData. Left and right step the index between 0 and the row's _maxIndex entry, and
 * every accepted change rebuilds the state and sends it to PlayerSprite_Menu. The RESTRAINT_TYPE
 * row also sets the stage, because stage id = type / 2 is sent to StageManager. Changing that row
 * also reinitialises SpriteManager and reloads the character atlases for the new stage. Odd
 * restraint types cannot take the top restraint level. The BACK row responds only to decision,
 * which switches to the title part.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class DebugCharOperate_ButtonMenu : ButtonMenuBase
{
    //0-表示タイプ  1-Level  2-表情  3-頬  4-脱衣  5-int被弾  6-C被弾  7-V被弾  8-A被弾  9-int拘束痕  10-C拘束痕  11-猿轡  12-タトゥー

    private int[] _buttonItemIndex = new int[(int)eDebugCharButtonType.MAX];

    /// <summary>
    /// One label per row except BACK; Initialize takes each from the first child of the matching
    /// child of _buttonParentTr, so the hierarchy order must follow the enum order.
    /// </summary>
    private Text[] _buttonTexts = new Text[(int)eDebugCharButtonType.BACK];
    private PlayerSprite_Menu _playerSpriteMenu;

    /// <summary>
    /// Upper bound for each row in enum order, e.g. RESTRAINT_TYPE 13, RESTRAINT_LEVEL 2, FACE 14;
    /// its length matches _buttonTexts, and BACK has no entry.
    /// </summary>
    private int[] _maxIndex = { 13, 2, 14, 3, 2, 1, 1, 1, 1, 2, 2, 1, 3 };

    public override void Initialize()
    {
        //GameObjectからUI要素取得
        for (int i = 0; i < _buttonTexts.Length; i++)
        {
            _buttonTexts[i] = _buttonParentTr.GetChild(i).GetChild(0).GetComponent<Text>();
        }

        //ボタンのインデックスを初期化
        System.Array.Fill(_buttonItemIndex, 0);

        base.Initialize();
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        // Fetched on every Open, before UpdateDisplay uses it to draw the preview.
        _playerSpriteMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerSprite_Menu>();

        UpdateDisplay();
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
        //上
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);
            return;
        }

        //下
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);
            return;
        }

        //右
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            ChangeButtonItem(true);
            return;
        }

        //左
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            ChangeButtonItem(false);
            return;
        }

        //決定
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }
    }

    /// <summary>
    /// async void, so InputExecute returns before an atlas reload finishes; UpdateAtlas clears
    /// _is_active while it loads.
    /// </summary>
    private async void ChangeButtonItem(bool is_next)
    {
        eDebugCharButtonType selectKey = (eDebugCharButtonType)_select_button_index;

        // BACK has no index to change, and _maxIndex has no entry at its position.
        if(selectKey == eDebugCharButtonType.BACK)
        {
            return;
        }

        //ボタンのインデックスを対応して変更する
        if (is_next && _buttonItemIndex[_select_button_index] < _maxIndex[_select_button_index])
        {
            _buttonItemIndex[_select_button_index]++;
        }
        else if (!is_next && _buttonItemIndex[_select_button_index] > 0)
        {
            _buttonItemIndex[_select_button_index]--;
        }
        else
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        //レベル2がない部位にレベルがいかない用に処理
        if (selectKey == eDebugCharButtonType.RESTRAINT_LEVEL
            && _buttonItemIndex[_select_button_index] == _maxIndex[_select_button_index]
            && _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_TYPE] % 2 == 1)
        {
            _buttonItemIndex[_select_button_index]--;
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            return;
        }

        //レベル2がない部位に変えたときにLv2だった場合にレベル1に戻す
        if (selectKey == eDebugCharButtonType.RESTRAINT_TYPE
            && _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_TYPE] % 2 == 1
            && _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_LEVEL] == _maxIndex[(int)eDebugCharButtonType.RESTRAINT_LEVEL])
        {
            _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_LEVEL]--;
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        //ステージIDを対応させて変更
        int stageId = _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_TYPE] / 2;
        SingletonMonobehaviour<StageManager>.instance.SetStageId(stageId);

        //表示タイプ変更ボタンが押されたらアトラスを更新する
        if (selectKey == eDebugCharButtonType.RESTRAINT_TYPE)
        {
            // SpriteManager is reinitialised before the atlases for the new stage are loaded.
            SingletonMonobehaviour<SpriteManager>.instance.Initialize();

            await UpdateAtlas(_buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_TYPE]);
        }

        UpdateDisplay();
    }

    private async UniTask UpdateAtlas(int restraint_type_id)
    {
        // Each stage owns 12 consecutive atlas types after its offset; e.g. stage 2 has offset 24
        // and loads types 25 to 36 after CHAR_NONE.
        int stageId = restraint_type_id / 2;
        int stage_offset = stageId * 12;

        //立ち絵Atlasの参照を一度全削除し、リロードする
        for (int i = 0; i < 25; i++)
        {
            SingletonMonobehaviour<AtlasManager>.instance.Release((AtlasManager.eAtlasType)i);
        }

        _is_active = false;

        await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync(AtlasManager.eAtlasType.CHAR_NONE);
        for (int i = 1; i < 13; i++)
        {
            await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync((AtlasManager.eAtlasType)(stage_offset + i));
        }
        // _is_active is set again only after the last atlas has loaded.
        _is_active = true;
    }

    //ボタンに表示している現在のボタンインデックスのテキストを適応させる
    private void UpdateDisplay()
    {
        for (int i = 0; i < _buttonTexts.Length; i++)
        {
            //注意被弾タイプだけ数値ではない
            if (i == 0)
            {
                // Row 0 shows the restraint type's enum name; every other row shows its raw index.
                _buttonTexts[i].text = ((GrantBadStatus.eRestraintType)_buttonItemIndex[i]).ToString();
            }
            else
            {
                _buttonTexts[i].text = _buttonItemIndex[i].ToString();
            }
        }

        //状態データ生成
        PlayerStateData playerStateData = new PlayerStateData((GrantBadStatus.eRestraintType)(_buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_LEVEL] == 0 ? 14 : _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_TYPE]), _buttonItemIndex[(int)eDebugCharButtonType.RESTRAINT_LEVEL],
            _buttonItemIndex[(int)eDebugCharButtonType.FACE], _buttonItemIndex[(int)eDebugCharButtonType.CHEEK], _buttonItemIndex[(int)eDebugCharButtonType.UNDRESSING], _buttonItemIndex[(int)eDebugCharButtonType.N_DAMAGE],
            _buttonItemIndex[(int)eDebugCharButtonType.C_DAMAGE], _buttonItemIndex[(int)eDebugCharButtonType.V_DAMAGE], _buttonItemIndex[(int)eDebugCharButtonType.A_DAMAGE], _buttonItemIndex[(int)eDebugCharButtonType.N_SWELL],
            _buttonItemIndex[(int)eDebugCharButtonType.C_SWELL], _buttonItemIndex[(int)eDebugCharButtonType.MOUSE], _buttonItemIndex[(int)eDebugCharButtonType.TATTO], -1);

        _playerSpriteMenu.SetCharacterImage(playerStateData, true);
    }

    //決定時に行う固有処理 Backのみ
    protected override void DoDecision()
    {
        //戻るだったら
        if ((eDebugCharButtonType)_select_button_index == eDebugCharButtonType.BACK)
        {
            //タイトルへ戻る
            OpenTitlePartData titlePartData = new(false);
            // Only BACK reacts to decision; it switches to the title part with
            // OpenTitlePartData(false).
            SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TITLE, titlePartData);
        }
    }

    public override async UniTask Terminate()
    {
        await base.Terminate();
    }

    public enum eDebugCharButtonType
    {
        RESTRAINT_TYPE,
        RESTRAINT_LEVEL,
        FACE,
        CHEEK,
        UNDRESSING,
        N_DAMAGE,
        C_DAMAGE,
        V_DAMAGE,
        A_DAMAGE,
        N_SWELL,
        C_SWELL,
        MOUSE,
        TATTO,
        BACK,
        MAX,
    }
}
