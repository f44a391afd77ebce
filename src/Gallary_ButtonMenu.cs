/*
 * Lists gallery entries for seven stages as buttons, each with up to three preview images taken
 * from its first three children. Open refreshes every button from the user's record of stages
 * already lost, then runs the base open and sizes the selection frame. Arrow keys move the
 * selection. Decision on an enabled button plays a sound and switches to the lose part for that
 * stage, and cancel returns to the previous menu.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;

/// <summary>
/// ギャラリーメニュー
/// シーンを選択し、スクリーンショットと詳細を表示する画面へと遷移するメニュー。
/// </summary>
public class Gallary_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// ギャラリーに登録されているシーンの種類
    /// </summary>
    public enum eGarraryType
    {
        STAGE_1 = 0,
        STAGE_2,
        STAGE_3,
        STAGE_4,
        STAGE_5,
        STAGE_6,
        STAGE_7,
        MAX
    }

    /// <summary>
    /// ギャラリーのボタンのどの項目が有効か
    /// </summary>
    private bool[] _active_buttons = new bool[(int)eGarraryType.MAX];

    /// <summary>
    /// ギャラリーのボタンに使われるロードした画職を保持する変数
    /// </summary>
    private Image[] _buttonImages;
    /// <summary>
    /// One row per button, one column per preview child 0 to 2.
    /// </summary>
    private Image[,] _sceneImages;

    [SerializeField]
    private Color _invalidColor;

    public override void Initialize()
    {
        base.Initialize();

        // Sized by the button count, while the refresh loop runs over seven entries, so at least
        // seven buttons, each with three children, are required.
        _buttonImages = new Image[_buttons.Count];

        _sceneImages = new Image[_buttons.Count, 3];

        for(int i = 0; i < _buttonImages.Length; i++)
        {
            _buttonImages[i] = _buttons[i].GetComponent<Image>();
            _sceneImages[i,0] = _buttons[i].transform.GetChild(0).GetComponent<Image>();
            _sceneImages[i,1] = _buttons[i].transform.GetChild(1).GetComponent<Image>();
            _sceneImages[i,2] = _buttons[i].transform.GetChild(2).GetComponent<Image>();
        }
    }

    /// <summary>
    /// ギャラリーメニューを開く
    /// </summary>
    /// <returns></returns>
    public override async UniTask Open(bool is_wait_open = true)
    {
        // ギャラリーにシーンの追加
        UpdateGallaryButtons();

        // ボタン操作を有効に
        await base.Open(true);

        // Resizes the frame after opening so it matches the button selected on arrival.
        FocusButton();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    public override void Execute()
    {
        base.Execute();
        // Input runs after the base per-frame step.
        InputExecute();
    }

    private void InputExecute()
    {
        // The else-if chain handles at most one key per frame. Horizontal keys pass true and
        // vertical keys pass false as the second selection argument.
        if(MenuInput.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
            FocusButton();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
            FocusButton();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, false);
            FocusButton();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, false);
            FocusButton();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
    }

    protected override void DoDecision()
    {
        // _active_buttons is filled by UpdateGallaryButtons, so a disabled entry only plays the
        // cancel sound and the menu stays put.
        if(_active_buttons[_select_button_index])
        {
            SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);

            ChangeLosePart(_select_button_index);
        }
        else
        {
            SoundManager.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        }
    }

    protected override void DoCancel()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        MenuManager.instance.BackMenu(1);
    }

    public void FocusButton()
    {
        _buttonFrame.ChangeFrameSize(_buttonRectTransforms[_select_button_index].sizeDelta);
    }

    private void ChangeLosePart(int stageId)
    {
        // The button index doubles as the stage id, so button order has to match eGarraryType.
        OpenLosePartData openLosePartData = new OpenLosePartData(stageId, 1);
        PartController.instance.ChangePart(PartController.ePartType.LOSE, openLosePartData);
    }

    /// <summary>
    /// ギャラリーの参照更新
    /// ギャラリーメニューを開く直前に更新する。
    /// </summary>
    public void UpdateGallaryButtons()
    {
        // アクティブにするか、非アクティブにするか。
        bool is_valid = false;
        is_valid = true;

        // Read at indices up to seven, so the saved array must hold at least seven flags.
        bool[] already_lose_stages = GameDataManager.instance._userData._already_lose_stage;

        // どのシーンがアクティブで、どのシーンが非アクティブ化の確認を行うためのループ処理
        for (int i = 0; i < _active_buttons.Length; i++)
        {
            // シーンのアクティブ化の確認
            if (already_lose_stages[i])
            {
                // is_validは現状trueなので、最初のシーンのみ有効になる。
                if (is_valid == false || i == 0)
                {
                    // 指定されたシーンに対応したスプライトを取得する
                    int sceneId1 = 0;
                    int sceneId2 = 0;
                    // Default ids are the stage index times 100000 and that plus 1000, so stage 2
                    // uses 200000 and 201000.
                    sceneId1 = i * 100000;
                    sceneId2 = i * 100000 + 1000;
                    // Stages 5 and 6 use other offsets: stage 5 takes 500001 and 504000, and stage
                    // 6 takes 600001 and 602000.
                    if (i == 5)
                    {
                        sceneId1 = i * 100000 + 1;
                        sceneId2 = i * 100000 + 4000;
                    }
                    else if (i == 6)
                    {
                        sceneId1 = i * 100000 + 1;
                        sceneId2 = i * 100000 + 2000;
                    }

                    _sceneImages[i, 0].gameObject.SetActive(true);
                    _sceneImages[i, 0].sprite = SpriteManager.instance.GetSprite(sceneId1, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
                    _sceneImages[i, 1].gameObject.SetActive(true);
                    _sceneImages[i, 1].sprite = SpriteManager.instance.GetSprite(sceneId2, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
                    
                    // Only stages 4 and 6 show a third preview, 402000 and 603001; other enabled
                    // stages leave the third image as it was.
                    if(i == 4)
                    {
                        int sceneId3 = i * 100000 + 2000;
                        _sceneImages[i, 2].gameObject.SetActive(true);
                        _sceneImages[i, 2].sprite = SpriteManager.instance.GetSprite(sceneId3, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
                    }
                    else if(i == 6)
                    {
                        int sceneId3 = i * 100000 + 3000 + 1;
                        _sceneImages[i, 2].gameObject.SetActive(true);
                        _sceneImages[i, 2].sprite = SpriteManager.instance.GetSprite(sceneId3, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
                    }

                    _active_buttons[i] = true;
                    _buttonImages[i].color = Color.white;

                    // Skips the disabling block below, which both a false flag and a failed inner
                    // check fall through to.
                    continue;
                }
            }
            // 条件を満たさない場合非アクティブ化
            _sceneImages[i, 0].gameObject.SetActive(false);
            _sceneImages[i, 1].gameObject.SetActive(false);
            _sceneImages[i, 2].gameObject.SetActive(false);
            _active_buttons[i] = false;
            _buttonImages[i].color = _invalidColor;
        }
    }
}
