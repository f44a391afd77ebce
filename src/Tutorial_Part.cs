/// <summary>
/// Runs the sneaking tutorial on top of the sneaking part. Open shares one TutorialProgressState
/// with the tutorial menus, the target and move button menus and the tutorial stage progress, and
/// Execute drives that state forward. A step advances when _is_update_state is set, either by
/// DECISION on a message-only or TALK step or by any caller of SetUpdateStateFlag. The request is
/// consumed only once no sneaking direction is playing. At the final MESSAGE_32 step the help
/// window is shown and, after it closes, the game clear flag moves the game to PREPARE. Terminate
/// clears the tutorial state from the same menus.
/// </summary>
public class Tutorial_Part : Sneaking_Part
{
    /// <summary>
    /// Static, so other code can request a step change through SetUpdateStateFlag without a
    /// reference to this part; Open resets it so a stale request from an earlier run cannot skip a
    /// step.
    /// </summary>
    public static bool _is_update_state;

    TutorialProgressState _tutorialProgressState;

    TutorialGuide_Menu _tutorialGuideMenu;

    TutorialMessage_Menu _tutorialMessageMenu;

    BattleEncountProgress _battleEncountProgress;

    HelpWindow_Menu _helpWindowMenu = null;

    public static void SetUpdateStateFlag()
    {
        _is_update_state = true;
    }

    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        _helpWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<HelpWindow_Menu>();

        await base.Open(openArg, previousPartType);

        _battleEncountProgress = new BattleEncountProgress();

        _is_update_state = false;

        _tutorialProgressState = new TutorialProgressState();

        TutorialGuide_Menu tutorialGuideMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<TutorialGuide_Menu>();
        await tutorialGuideMenu.Open(true);
        _tutorialGuideMenu = tutorialGuideMenu;

        TutorialMessage_Menu tutorialMessageMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<TutorialMessage_Menu>();
        await tutorialMessageMenu.Open(true);
        _tutorialMessageMenu = tutorialMessageMenu;

        // Every ITutorialMenu currently in the menu stack gets the same state object, so changes
        // made by NextState are seen by all of them without further calls.
        foreach (MenuBase nowMenu in SingletonMonobehaviour<MenuManager>.instance.menuStackList)
        {
            if ((nowMenu as  ITutorialMenu) != null)
            {
                (nowMenu as ITutorialMenu).SetTutorialState(_tutorialProgressState);
            }
        }

        // These two button menus get the state directly, so they are covered whether or not they
        // are in the stack at this point.
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>().SetTutorialState(_tutorialProgressState);
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>().SetTutorialState(_tutorialProgressState);

        (SingletonMonobehaviour<StageManager>.instance._stageProgress as StageProgress_Tutorial).SetTutorialState(_tutorialProgressState);

