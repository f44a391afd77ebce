/// <summary>
/// Runs the talk part: Open prepares master data, menus and the talk direction player, Execute
/// plays the talk directions each frame, and Terminate tears the state down. Open takes one of two
/// paths, depending on whether the open data carries sneaking change data. A normal talk reads the
/// chapter from the current player's progress and uses the background and talk ids from the open
/// data. A talk reached from sneaking takes its talk id from the sneaking data and keeps the
/// default background id. When no direction remains, Execute hands control to the sneaking part if
/// the talk came from an unfinished sneaking stage, and otherwise to the prepare part.
/// </summary>
public class Talk_Part : PartBase
{
    PrepareTalkEvent _prepareTalkEvent;
    TalkEventManager.ChangeTalkSneakingData _changeTalkSneakingData;

    /// <summary>
    /// 会話パートが始まる前に一度実行される
    /// </summary>
    /// <param name="previousPartType">前のパートの種類</param>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        TalkPartOpenData talkPartOpenData = openArg as TalkPartOpenData;

        // openArg must be a TalkPartOpenData, because the result of the as-cast is dereferenced
        // here.
        bool is_sneaking_part_via = talkPartOpenData._changeTalkSneakingData != null;

        int background_id = 999;
        int talk_id = 0;

        if (!is_sneaking_part_via)
        {
            int chapter = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._chapter;

            background_id = talkPartOpenData._background_id;
            talk_id = talkPartOpenData._prepare_button_id;

            //会話パートのマスタデータを取得
            await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataTalkPart(chapter);

            SingletonMonobehaviour<SpriteManager>.instance.Initialize();
        }
        else
        {
            _changeTalkSneakingData = talkPartOpenData._changeTalkSneakingData;
            talk_id = _changeTalkSneakingData._talk_id;

            // The sneaking path loads talk master data for a fixed chapter value instead of the
            // player's current chapter.
            await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataTalkPart(9);

            SingletonMonobehaviour<SpriteManager>.instance.Initialize();
        }

        //会話メニューを開く
        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingTalk_Menu>().Open(true);

        OperateGuide_Menu operateGuideMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<OperateGuide_Menu>();
        await operateGuideMenu.Open(true);
        operateGuideMenu.SetGuideList(OperateGuide_Menu.eGuideSceneType.TALK);

        CharacterSprite_Menu characterSprite_Menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CharacterSprite_Menu>();

        // Built first because it is handed to TalkDirectionPlayController below; the controller is
        // set up before PrepareTalkEvent creates the talk directions at the end of Open.
        _directionDisplayEffectProgress = new DirectionDisplayEffectProgress();
        _directionDisplayEffectProgress.Initialize
        (
            SingletonMonobehaviour<PartController>.instance.whiteOutCanvasGroup,
            null,
            null,
            SingletonMonobehaviour<PartController>.instance._dummyTr
        );

        // Index 3 is the fourth child of the character sprite menu, which must carry a UI Image
        // because the GetComponent result is passed on directly.
        SingletonMonobehaviour<TalkDirectionPlayController>.instance.Initialize
        (
            _directionDisplayEffectProgress,
            characterSprite_Menu.transform.GetChild(3).GetComponent<UnityEngine.UI.Image>()
        );

        //会話パートの背景用画像メニューを開く
        await characterSprite_Menu.Open(background_id, true);

        _prepareTalkEvent = new PrepareTalkEvent();
        _prepareTalkEvent.Initialize(talk_id, is_sneaking_part_via);

        _prepareTalkEvent.CreateTalkDirection();
    }

    public override void Execute()
    {
        //会話の早送り
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.TAB_CHANGE))
        {
            SingletonMonobehaviour<TalkDirectionPlayController>.instance.ChangeDirectionSpeed();
        }

        //演出がない場合
        if (!SingletonMonobehaviour<TalkDirectionPlayController>.instance.ExistDirection())
        {
            // The stage id, memory flag, sneaking data and talk data from the open data are
            // carried back to the sneaking part unchanged.
            if (_changeTalkSneakingData != null && !_changeTalkSneakingData._is_finish_sneaking_part)
            {
                SneakingPartData sneakingPartData = new SneakingPartData
                (
                    _changeTalkSneakingData._sneakingData._current_stage_id,
                    _changeTalkSneakingData._is_memory,
                    _changeTalkSneakingData._sneakingData,
                    _changeTalkSneakingData._sneakingTalkDatas
                );

                //ステージパートに切り替え
                SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.SNEAKING, sneakingPartData);
            }
            else
            {
                SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.PREPARE);
            }
        }
        //演出処理
        else if (SingletonMonobehaviour<TalkDirectionPlayController>.instance.ExistDirection())
        {
            SingletonMonobehaviour<TalkDirectionPlayController>.instance.Execute();
        }

        base.Execute();
    }

    /// <summary>
    /// 会話パートが始まる前に一度実行され、会話パートが終わる際にも一度実行される
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        SingletonMonobehaviour<MenuInput>.instance.ClearTalkAutoSpeed();

        _prepareTalkEvent = null;

        // Clearing this matters because the normal Open path never assigns it, so a stale value
        // would send a later normal talk into the sneaking part.
        _changeTalkSneakingData = null;

        SingletonMonobehaviour<TalkDirectionPlayController>.instance.Terminate();

        await base.Terminate();
    }
}
