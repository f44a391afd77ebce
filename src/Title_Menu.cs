/*
 * Drives the title screen's vertical button list and dispatches each choice: start a new game,
 * load from a save slot, open the gallery or settings, or quit. The selected index is compared to
 * eTitleButtonType values, so button order must match the enum. The selection frame is reparented
 * under the selected button on each change. The save key enters a debug part when the stored debug
 * code matches.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.IO;
using TMPro;

/// <summary>
/// このメニューを編集する場合は、
/// 必ず、TitleButtonDataScriptableObjectingも
/// 編集する必要がある。
/// </summary>
public class Title_Menu : ButtonMenuBase
{
    /// <summary>
    /// タイトルのボタンの種類
    /// </summary>
    public enum eTitleButtonType
    {
        START_GAME = 0,
        LOAD_GAME,
        GALLARY,
        SETTINGS,
        EXIT,
        MAX
    }

    /// <summary>
    /// Same object as _buttonFrame seen through its concrete type; Initialize fills it after the
    /// base setup.
    /// </summary>
    private SelectButtonFrame_PrepareMenu _selectButtonFramePrepareMenu;

    public override void Initialize()
    {
        base.Initialize();

        // The as cast gives null for any other frame type, and the reparenting calls below rely on
        // it, so the frame must be a SelectButtonFrame_PrepareMenu.
        _selectButtonFramePrepareMenu = _buttonFrame as SelectButtonFrame_PrepareMenu;
    }

    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// タイトルメニューを開く。
    /// </summary>
    /// <returns></returns>
    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(true);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    private void InputExecute()
    {
        // Only up and down move the selection, and the chain handles one key per frame.
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, false);
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, false);
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.SAVE))
        {
            // The debug part is entered only when the saved debug code equals the fixed string
            // here.
            if(GameDataManager.instance._userData._debug_code == "DEBUG_CODE_PLACEHOLDER")
            {
                DebugCharacterSpritePart();
            }
        }
    }

    protected override void DoDecision()
    {
        //  それぞれの項目に対する処置
        switch (_select_button_index)
        {
            //　ゲームをスタート
            case (int)eTitleButtonType.START_GAME:
                StartGame();
                break;
            // ロードしてからゲームスタート
            case (int)eTitleButtonType.LOAD_GAME:
                LoadGame();
                break;
            // ギャラリーを開く
            case (int)eTitleButtonType.GALLARY:
                OpenGallary();
                break;
            // システム系を開く
            case (int)eTitleButtonType.SETTINGS:
                OpenSettings();
                break;
            // ゲームを終了
            case (int)eTitleButtonType.EXIT:
                ExitGame();
                break;
            default:
                break;
        }
    }

    protected override void ChangeSelectButton()
    {
        int size = _buttons.Count;
        if (size == 0)
        {
            return;
        }

        // 選択されているボタンの番号が超過しないか確認して調節する
        if (_select_button_index < 0)
        {
            // Clamped, not wrapped: with five buttons, index -1 becomes 0 and index 5 becomes 4.
            _select_button_index = 0;
        }
        else if (_select_button_index >= size)
        {
            _select_button_index = size - 1;
        }

        // The frame is reparented under the chosen button before it is moved to Vector2.zero and
        // plays its effect.
        _selectButtonFramePrepareMenu.SetParentTr(_buttons[_select_button_index]);

        var rectTransform_selected = _buttonRectTransforms[_select_button_index];
        
        Vector2 promised_pos = Vector2.zero;

        if(_buttonFrame != null)
        {
            _buttonFrame.Move(promised_pos);
            _buttonFrame.DoEffect();
        }
    }

    protected override void InitializeButtonFrame(bool is_initial_select_botton = true)
    {
        base.InitializeButtonFrame(is_initial_select_botton);

        // Same reparenting as ChangeSelectButton, applied to the initial selection after the base
        // sets it up.
        _selectButtonFramePrepareMenu.SetParentTr(_buttons[_select_button_index]);

        // 選ばれているボタンのところに動かす
        Vector2 promised_pos = Vector2.zero;

        if(_buttonFrame != null)
        {
            _buttonFrame.Move(promised_pos);
            _buttonFrame.DoEffect();
        }
    }

    /// <summary>
    /// ゲームスタートボタンを押したときの処置
    /// </summary>
    private void StartGame()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        // A new game always loads the default save file under Application.dataPath before the talk
        // part starts.
        GameDataManager.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));

        int scenarioId = 3;
        int partId = 1;
        // The scenario 3, part 1 pair is fixed here, and the third argument is null.
        TalkPartOpenData openTalkPartData = new TalkPartOpenData(scenarioId, partId, null);
        PartController.instance.ChangePart(PartController.ePartType.TALK, openTalkPartData);
    }

    /// <summary>
    /// ロードして開始ボタンを押したときの処置
    /// </summary>
    private async void LoadGame()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        // ロード操作を行うスロットメニューを開く。
        SelectSaveSlot_Menu selectSlotMenu = MenuManager.instance.GetMenu<SelectSaveSlot_Menu>();
        // Operation is handed to the slot menu before it opens; because this method is async void,
        // DoDecision does not wait for it.
        ChangeOperateMenu(selectSlotMenu);
        await selectSlotMenu._Open(false);
    }

    /// <summary>
    /// ギャラリーを開くボタンを押したときの処置
    /// </summary>
    private async void OpenGallary()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        // 次に操作するメニューを開く
        Gallary_ButtonMenu gallaryMenu = MenuManager.instance.GetMenu<Gallary_ButtonMenu>();
        // Gallary_ButtonMenu refreshes its entries and sets its frame inside its own Open.
        await gallaryMenu.Open();
    }

    /// <summary>
    /// システムを開くボタンを押したときの処置
    /// </summary>
    private async void OpenSettings()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        SystemWindow_Menu systemWindow = MenuManager.instance.GetMenu<SystemWindow_Menu>();
        await systemWindow.Open(true);
        // Waits until the settings window's _is_active clears, then WaitUntilClose closes it.
        await systemWindow.WaitUntilClose();
    }

    private void DebugCharacterSpritePart()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        // Switches to the debug part with no open data.
        PartController.instance.ChangePart(PartController.ePartType.DEBUG_CHAR, null);
    }

    /// <summary>
    /// ゲームを終了するボタンを押したときの処置
    /// 終了時には基本的には自動で破棄生成操作を行うので、メニューの破棄や、
    /// シーンの破棄等は行わない。
    /// </summary>
    private void ExitGame()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }
    
    private void DefaultDataEncryptor()
    {
        SoundManager.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        // Loads the default data, saves user data, then writes the loaded player data to
        // Save/SaveData20 under Application.dataPath.
        var tmpDefault = Path.Combine(Application.dataPath, "Save/DefaultData");


        GameDataManager.instance.LoadPlayerData(tmpDefault);
        GameDataManager.instance.SaveUserData();
        
        var filename = "SaveData" + (20).ToString();

        var filePath = Path.Combine(Application.dataPath, "Save/" + filename);
        GameDataManager.instance.SavePlayerData(filePath);

    }
}
