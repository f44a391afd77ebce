/*
 * Shows a help screen with one button per help topic and paged help content managed by a
 * HelpContext. Initialize builds the buttons and their titles once. Open loads the help master
 * data and shows the pages for the selected topic, so SetHelpContext only works between Open and
 * Close. Up and down change the topic and reload its pages, and left and right page within the
 * topic. Close drops the master data and resets the selection to the first topic.
 */
using UnityEngine;
#pragma warning disable 1998


/// <summary>
/// ヘルプのメニュー
/// </summary>
public class HelpWindow_Menu : ButtonMenuBase
{
    [SerializeField]
    private GameObject _pageIconPrefab   = default;

    [SerializeField]
    private Transform _pageIconParent = default;


    private Help_MasterData _helpMasterData = null;
    private HelpContext _helpContext        = null;


    public override void Initialize()
    {
        base.Initialize();

        // The HelpContext works on the menu's second child object, and page icons are instantiated
        // from the prefab under _pageIconParent.
        _helpContext = new HelpContext(transform.GetChild(1).gameObject, _pageIconPrefab , _pageIconParent);

        _is_only_active = true;
        
        // Buttons are created here rather than in Open, so their number and titles are fixed when
        // the menu is initialized.
        InitialCreateButtons();
    }

    public override async Cysharp.Threading.Tasks.UniTask Open(bool is_wait_open = true)
    {
        // The data is fetched on every Open and released in Close, so SetHelpContext must not run
        // while the menu is closed.
        _helpMasterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Help_MasterData>();

        SetHelpContext();

        await base.Open();
    }

    public override void Execute()
    {
        InputExecute();
    }

    public override async Cysharp.Threading.Tasks.UniTask Close(bool is_wait_close = true)
    {
        _helpMasterData = null;
        // Resetting the index means the next Open always starts on the first help topic.
        _select_button_index = 0;


        await base.Close();
    }

    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL   ))
        {
            DoCancel();
            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW  ))
        {
            _helpContext.BackPage();
            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW ))
        {
            _helpContext.NextPage();
            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW    ))
        {
            // The selection moves first, so SetHelpContext reads the new index and loads that
            // topic's pages.
            SelectBackButton(SoundManager.eSEType.SELECT_01,false);

            SetHelpContext();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW  ))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01,false);

            SetHelpContext();
        }
    }

    protected override void DoCancel()
    {

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        _is_active = false;
    }

    private void SetHelpContext()
    {
        var helpDatas = _helpMasterData.GetDatas(_select_button_index);

        _helpContext.SetHelpData(helpDatas);
    }

    public void InitialCreateButtons()
    {
        // Each title entry in the help master data gets one button.
        int button_num = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Help_MasterData>().GetAllTitleDatas().Length;

        CreateButtons(button_num);

        for (int i = 0; i < button_num; i++)
        {
            // Title text comes from the language table by button index, so title i in the master
            // data and text entry i are expected to match.
            _buttons[i].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.HELP_TITLE_TEXT,i);
        }

    }

    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        // The help context is released before the base menu is torn down.
        _helpContext.Terminated();

        await base.Terminate();
    }
}
