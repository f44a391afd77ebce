/// <summary>
/// Prepare part and its open argument. PreparePartData turns the id of a lost stage into a caution
/// flag. Open autosaves when arriving from the sneaking part, loads master data for the current
/// chapter, and opens the prepare button menu and the operate guide. When arriving from the lose
/// part with the flag set, it also asks the prepare menu to show the advice message. It then opens
/// the next-mark menu and starts the town BGM.
/// </summary>
public class PreparePartData : PartOpenData
{
    /// <summary>
    /// 注意画面を表示するか
    /// trueで出す
    /// </summary>
    public bool _is_caution;

    /// <summary>
    /// The flag is true only for stage ids 2 to 5 inclusive. Example: 3 gives true, while 1, 6 and
    /// the default 0 give false.
    /// </summary>
    public PreparePartData(int lose_stage_id = 0)
    {
        _is_caution = (lose_stage_id >= 2 && lose_stage_id <= 5);
    }
}
/// <summary>
/// 準備パート
/// </summary>
public class Prepare_Part : PartBase
{

    #region オーバーライド
    /// <summary>
    /// 開始
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        // 忍び込み終了時の前回のクリアデータでセーブ
        if (previousPartType == PartController.ePartType.SNEAKING)
        {
            SingletonMonobehaviour<GameDataManager>.instance.AutoSave();
        }

        // The chapter is read from the current player's progress, not from openArg.
        int chapterId = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._chapter;

        // パートのマスターデータをセットアップ
        await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataPreparePart(chapterId);

        SingletonMonobehaviour<SpriteManager>.instance.Initialize();

        Prepare_ButtonMenu prepareMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Prepare_ButtonMenu>();
        
        await prepareMenu.Open(true);

        OperateGuide_Menu operateGuideMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<OperateGuide_Menu>();
        await operateGuideMenu.Open(true);
        // The guide list is set only after the guide menu has finished opening.
        operateGuideMenu.SetGuideList(OperateGuide_Menu.eGuideSceneType.PREPARE);

        // null is accepted and simply skips the caution check.
        if (openArg != null)
        {
            // openArg, when given, must be a PreparePartData; otherwise the as-cast yields null
            // and the next check throws.
            PreparePartData prepareData = openArg as PreparePartData;

            // The advice message needs both conditions: the part came from LOSE, and the lost
            // stage set the flag.
            if(previousPartType == PartController.ePartType.LOSE && prepareData._is_caution)
            {
                prepareMenu.SetAdvaiceMessageFlag();
            }
        }

        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<PrepareNextMark_Menu>().Open(true);

        SingletonMonobehaviour<SoundManager>.instance.PlayBGM(SoundManager.eBGMType.TOWN_BGM_01);
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        // Adds nothing to the base teardown.
        await base.Terminate();
    }
    #endregion
}
