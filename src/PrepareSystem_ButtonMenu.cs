/*
 * Handles the prepare scene's system menu, whose entries are save, load, difficulty and return to
 * title. Up and down step the selection, and cancel plays a sound and steps back one menu.
 * Decision plays the decision sound and then opens the matching submenu or confirmation. The
 * selected index is cast straight to ePrepareSystemButtonType, so the button list order must match
 * the enum order.
 */
using Cysharp.Threading.Tasks;

public class PrepareSystem_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// ボタンの定義
    /// </summary>
    public enum ePrepareSystemButtonType
    {
        SAVE_DATA,
        LOAD_DATA,
        DIFFICULTY,
        TITLE,
        MAX,
    }

    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// 操作制御
    /// </summary>
    void InputExecute()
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
            //戻る処理
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            // Steps back a single menu level.
            SingletonMonobehaviour<MenuManager>.instance.BackMenu(1);
        }

    }

    protected async override void DoDecision()
    {
        // 決定していずれかの部屋へ移動
        ePrepareSystemButtonType buttonType = (ePrepareSystemButtonType)_select_button_index;
        // The decision sound plays before the switch, for every index, including any index outside
        // the four cases.
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        switch (buttonType)
        {
            case ePrepareSystemButtonType.DIFFICULTY:
                // DoDecision waits here until the difficulty window has closed.
                await OpenDifficultyMenu();
                break;
            case ePrepareSystemButtonType.SAVE_DATA:
                // Not awaited: SaveLoadPlayerData is async void, so DoDecision returns while the
                // slot menu is still opening.
                SaveLoadPlayerData(is_save: true);
                break;
            case ePrepareSystemButtonType.LOAD_DATA:
                SaveLoadPlayerData(is_save: false);
                break;
            case ePrepareSystemButtonType.TITLE:
                await ChangeTitlePart();
                break;
        }

    }

    //****************************************************
    //                      他メニューの制御用
    //****************************************************
    /// <summary>
    /// 難易度設定のメニューを開く
    /// </summary>
    private async UniTask OpenDifficultyMenu()
    {
        // 確認メニュー表示
        DifficultWindow_Menu difficultyWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DifficultWindow_Menu>();
        await difficultyWindow.Open(true);
        // The value returned on close is ignored.
        await difficultyWindow.WaitUntilClose();

    }

    /// <summary>
    /// セーブデータの保存or読み込み
    /// </summary>
    private async void SaveLoadPlayerData(bool is_save)
    {
        // The same slot menu serves both modes; is_save picks between saving and loading.
        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectSaveSlot_Menu>()._Open(is_save);

    }

    /// <summary>
    /// タイトルパートへ変更する
    /// </summary>
    private async UniTask ChangeTitlePart()
    {
        // 確認メニュー表示
        CheckWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
        string text = SingletonMonobehaviour<LanguageManager>.instance.
            GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100015);
        await decisionMenu.Open(text);
        // Returns without changing part unless the player confirms.
        bool isSelectYes = await decisionMenu.WaitUntilClose();

        // キャンセルしたら終了
        if (!isSelectYes) { return; }

        // 遷移情報作成
        var part_data = new OpenTitlePartData(false);

        // パート変更
        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TITLE, part_data);

    }

}
