/*
 * Lose part and its open argument. Open records the loss for the stage and saves, loads the lose
 * master data, and requests sprites for the CHANGE_SPRITE actions. It then opens the talk, sprite,
 * guide and lose menus, wires a DirectionDisplayEffectProgress into LoseDirectionPlayController,
 * and builds the talk direction. Each frame, Execute handles cancel to toggle the text box, save
 * to offer a skip, and tab to change speed, and otherwise advances the direction until none
 * remains. ChangePart then goes to the prepare part or the title, depending on the back index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lose_Part.ChangePart reads the back index: 0 goes to PREPARE, 1 goes to TITLE.
/// </summary>
public class OpenLosePartData : PartOpenData
{
    public OpenLosePartData(int stage_id, int back_index)   
    {
        _stage_id = stage_id;
        _back_index = back_index;
    }

    public int _stage_id { get; private set; }
    public int _back_index { get; private set; }
}
/// <summary>
/// 負けパート
/// </summary>
public class Lose_Part : PartBase
{
    /// <summary>
    /// Built fresh in each Open and set to null in Terminate.
    /// </summary>
    private LoseTalkEvent _loseTalkEvent;

    /// <summary>
    /// 0 leads to PREPARE and 1 to TITLE. Any other value makes ChangePart do nothing.
    /// </summary>
    private int _back_index;

    /// <summary>
    /// Kept so that Execute can toggle and query the text box every frame.
    /// </summary>
    private LoseTalk_Menu _loseTalkMenu;

    /// <summary>
    /// True while the skip confirmation is open, and stays true once the skip is accepted. While it
    /// is true, Execute only runs the menu stack.
    /// </summary>
    private bool _is_active_skip_menu;

    private int _stage_id = 0;

    #region オーバーライド
    /// <summary>
    /// 開始
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        // Reset so that a reopened lose part starts with normal input handling.
        _is_active_skip_menu = false;

        // openArg must be an OpenLosePartData. Otherwise the as-cast yields null and reading
        // _stage_id throws.
        OpenLosePartData loseArg = openArg as OpenLosePartData;

        _stage_id = loseArg._stage_id;
        _back_index = loseArg._back_index;

        // The loss is recorded and saved before any master data or menus load.
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetAlreadyLose(_stage_id);
        SingletonMonobehaviour<GameDataManager>.instance.SaveUserData();


        // 負けパートのマスターデータをセットアップ
        await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataLosePart(_stage_id);

        // The same array is used twice: once to request sprites and once to initialize
        // LoseTalkEvent.
        LoseTalkEvent_MasterData.LoseTalkEventData[] loseDatas
            = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<LoseTalkEvent_MasterData>().GetTalkDatas();

        SingletonMonobehaviour<SpriteManager>.instance.Initialize();
        for (int i = 0; i < loseDatas.Length; i++)
        {
            LoseTalkEvent_MasterData.LoseTalkEventData loseData = loseDatas[i];

            // Only CHANGE_SPRITE entries carry sprite parameters.
            if (loseData._loseTalkActionType != LoseTalkEvent.eLoseTalkActionType.CHANGE_SPRITE) continue;

            //スプライトのみ変更
            if (loseData._params[1] == -1) continue;

            // Builds the id as stage * 100000 + params[0] * 1000 + params[1]. Example: stage 3
            // with params 2 and 15 gives 300000 + 2000 + 15 = 302015. Ids stay distinct only while
            // params[1] is below 1000 and params[0] is below 100.
            int sprite_id = _stage_id * 100000 + loseData._params[0] * 1000 + loseData._params[1];

            // The returned sprite is not kept; only the side effects of the call matter here.
            SingletonMonobehaviour<SpriteManager>.instance.GetSprite(sprite_id, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
        }

        LoseTalk_Menu loseTalkMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LoseTalk_Menu>();
        _loseTalkMenu = loseTalkMenu;
        // The menus open one after another, each awaited, in the order talk, sprite, guide, lose.
        await loseTalkMenu.Open(true);

        LoseSprite_Menu loseSpriteMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LoseSprite_Menu>();

        await loseSpriteMenu.Open(true);

        OperateGuide_Menu operateGuideMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<OperateGuide_Menu>();
        await operateGuideMenu.Open(true);
        // The guide list is set only after the guide menu has finished opening.
        operateGuideMenu.SetGuideList(OperateGuide_Menu.eGuideSceneType.LOSE);

        Lose_Menu loseMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Lose_Menu>();
        await loseMenu.Open(true);

        _directionDisplayEffectProgress = new DirectionDisplayEffectProgress();

        // Single-element arrays that pair the sprite menu's moving image with the sprite menu's
        // own transform as its parent.
        RectTransform[] moveImageTrs = new RectTransform[] {loseSpriteMenu._moveImageTr };
        Transform[] parentTrs = new Transform[] { loseSpriteMenu.transform};

        // Expects the lose menu's first child to carry an Image; that Image is passed to the
        // direction controller.
        Image blackImage = loseMenu.transform.GetChild(0).GetComponent<Image>();

        _directionDisplayEffectProgress.Initialize(SingletonMonobehaviour<PartController>.instance.whiteOutCanvasGroup, parentTrs, moveImageTrs, SingletonMonobehaviour<PartController>.instance._dummyTr);

        // The controller receives the progress object before the talk event builds any direction.
        SingletonMonobehaviour<LoseDirectionPlayController>.instance.Initialize(_directionDisplayEffectProgress,blackImage, _stage_id);

        //会話イベント
        _loseTalkEvent = new LoseTalkEvent();
        _loseTalkEvent.Initialize(loseDatas, _stage_id, loseSpriteMenu);
        // Must follow Initialize, which supplies the talk data, stage id and sprite menu.
        _loseTalkEvent.CreateLoseTalkDirection();
    }

    /// <summary>
    /// 実行
    /// </summary>
    public override async void Execute()
    {
        // While the skip dialog is open or a skip was accepted, only the base menu-stack execution
        // runs, so the dialog receives input.
        if (_is_active_skip_menu)
        {
            base.Execute();
            return;
        }

		// Cancel toggles the text box between shown and hidden.
		if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
		{
			if (_loseTalkMenu.is_active_textbox)
			{
				_loseTalkMenu.InActiveTextBox();
			}
			else
			{
				_loseTalkMenu.ActiveTextBox();
			}
		}

		// While the text box is hidden, nothing below runs: there is no skip, no speed change, and
		// the direction pauses.
		if (!_loseTalkMenu.is_active_textbox) return;

		// Execute is async void, so these awaits span several frames. Setting the flag first stops
		// later frames from opening a second dialog.
		if (_loseTalkMenu.IsUseTextbox() && SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.SAVE))
        {
            _is_active_skip_menu = true;

			CheckWindow_Menu checkMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();

			string messageText = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT,100017);

			await checkMenu.Open(messageText);

            // A true result leaves the part. A false result clears the flag, so the next frame
            // resumes the direction.
            if(await checkMenu.WaitUntilClose())
            {
				ChangePart();
			}
            else
            {
				_is_active_skip_menu = false;
			}
		}

        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.TAB_CHANGE))
        {
            // The tab key changes the playback speed of the lose direction.
            SingletonMonobehaviour<LoseDirectionPlayController>.instance.ChangeDirectionSpeed();
        }

        // When no direction remains, the part switches away. PartController then blocks Execute
        // until the switch is done.
        if (!SingletonMonobehaviour<LoseDirectionPlayController>.instance.ExistDirection())
        {
            ChangePart();

            return;
        }

        if (SingletonMonobehaviour<LoseDirectionPlayController>.instance.ExistDirection())
        {
            // Advances the direction by one frame's step.
            SingletonMonobehaviour<LoseDirectionPlayController>.instance.Execute();
            return;
        }
    }

    /// <summary>
    /// パート切り替え
    /// </summary>
    private void ChangePart()
    {
		if (_back_index == 0)
		{
			// Passing _stage_id lets PreparePartData set its caution flag for stages 2 to 5.
			PreparePartData prepareArg = new PreparePartData(_stage_id);
			SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.PREPARE, prepareArg);
            return;
		}

		if (_back_index == 1)
		{
			// Passes true, unlike the false used when the game first opens the title.
			OpenTitlePartData openTitleArg = new OpenTitlePartData(true);
			SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TITLE, openTitleArg);
            return;
		}
	}

    /// <summary>
    /// 終了
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
	{
        _loseTalkEvent = null;

        // The direction controller is shut down before the base teardown clears the menus and
        // master data.
        SingletonMonobehaviour<LoseDirectionPlayController>.instance.Terminate();

        await base.Terminate();
    }
    #endregion
}
