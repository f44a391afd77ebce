/*
 * Title-screen button menu that reads the selected button index as an eTitleButtonType to choose
 * an action. Left and right move the selection, and cancel is handled by the base class. Decision
 * runs the action for the current button: start the talk part, open a check window, start dungeon
 * making, or hand control to the save slot menu. Initialize, Open and Close add nothing beyond the
 * base class.
 */
using UnityEngine;
#pragma warning disable 1998

/// <summary>
/// タイトルメニューで使うメニュー
/// </summary>
public class Home_Menu : ButtonMenuBase
{
    /// <summary>
    /// Values match button indexes in order, so buttons must be created in this order for
    /// DoDecision to run the right action.
    /// </summary>
    public enum eTitleButtonType
    {
        START_TALK = 0,
        TEST,
        DUNGEON_MAKE,
        TEST2,
        SAVE,
        MAX,

    }

    public override void Initialize()
    {
        base.Initialize();
    }


    public override async Cysharp.Threading.Tasks.UniTask Open(bool is_wait_open = true)
    {
        await base.Open();

    }

    public override void Execute()
    {
        InputExecute();
    }

    public override async Cysharp.Threading.Tasks.UniTask Close(bool is_wait_close = true)
    {
        await base.Close();

    }


    /// <summary>
    /// Only one input is handled per frame, checked in the order left, right, cancel, decision.
    /// </summary>
    private void InputExecute()
    {

        //ボタンの更新
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);

            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);

            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            //キャンセル先の更新

            DoCancel();
            return;

        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            //処理の確定
            DoDecision();

            return;
			
        }


    }

    //処理の確定
    protected override void DoDecision()
    {
        //そのボタンが持ってる固有の処理を実行
        switch ((eTitleButtonType)_select_button_index)
        {
            // The cast only works if button indexes follow the enum; an index with no case here,
            // such as TEST2, does nothing on decision.
            case eTitleButtonType.START_TALK:
            {
                StartTalkPart();                
            }
            break;

            case eTitleButtonType.TEST:
            {
                // Unlike the other actions, this one plays no decision sound here.
                DisplayCheckWindow();

            }
            break;
            case eTitleButtonType.DUNGEON_MAKE:
            {
                StartDungeonMake();
            }
            break;
            case eTitleButtonType.SAVE:
            {
                SavePlayerData();
            }
            break;
        
        }

    }

    protected override void DoCancel()
    {
        base.DoCancel();

    }

    private void StartTalkPart()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        // A talk part starts with these fixed open parameters; PartController takes over from
        // here.
        var talkPartOpenData = new TalkPartOpenData( 0, 0,null);

        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TALK,talkPartOpenData);
    }

    /// <summary>
    /// Runs as async void, so DoDecision returns at once while this waits for the check window to
    /// open and then close.
    /// </summary>
    private async void DisplayCheckWindow()
    {
        var decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();

        await decisionMenu.Open();
        
        await decisionMenu.WaitUntilClose();
    }

    private void StartDungeonMake()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        // The dungeon make part is started without any open data.
        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.DUNGEON_MAKE, null);
    }

    private async void SavePlayerData()
    {

        var selectSaveSlotMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectSaveSlot_Menu>();

        // Input is handed to the save slot menu before it opens; control is expected to return to
        // this menu through that menu.
        ChangeOperateMenu(selectSaveSlotMenu);

        await  selectSaveSlotMenu._Open(true);
    }


}