        _tutorialMessageMenu.SetInitialMessage();
    }

    /// <summary>
    /// スニーキングパートを始める時に使用するデータをセットアップ
    /// </summary>
    /// <param name="sneakingData"></param>
    protected override void SetUpParam(SneakingData sneakingData, PlayerCore playerCore, AriaProgress ariaProgress, TalkEvent_MasterData.TalkEventData[] talkDatas = null)
    {
        //ステージパート開始時のテキスト表示
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.START);

        {//チュートリアルとして追加で配るカード
            int[] hand_card_ids = new int[5]{5,1,7,2,6};

            playerCore._handCard.AddSelectCardsDraw(hand_card_ids, true);

            //アクション説明演出
            DirectionDrawCardData cardDrawData = new DirectionDrawCardData( 13, 
                                                                            new Card[0],
                                                                            new Card[0],
                                                                            playerCore._handCard.cards_id.Count, 
                                                                            25, 
                                                                            true );

            // Only queued here; Execute plays it manually and keeps the tutorial menus invalid
            // until all directions finish.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(cardDrawData);
        }

        // Both hide values start at 50, so every tutorial run begins from the same hide state.
        playerCore._hideParam.SetHideParam(50);
        playerCore._hideParam.SetReactiveHideParam(50);
    }

    /// <summary>
    /// スニーキングパートのUpdate処理
    /// </summary>
    public override async void Execute()
    {
        // While the help window is active, only the base update runs; tutorial input, encounters,
        // step changes and wait effects are skipped.
        if (_helpWindowMenu.is_active) 
        {
            ParentExecute();
            return;
        }

        //ゲームクリアのフラグがたっていたら
        if (_gameclear_flag)
        {
            //ゲームクリアデータを初期化
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.ClearData();

            //ゲームクリア時は次の準備シーンに移行
            SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.PREPARE);
        }

        //やることがあるかぎりどう管理するか
        else
        {
            //今回の演出は手動で行う
            if(SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
            {
                SingletonMonobehaviour<SneakingDirectionPlayController>.instance.Execute();
                // Tutorial menus are disabled while any direction plays and re-enabled on the
                // first call where none remains.
                _tutorialGuideMenu.Invalid();
                _tutorialMessageMenu.Invalid();
            }
            else
            {
                _tutorialGuideMenu.Valid();
                _tutorialMessageMenu.Valid();
            }

            //今回はゲームクリアの処理も行うが、プレイヤーが動いた後に敵を動かす(エンカウントがいるなら動かない)
            if(TurnProgress._is_player_action_complete_flag && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
            {
                // Enemies act only after the player's action completes and every direction has
                // finished; until then ParentExecute runs instead.
                EnemyEncount();

                _turnProgress.Execute();
            }
            else
            {
                ParentExecute();
            }

            // decisionでメッセージを更新
            if(_tutorialProgressState._operatable_button_id == -1 ) 
            {
                // A step with no operable button is advanced by DECISION alone; other steps, apart
                // from TALK, advance only when something calls SetUpdateStateFlag.
                if(SingletonMonobehaviour<MenuInput>.instance.CheckPressButton(MenuInput.eKeyType.DECISION))
                {
                    _is_update_state = true;
                }
            }

            if(_tutorialProgressState._tutorialProgressType == TutorialProgressState.eTutorialProgressType.TALK)
            {
                if(SingletonMonobehaviour<MenuInput>.instance.CheckPressButton(MenuInput.eKeyType.DECISION) && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
                {
                    _is_update_state = true;
                }
            }

            //ゲームクリアでなく、演出が終わった後処理を行う
            if (!_gameclear_flag && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
            {
               SingletonMonobehaviour<StageManager>.instance._stageProgress.CheckClear();
            }

            // A pending request waits across calls until every direction has finished, and it is
            // cleared before acting so it advances exactly one step.
            if(_is_update_state)
            {
                if(!SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
                {
                    _is_update_state = false;

                    // MESSAGE_32 is the last step, so the part does not advance past it: it waits
                    // for the help window to close and then sets the clear flag, which the next
                    // Execute turns into a switch to PREPARE.
                    if(_tutorialProgressState._tutorialProgressType == TutorialProgressState.eTutorialProgressType.MESSAGE_32) 
                    {
                        await _helpWindowMenu.Open(true);

                        await _helpWindowMenu.WaitUntilClose();

                        SetGameClearFlag();
                    }
                    else
                    {
                        // The state and the message menu advance together, so the shown message
                        // stays on the current step.
                        _tutorialProgressState.NextState();
                        _tutorialMessageMenu.NextMessage();
                    }
                }
            }
        }

        // Runs on every call except those that return early while the help window is active.
        _handCardMenu.PlayCardWaitEffect();
        _sneakingActionMenu.PlayIconWaitEffect();
    }

    private void EnemyEncount()
    {
        if(_tutorialProgressState._tutorialProgressType == TutorialProgressState.eTutorialProgressType.SELECT_MOVE_0 || _tutorialProgressState._tutorialProgressType == TutorialProgressState.eTutorialProgressType.DRAW_1)
        {
            _battleEncountProgress.EncountOneGoblin();
        }
    }

    /// <summary>
    /// パートが終わったら処理する
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        // Clears the tutorial state from the same menus that received it in Open before the base
        // part shuts down.
        foreach (MenuBase nowMenu in SingletonMonobehaviour<MenuManager>.instance.menuStackList)
        {
            if ((nowMenu as  ITutorialMenu) != null)
            {
                (nowMenu as ITutorialMenu).ClearTutorialState();
            }
        }

        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>().ClearTutorialState();
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>().ClearTutorialState();

        await base.Terminate();
    }
}
