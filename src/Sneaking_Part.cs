/*
 * Drives the sneaking (stealth) screen of a scene-based game, from setup through per-frame play to
 * teardown. Open loads the stage atlases, master data and BGM, builds the TurnProgress and
 * direction objects, opens every sneaking menu and hands off to SetUpParam. SetUpParam either
 * begins a fresh run or replays a saved one through PlayLoadDirection. Execute runs each frame and
 * picks one of four paths: leave to title, the clear transition, advancing the turn, or player
 * input with save, load and surrender windows. Static flags carry game-over, clear and surrender
 * state. The static SetSneakingData snapshots player, enemy and stage state into the current save
 * data.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

using eMissionType = Mission_Menu.eMissionType;
using eBadStateType = GrantBadStatus.eBadStateType;
using eEnemyType = EnemyCore.eEnemyType;
using ePartType = PartController.ePartType;
using eAtlasType = AtlasManager.eAtlasType;
using eSpriteAssetType = PrefabLoader.eSpriteAssetType;
using eKeyType = MenuInput.eKeyType;
using eOperateType = DirectionPlayerBase.ePossibleOperateType;
using eStageEventType = TalkEventManager.eStageEventType;
using eGuideSceneType = OperateGuide_Menu.eGuideSceneType;

/// <summary>
/// スニーキング画面(プレハブ)
/// </summary>
public class Sneaking_Part : PartBase
{
    //====================================
    //Properties
    //====================================
    public static bool _is_memory { get; private set; } = false;
    /// <summary>
    /// Set from outside through SetGameOverFlag. Open resets it, and Execute reads it to switch to
    /// the game-over branch.
    /// </summary>
    public static bool _gameover_flag { get; private set; } = false;
    /// <summary>
    /// Set through SetGameClearFlag. Once true, Execute's next frame clears the sneaking save data
    /// and changes to the PREPARE part.
    /// </summary>
    public static bool _gameclear_flag { get; private set; } = false;
    /// <summary>
    /// Set true only after the surrender confirmation is accepted in SurrenderWindowOpen. Cleared
    /// by Open or ClearIsSurrender.
    /// </summary>
    public static bool _is_surrender { get; private set; } = false;

    //====================================
    //Params
    //====================================
    private bool _is_load = false;

    /// <summary>
    /// Static so that the static SetSneakingData can read its AriaProgress counters. It holds
    /// whichever TurnProgress the last Open call built.
    /// </summary>
    protected static TurnProgress _turnProgress = null;

    /// <summary>
    /// True while a save/load slot window or the surrender confirmation is open. While it is set,
    /// Execute skips save, load and surrender input.
    /// </summary>
    private bool _is_interrupt_window = false;
    /// <summary>
    /// True while the game-over confirmation window is awaited. Execute then only runs the base
    /// menu handling.
    /// </summary>
    private bool _is_gameover_menu = false;
    /// <summary>
    /// Set once the player confirms the game-over window, so pressing CANCEL again cannot reopen it
    /// during the fade-out.
    /// </summary>
    private bool _is_already_gameover = false;

    //スニーキング ボタンメニュー
    protected SneakingAction_ButtonMenu _sneakingActionMenu;
    //可変引きメニュー
    protected HandCard_Menu _handCardMenu;

    //====================================
    //Publicメソッド
    //====================================

    public static void ClearIsSurrender()
    {
        // Only clears the flag. Open clears it as well on every entry.
        _is_surrender = false;
    }

    /// <summary>
    /// Static, so code with no reference to this part can end the run. Execute acts on it on its
    /// next frame.
    /// </summary>
    public static void SetGameOverFlag()
    {
        // Stays true until the next Open.
        _gameover_flag = true;
    }

    /// <summary>
    /// Static entry point for clear detection. Execute's next frame acts on it.
    /// </summary>
    public static void SetGameClearFlag()
    {
        // Stays true until the next Open. While it is set, Execute no longer calls CheckClear.
        _gameclear_flag = true;
    }

    //====================================
    //プロテクトメソッド
    //====================================

    /// <summary>
    /// スニーキングパートを開く
    /// </summary>
    public override async UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        // The static flags survive between runs, so Open resets every one of them before anything
        // else reads them.
        _gameover_flag = false;
        _gameclear_flag = false;
        _is_gameover_menu = false;
        _is_already_gameover = false;
        _is_surrender = false;
        _is_interrupt_window = false;

        //引数をキャスト
        SneakingPartData partData = openArg as SneakingPartData;
        // Memory mode turns on the SAVE/LOAD keys in Execute and picks the memory guide list. The
        // cast on the line above assumes the caller passed a SneakingPartData.
        _is_memory = partData._is_memory;
        SneakingData loadSneakingData = partData._loadSneakingData;
        TalkEvent_MasterData.TalkEventData[] talkDatas = partData._talkDatas;
        // A load needs both a save object and a current stage id other than -1. A save holding -1
        // is treated as a fresh start.
        _is_load = (loadSneakingData != null) && (loadSneakingData._current_stage_id != -1);
        int stage_id = partData._stage_id;
        // Stage 99 borrows stage 0's atlases. Every other id uses its own.
        int load_id = stage_id == 99 ? 0 : stage_id;

        //主要アトラスをロードする
        int stage_offset = load_id * 12;
        // Atlas slots are grouped in blocks of 12 per stage. For example, stage 2 loads CHAR_NONE
        // and then enum values 25 to 36, and stage 99 loads 1 to 12.
        await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync(eAtlasType.CHAR_NONE);
        // The loop runs i = 1..12 so that each stage's block starts just past stage_offset.
        for (int i = 1; i < 13; i++)
        {
            // Each atlas is awaited in turn, so all of them are loaded before the stage and menus
            // are built.
            await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync((eAtlasType)(stage_offset + i));
        }

        //ステージのマスターデータを読み込む
        await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataSneakingPart(stage_id);
        // Waits for registration to finish before StartUpStage and SpriteManager read the master
        // data.
        await UniTask.WaitUntil(() => SingletonMonobehaviour<MasterDataManager>.instance.IsRegistered());

        //SpriteManagerを初期化する
        SingletonMonobehaviour<SpriteManager>.instance.Initialize();

        //各UIのリファレンスを取得する
        BattleEnemy_Menu battleEnemyMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>();

        //トークイベントマネージャに渡す
        SingletonMonobehaviour<TalkEventManager>.instance.SetUp(battleEnemyMenu, loadSneakingData);

        //エンカウントゲージ
        int encount_gauge = _is_load ? loadSneakingData._encount_gauge : 0;

        // Built from the save data when loading. The encounter gauge is the saved value, or 0 on a
        // fresh start.
        SingletonMonobehaviour<StageManager>.instance.StartUpStage(stage_id, loadSneakingData, encount_gauge);

        //BGMを読み込む
        await SingletonMonobehaviour<SoundManager>.instance.LoadBGM(SingletonMonobehaviour<StageManager>.instance.GetBattleBGMType(stage_id));
        // The battle, boss and stage BGMs are all loaded up front so later directions can switch
        // tracks without loading.
        await SingletonMonobehaviour<SoundManager>.instance.LoadBGM(SingletonMonobehaviour<StageManager>.instance.GetBossBGMType(stage_id));
        await SingletonMonobehaviour<SoundManager>.instance.LoadBGM(SingletonMonobehaviour<StageManager>.instance.GetStageBGMType(stage_id));

        //参照の取得
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        // Stored in a field because Execute plays its icon wait effect every frame.
        _sneakingActionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingAction_ButtonMenu>();

        //選択中のカードのテキストを格納するrxクラスの設定
        SelectUseCard_ButtonMenu selectUseCardMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectUseCard_ButtonMenu>();

        //ターンの進行クラスを作成する
        BattleEncountProgress battleEncountProgress = new();
        // A fresh run starts both heal and trap aria turn counters at 0. A load restores them from
        // the save, which SetSneakingData fills from _turnProgress._ariaProgress.
        AriaProgress ariaProgress = loadSneakingData == null ? new AriaProgress(SingletonMonobehaviour<StageManager>.instance.stage_id, 0, 0) : new AriaProgress(SingletonMonobehaviour<StageManager>.instance.stage_id, loadSneakingData._add_heal_aria_turn_counter, loadSneakingData._add_trap_aria_turn_counter);
        // Assigned to the static field that SetSneakingData reads when saving.
        _turnProgress = new TurnProgress(
            _sneakingActionMenu,
            selectUseCardMenu,
            battleEncountProgress,
            playerCore,
            ariaProgress,
            loadSneakingData
            );

        //アクターの行動クラスを作る
        MoveProgress moveProgress = new();

        //スニーキング画面全体のクラス
        Sneaking_Menu sneakingMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Sneaking_Menu>();
        // Depends on the Sneaking_Menu prefab layout: the third child must carry the Image that
        // directions draw on.
        Image directionBaseImg = sneakingMenu.transform.GetChild(2).GetComponent<Image>();

        //方向表示演出のクラス
        _directionDisplayEffectProgress = new DirectionDisplayEffectProgress();
        // The enemy, background and player sprite transforms are passed together as the layers the
        // direction-display effect moves.
        SneakingBackground_Menu backGround = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingBackground_Menu>();
        PlayerSprite_Menu playerSpriteMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerSprite_Menu>();
        Transform[] backTrs = new Transform[] { battleEnemyMenu.transform, backGround.transform, playerSpriteMenu.transform };
        // The sprite rects are copied one by one into a new array of the same length.
        int maxChangeCount = playerSpriteMenu._playerMoveSpriteRects.Length;
        RectTransform[] movePS_Rects = new RectTransform[maxChangeCount];
        for (int i = 0; i < maxChangeCount; i++)
        {
            movePS_Rects[i] = playerSpriteMenu._playerMoveSpriteRects[i];
        }
        // Must run before the direction controller below is initialized with this object.
        _directionDisplayEffectProgress.Initialize(SingletonMonobehaviour<PartController>.instance.whiteOutCanvasGroup, backTrs, movePS_Rects, SingletonMonobehaviour<PartController>.instance._dummyTr);

        //ディレクションコントローラの初期化
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.Initialize(battleEncountProgress, directionBaseImg, _directionDisplayEffectProgress);

        // Starts the blinking for both usable and unusable buttons once for the whole part.
        SingletonMonobehaviour<BlukBlinkUI>.instance.PlayBlinkImage(BlukBlinkUI.eBlinkUIType.USE_BUTTON);
        SingletonMonobehaviour<BlukBlinkUI>.instance.PlayBlinkImage(BlukBlinkUI.eBlinkUIType.NOT_USE_BUTTON);

        //UIの開閉
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<HelpWindow_Menu>().InitialCreateButtons();
        // The first background matches the node the player starts on, which StartUpStage has
        // already set.
        int p_background_id = playerCore._playerAriaNode._background_id;
        Sprite backgraundSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(p_background_id, eSpriteAssetType.SNEAKING_BACKGROUND);
        backGround.SetBackgroundSprite(backgraundSprite);
        //スニーキング背景を開く
        await backGround.Open(is_wait_open: true);

        //前方向ミニマップ
        MiniMap_Menu miniMap = SingletonMonobehaviour<MenuManager>.instance.GetMenu<MiniMap_Menu>();

        //プレイヤーステータスを開く
        PlayerStatus_Menu playerStatusMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerStatus_Menu>();

        //擬音UI
        Onomatopia_Menu onomatopiaMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Onomatopia_Menu>();

        //戦闘後敵のダメージUIを開く
        DamageDisplay_Menu damageDisplayMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DamageDisplay_Menu>();

        //状態異常ボタンメニュー
        PlayerBadState_ButtonMenu playerBadStateButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBadState_ButtonMenu>();

        //手札UI
        _handCardMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<HandCard_Menu>();

        //クラスの紐付け
        _sneakingActionMenu.SetClass(selectUseCardMenu, moveProgress);
        // The menus are linked to each other before any of them opens, so their first Open already
        // has its references.
        selectUseCardMenu.SetClass(_sneakingActionMenu, _handCardMenu, playerStatusMenu, playerBadStateButtonMenu);
        //Text表示用メニューにクラスをセットする
        sneakingMenu.SetRxClass(selectUseCardMenu._focusCardText);

        //アニメーションしながら表示
        await _sneakingActionMenu.Open(is_wait_open: true);
        // Each menu Open is awaited in turn, so they appear one after another in this order.
        await sneakingMenu.Open(is_wait_open: true);
        await miniMap.Open(stage_id, true);

        await playerSpriteMenu.Open(true);

        await onomatopiaMenu.Open(true);
        // The player sprite is set only after the sprite menu and onomatopoeia menu are open.
        DirectionPlayerSpriteChangeData playerSpriteData = new(8, playerCore, -1, false, false, false);
        playerSpriteMenu.SetCharacterImage(playerSpriteData._playerStateData, is_face_change: true);
        await playerStatusMenu.Open(playerCore);
        await battleEnemyMenu.Open(true);
        await damageDisplayMenu.Open(true);
        await _handCardMenu.Open(true);
        await selectUseCardMenu.Open(true);
        // The card-choice menu and the bad-state button menu are opened but then made inactive.
        // Input starts from the sneaking action menu.
        selectUseCardMenu.Invalid();
        await playerBadStateButtonMenu.Open(true);
        playerBadStateButtonMenu.Invalid();

        // The move menu shares the same MoveProgress instance as the action menu.
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>().SetDungeonClass(moveProgress);

        SneakingTalk_Menu sneakingTalkMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingTalk_Menu>();
        sneakingTalkMenu.SetClass(playerSpriteMenu);
        await sneakingTalkMenu.Open(true);

        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingMessage_Menu>().Open(true);

        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBuff_Menu>().Open(true);

        OperateGuide_Menu operateGuideMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<OperateGuide_Menu>();
        await operateGuideMenu.Open(true);
        // Memory mode shows its own guide list, which goes with the extra SAVE/LOAD keys.
        if (_is_memory)
        {
            operateGuideMenu.SetGuideList(eGuideSceneType.SNEAKING_MEMORY);
        }
        else
        {
            operateGuideMenu.SetGuideList(eGuideSceneType.SNEAKING);
        }

        Mission_Menu missionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<Mission_Menu>();
        await missionMenu.Open(true);
        // Maps the stage id to the mission shown. Ids 0, 3, 6 and any unlisted id such as 99 give
        // KILL_BOSS. Id 1 gives KILL_ENEMY_ALL, 2 and 4 give ARRIVE_DESTINATION, and 5 gives
        // ARRIVE_DESTINATION_ALL.
        eMissionType missionType = stage_id switch
        {
            0 => eMissionType.KILL_BOSS,
            1 => eMissionType.KILL_ENEMY_ALL,
            2 => eMissionType.ARRIVE_DESTINATION,
            3 => eMissionType.KILL_BOSS,
            4 => eMissionType.ARRIVE_DESTINATION,
            5 => eMissionType.ARRIVE_DESTINATION_ALL,
            6 => eMissionType.KILL_BOSS,
            _ => eMissionType.KILL_BOSS,
        };
        missionMenu.SetMissionText(missionType);

        // Runs last, once every menu is open, because both the fresh and load paths queue
        // directions that update those menus.
        SetUpParam(loadSneakingData, playerCore, ariaProgress, talkDatas);
    }

    /// <summary>
    /// Virtual so a derived part can replace the start-of-stage setup. It is called only from the
    /// end of Open.
    /// </summary>
    protected virtual void SetUpParam(SneakingData loadSneakingData, PlayerCore playerCore, AriaProgress ariaProgress, TalkEvent_MasterData.TalkEventData[] talkDatas = null)
    {
        // A load skips the start event, the opening draw and the hide reset, because
        // PlayLoadDirection restores all of these from the save.
        if (_is_load)
        {
            PlayLoadDirection(loadSneakingData, talkDatas);
            return;
        }

        //スタートトークイベント再生
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(eStageEventType.START);

        // A fresh run starts with a random 5-card hand.
        int use_card_count = 5;
        playerCore._handCard.RandomCardsDraw(use_card_count, true);

        // Both the plain and the reactive hide values are set, so the stored value and the
        // displayed value agree at 50.
        playerCore._hideParam.SetHideParam(50);
        playerCore._hideParam.SetReactiveHideParam(50);

        // Reads the id from StageManager, which StartUpStage has already set up.
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
        //誘拐ステージの場合アリアを行使し敵に弱体化を適用する
        if (stage_id == 4 || stage_id == 6)
        {
            // On stages 4 and 6 the aria is used right away at the start.
            ariaProgress.DoAria();

            //敵の技を事前決定させる
            System.Action skillSet = () =>
            {
                // The lambda reads the battle enemies when the direction runs, not when it is
                // queued, so it sees the enemies that exist at that point.
                BattleEnemy_Menu battleEnemyMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>();
                List<EnemyCore> enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
                for (int i = 0; i < enemies.Count; i++)
                {
                    // Passing -1 lets each enemy choose a skill itself. The bubble index i matches
                    // the enemy's place in battleEnemies.
                    Skill_MasterData.SkillData skillData = enemies[i].DecideSkill(-1);
                    battleEnemyMenu.SetActionBubble(i, skillData);
                }
            };

            // Queued as a direction, not run here, so the skill choice waits its turn behind the
            // earlier directions.
            DirectionOtherData directionOtherData = new(skillSet, 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
        }
    }

    /// <summary>
    /// スニーキングパートの実行/通常操作
    /// </summary>
    public override async void Execute()
    {
        // Read from StageManager every frame.
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;

        //中止の場合
        if (stage_id != 0 && stage_id != 99)
        {
            //ディレクションやデータの初期化を行う処理
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.ClearData();
            // Every stage id other than 0 and 99 clears the sneaking save data and changes to the
            // title part without further processing.
            SingletonMonobehaviour<PartController>.instance.ChangePart(ePartType.TITLE, new OpenTitlePartData(false));
            return;
        }

        // While the game-over confirmation is awaited, only the base menu handling runs, so no
        // turn or input logic runs under the window.
        if (_is_gameover_menu)
        {
            // Calls through a helper so base.Execute can be reached here, inside the async method.
            ParentExecute();
            return;
        }

        // TAB_CHANGE can change the direction speed in every remaining state, before clear is
        // checked.
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(eKeyType.TAB_CHANGE))
        {
            // Checked every frame, before any other branch.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ChangeDirectionSpeed();
        }

        //クリア判定
        if (_gameclear_flag)
        {
            //ディレクションやデータの初期化を行う処理
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.ClearData();

            // The save data is cleared before the part changes, so a clear cannot be resumed from
            // the save. The wait effects below still play on this last frame.
            SingletonMonobehaviour<PartController>.instance.ChangePart(ePartType.PREPARE, null);
            _handCardMenu.PlayCardWaitEffect();
            _sneakingActionMenu.PlayIconWaitEffect();
            return;
        }

        // Queued directions advance one step per frame before the turn logic is looked at.
        if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
        {
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.Execute();
        }

        // The turn advances only once the player has finished acting and no direction is left, so
        // turn processing never overlaps a running direction.
        if (TurnProgress._is_player_action_complete_flag && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
        {
            // The other branches are skipped on frames where the turn advances.
            _turnProgress.Execute();
        }
        else if (_gameover_flag)
        {
            // On game over, CANCEL opens the confirmation unless it has already been accepted.
            // Otherwise menus keep working so results can still be viewed.
            if (!_is_already_gameover && SingletonMonobehaviour<MenuInput>.instance.GetButton(eKeyType.CANCEL))
            {
                // Set before the await, so the frames that follow take the early ParentExecute
                // path while the window is open.
                _is_gameover_menu = true;
                await OperateGameOver();
            }
            else
            {
                //各UIの開閉
                base.Execute();
            }

            // Once the game-over directions have finished, the player's action is forced to
            // complete, so the next frame runs TurnProgress.
            if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
            {
                // Leaving here also skips CheckClear and the wait effects for this frame.
                return;
            }

            //演出が存在しない場合は
            //プレイヤーの行動を完了したものとする
            TurnProgress.SetPlayerActionCompleteFlag();
        }
        else if (!_gameclear_flag && !_is_load)
        {
            //各UIの開閉
            base.Execute();

            //割り込みウィンドウが表示されているなら下記処理を実行しない
            if (!_is_interrupt_window)
            {
                // Save and load stay false unless memory mode is on, so outside memory mode only
                // OTHER (surrender) can act.
                bool is_save = false, is_load = false;
                // The keys are read before the operate check, but they are acted on only when the
                // direction controller allows all operations.
                bool is_others = SingletonMonobehaviour<MenuInput>.instance.GetButton(eKeyType.OTHER);

                //メモリー有限のみの機能
                if (_is_memory)
                {
                    // In memory mode SAVE is read first. If both keys are pressed, the call below
                    // saves, because it passes is_save.
                    is_save = SingletonMonobehaviour<MenuInput>.instance.GetButton(eKeyType.SAVE);
                    is_load = SingletonMonobehaviour<MenuInput>.instance.GetButton(eKeyType.LOAD);
                }

                //操作待ちであれば入力を受け付ける 
                if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance.IsOperate(eOperateType.ALL))
                {
                    //セーブまたはロードボタンが押されたら
                    if (is_save | is_load)
                    {
                        //プレイヤー操作のメニューであれば
                        MenuBase operateMenu = SingletonMonobehaviour<MenuManager>.instance.GetOperateMenu();
                        // Save/load opens only when the player is at the action menu or the
                        // card-choice menu, not while a sub-menu has focus.
                        if (operateMenu is SneakingAction_ButtonMenu || operateMenu is SelectUseCard_ButtonMenu)
                        {
                            //セーブ/ロード処理を行う
                            //ロードかセーブ/どちらか
                            SaveLoadPlayerData(is_save);
                        }
                    }
                    else if (is_others
                        && !SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>().is_active
                        && !SingletonMonobehaviour<MenuManager>.instance.GetMenu<HelpWindow_Menu>().is_active
                        && !SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>().is_active
                        && !SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBadState_ButtonMenu>().is_active)
                    {
                        // Surrender needs OTHER with none of the move, help, target or bad-state
                        // menus active, so the confirmation never stacks on them.
                        SurrenderWindowOpen();
                    }
                }
            }
        }

        // Clear is checked only when no direction is queued, so a clear cannot interrupt an
        // animation. Once the clear flag is up it is not checked again.
        if (!_gameclear_flag && !SingletonMonobehaviour<SneakingDirectionPlayController>.instance.ExistDirection())
        {
            //ゲームクリアチェック
            SingletonMonobehaviour<StageManager>.instance._stageProgress.CheckClear();
        }

        // The card and icon wait effects are updated on every frame that reaches the end, in every
        // branch that does not return early.
        _handCardMenu.PlayCardWaitEffect();
        _sneakingActionMenu.PlayIconWaitEffect();
    }

    /// <summary>
    /// Lets code inside Execute call the base class Execute.
    /// </summary>
    protected void ParentExecute()
    {
        // Runs the base class's per-frame menu open/close handling.
        base.Execute();
    }

    /// <summary>
    /// スニーキングパートを終了する 
    /// </summary>
    public override async UniTask Terminate()
    {
        // Cancels pending async work first, so no running direction or tween touches objects that
        // the steps below release.
        SingletonMonobehaviour<AsyncTokenManager>.instance.CancelAllTokens();
        // Battle effects are ended before the menus are closed.
        SingletonMonobehaviour<BattleEffectManager>.instance.Terminated();

        //selectTargetボタンを破棄する
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>().ClearButtons();

        //selectMoveボタンを破棄する
        SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectMove_ButtonMenu>().ClearButtons();

        //ディレクションコントローラを破棄
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.Terminate();

        //各メニューを閉じて破棄
        await base.Terminate();

        // The atlas release uses stage_id * 12 with the same 1..12 range as the load.
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
        int stage_offset = stage_id * 12;
        // The release mirrors the loads in Open: CHAR_NONE plus a 12-slot block.
        SingletonMonobehaviour<AtlasManager>.instance.Release(eAtlasType.CHAR_NONE);
        for (int i = 1; i < 13; i++)
        {
            SingletonMonobehaviour<AtlasManager>.instance.Release((eAtlasType)(stage_offset + i));
        }
    }

    //====================================
    //プライベートメソッド
    //====================================

    private async UniTask OperateGameOver()
    {
        //強制終了確認画面を開く
        CheckWindow_Menu checkWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
        // Fetches the game-over confirmation text by its system message id.
        string message = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(200002);
        await checkWindowMenu.Open(message);
        // Resolves true when the player confirms and false when they dismiss the window.
        bool click_ok = await checkWindowMenu.WaitUntilClose();

        // Cleared either way, so on a decline Execute goes back to the game-over branch.
        _is_gameover_menu = false;

        if (click_ok)
        {
            // Set before the fade starts, so Execute cannot reopen the window during the
            // transition.
            _is_already_gameover = true;
            // Not awaited. The fade and the part change carry on while Execute keeps running.
            ChangePart();
        }
    }

    /// <summary>
    /// async void, so its caller cannot wait for the fade or the part change to finish.
    /// </summary>
    private async void ChangePart()
    {
        // Fades the blackout canvas group to full before any data is cleared or the part changes.
        await UITween.DoFadeWait(SingletonMonobehaviour<PartController>.instance.blackOutCanvasGroup, 1.0f, 2.0f, Ease.Flash);

        // The save data is cleared, so the failed run cannot be resumed.
        SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.ClearData();
        StageManager stageManager = SingletonMonobehaviour<StageManager>.instance;
        // A boss battle, or stages 1 and 5, go to the LOSE part with the stage id. Any other stage
        // goes back to PREPARE.
        if (stageManager.is_boss_battle || stageManager.stage_id == 1 || stageManager.stage_id == 5)
        {
            OpenLosePartData loseData = new(stageManager.stage_id, 0);
            SingletonMonobehaviour<PartController>.instance.ChangePart(ePartType.LOSE, loseData);
        }
        else
        {
            SingletonMonobehaviour<PartController>.instance.ChangePart(ePartType.PREPARE, null);
        }
    }

    /// <summary>
    /// セーブ/ロードのスロット選択を開く
    /// </summary>
    /// <param name="is_save">セーブならtrue、ロードならfalse</param>
    private async void SaveLoadPlayerData(bool is_save)
    {
        // Set first, so Execute stops reading save/load/surrender input from the same frame on.
        _is_interrupt_window = true;

        //プレイヤーのセーブデータを更新する
        SetSneakingData();

        //セーブスロットを開く
        SelectSaveSlot_Menu selectSaveSlotMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectSaveSlot_Menu>();
        //選択スロットが既に活性化していれば先に処理を抜ける
        if (selectSaveSlotMenu.is_active)
        {
            // If the slot menu is already active, this returns before opening it a second time.
            return;
        }

        // The snapshot in the line above is taken before the menu opens, so a save writes the
        // state as of the button press.
        await selectSaveSlotMenu._Open(is_save);
        // Waits until the slot window has finished before input comes back.
        await selectSaveSlotMenu.WaitUntil();

        // Input handling in Execute resumes from the next frame.
        _is_interrupt_window = false;
    }

    /// <summary>
    /// async void, started from Execute. The interrupt flag is what keeps Execute from calling it
    /// again while it runs.
    /// </summary>
    private async void SurrenderWindowOpen()
    {
        // Blocks further input in Execute until the confirmation closes.
        _is_interrupt_window = true;
        CheckWindow_Menu checkWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
        // Fetches the surrender confirmation text by its system message id.
        string message = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(200021);
        await checkWindowMenu.Open(message);
        bool click_ok = await checkWindowMenu.WaitUntilClose();
        if (click_ok)
        {
            // A confirmed surrender also completes the player's action, so Execute hands control
            // to TurnProgress on a later frame.
            _is_surrender = true;
            TurnProgress.SetPlayerActionCompleteFlag();
        }
        // Reset whether the player confirmed or declined.
        _is_interrupt_window = false;
    }

    //====================================
    //Staticメソッド
    //====================================

    /// <summary>
    /// スニーキングのセーブデータを設定する
    /// </summary>
    public static void SetSneakingData(bool is_memory = true)
    {
        // Static so that code without an instance can snapshot the run. It still depends on
        // _turnProgress, which Open sets.
        StageManager stageManager = SingletonMonobehaviour<StageManager>.instance;
        AriaNodeManager ariaNodeManager = stageManager._ariaNodeManager;
        List<EnemyCore> enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
        PlayerCore playerCore = ariaNodeManager._playerCore;

        //プレイヤーのステータスを取得してセーブデータに設定
        BadStatusBase[] badStatusBases = playerCore._grantBadStatus._badStates;
        BuffBase[] buffBases = playerCore._grantBuff._currentBuffs;

        int hp = playerCore._damage.GetCurrentHP();
        int zp = playerCore.cost;
        int hide_gauge = playerCore._hideParam.hide_param;
        int saved_aria_damage = playerCore._zpStatus._zp;
        GrantBadStatus.eRestraintType restraintType = playerCore._grantBadStatus._restraintType;

        // Bad-state levels and experience are saved as two parallel arrays in _badStates order.
        // PlayLoadDirection reads them back by the same index.
        int[] baste_levels = new int[badStatusBases.Length];
        int[] baste_experiences = new int[badStatusBases.Length];
        for (int i = 0; i < badStatusBases.Length; i++)
        {
            BadStatusBase badStateBase = badStatusBases[i];
            baste_levels[i] = badStateBase._level;
            baste_experiences[i] = badStateBase._experience;
        }

        // Buff values and remaining turns are also parallel arrays in _currentBuffs order.
        float[] buff_effect_values = new float[buffBases.Length];
        int[] buff_turn_values = new int[buffBases.Length];
        for (int i = 0; i < buffBases.Length; i++)
        {
            buff_effect_values[i] = buffBases[i]._buff_value;
            buff_turn_values[i] = buffBases[i]._buff_turn;
        }

        // Saves the deck's remaining cards, the hand's card ids and the hand's per-card cost
        // reductions. The load restores the hand from these.
        int[] handCards = playerCore._deck.remainCards.ToArray();
        int[] select_cards = playerCore._handCard.cards_id.ToArray();
        int[] hand_cards_modifiers = playerCore._handCard.minus_costs.ToArray();

        //生存中の敵のステータスを格納
        //弱敵
        List<int> weak_enemies_hp = new();//HP
        // Strong and boss enemies are saved from every node. Weak enemies are saved only from the
        // battle on the player's current node.
        List<int> strong_enemies_hp = new();//HP
        List<int> boss_enemies_hp = new();//HP
        // Holds indices into battleEnemies, with -1 for enemies not in battle. These are later
        // turned into sprite-data indices.
        List<int> battle_emeies = new();//auriaのEnemies配列のインデックス
        List<int> battle_strong_emeies = new();
        List<int> battle_boss_emeies = new();
        List<int> enemy_ids = new();//敵ID
        List<int> boss_enemy_ids = new();//敵ID
        List<int> strong_enemy_ids = new();//敵ID
        List<int> boss_aria_ids = new();//Aria配列のインデックス
        List<int> strong_aria_ids = new();//Aria配列のインデックス
        // Skill id lists get an entry only for enemies currently in battle, with -1 when none is
        // cached. They match battleEnemies order, which the load relies on.
        List<int> use_skill_ids = new();
        List<int> boss_skill_ids = new();
        List<int> strong_skill_ids = new();

        // Every node is visited, so strong and boss state is kept for nodes the player is not on.
        AriaNode[] ariaNodes = ariaNodeManager.ariaNodes;
        List<int> aria_types = new();
        for (int i = 0; i < ariaNodes.Length; i++)
        {
            AriaNode ariaNode = ariaNodes[i];

            //強敵を取得
            EnemyCore[] strongEnemies = ariaNode.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).ToArray();
            // Both strong and boss enemies come from each node's strongEnemies collection, split
            // by type.
            int strongEnemyCount = strongEnemies.Length;

            //ボスを取得
            EnemyCore[] bossEnemies = ariaNode.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).ToArray();
            int bossEnemyCount = bossEnemies.Length;

            // For each strong enemy, the HP, id and node id lists grow by one entry each, so they
            // stay parallel.
            for (int j = 0; j < strongEnemyCount; j++)
            {
                EnemyCore strongEnemy = strongEnemies[j];
                strong_enemies_hp.Add(strongEnemy._damage.GetCurrentHP());
                strong_enemy_ids.Add(strongEnemy._enemy_id);
                strong_aria_ids.Add(ariaNode._aria_id);
                // Enemies in the current battle also record their battle index and cached skill
                // id. The others record only -1 for the battle index and add no skill entry.
                if (SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Contains(strongEnemy))
                {
                    // IndexOf gives the position in battleEnemies, which is converted after the
                    // loop.
                    battle_strong_emeies.Add(enemies.IndexOf(strongEnemy));

                    // A -1 entry means no skill was cached. On load, DecideSkill receives that -1.
                    if (strongEnemy._nextUseSkillCash != null)
                    {
                        strong_skill_ids.Add(strongEnemy._nextUseSkillCash._id);
                    }
                    else
                    {
                        strong_skill_ids.Add(-1);
                    }
                }
                else
                {
                    battle_strong_emeies.Add(-1);
                }
            }
            // Same steps as for strong enemies, into the boss lists.
            for (int j = 0; j < bossEnemyCount; j++)
            {
                EnemyCore bossEnemy = bossEnemies[j];
                boss_enemies_hp.Add(bossEnemy._damage.GetCurrentHP());
                boss_enemy_ids.Add(bossEnemy._enemy_id);
                boss_aria_ids.Add(ariaNode._aria_id);
                // Being in battle is checked against battleEnemies in both loops.
                if (SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Contains(bossEnemy))
                {
                    battle_boss_emeies.Add(enemies.IndexOf(bossEnemy));

                    if (bossEnemy._nextUseSkillCash != null)
                    {
                        boss_skill_ids.Add(bossEnemy._nextUseSkillCash._id);
                    }
                    else
                    {
                        boss_skill_ids.Add(-1);
                    }
                }
                else
                {
                    battle_boss_emeies.Add(-1);
                }
            }

            //弱敵情報を更新
            if (ariaNode._aria_id == playerCore._playerAriaNode._aria_id)
            {
                // Weak enemies are taken straight from battleEnemies, so every entry has a real
                // index and never -1.
                EnemyCore[] battle_weak_enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.WEAK).ToArray();
                foreach (EnemyCore enemy in battle_weak_enemies)
                {
                    // HP, battle index, enemy id and skill id are added together for each weak
                    // enemy, keeping the four lists parallel.
                    weak_enemies_hp.Add(enemy._damage.GetCurrentHP());
                    battle_emeies.Add(enemies.IndexOf(enemy));
                    enemy_ids.Add(enemy._enemy_id);

                    if (enemy._nextUseSkillCash != null)
                    {
                        use_skill_ids.Add(enemy._nextUseSkillCash._id);
                    }
                    else
                    {
                        use_skill_ids.Add(-1);
                    }
                }
            }

            //Ariaタイプを保存する
            aria_types.Add((int)ariaNode._ariaNodeType);
        }

        //バトルエネミーのインデックスからspritedatasのidを取り出して設定
        List<int> battleEnemySpriteDatasIndex = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>().useEnemySpriteDatasIndex;
        // Turns battleEnemies positions into the BattleEnemy_Menu sprite-data indices. For
        // example, a stored 2 with useEnemySpriteDatasIndex[2] = 5 becomes 5. A -1 stays -1.
        for (int i = 0; i < battle_strong_emeies.Count; i++)
        {
            int index = battle_strong_emeies[i];
            if (index != -1)
            {
                // The index must lie inside useEnemySpriteDatasIndex, so the menu's list is
                // assumed to line up with battleEnemies.
                battle_strong_emeies[i] = battleEnemySpriteDatasIndex[index];
            }
        }
        // The same conversion for the weak enemy list.
        for (int i = 0; i < battle_emeies.Count; i++)
        {
            int index = battle_emeies[i];
            if (index != -1)
            {
                battle_emeies[i] = battleEnemySpriteDatasIndex[index];
            }
        }
        // The same conversion for the boss enemy list.
        for (int i = 0; i < battle_boss_emeies.Count; i++)
        {
            int index = battle_boss_emeies[i];
            if (index != -1)
            {
                battle_boss_emeies[i] = battleEnemySpriteDatasIndex[index];
            }
        }

        // Stage, current node and boss-battle state tell the load where to resume.
        int stage_id = stageManager.stage_id;
        int current_aria_id = playerCore._playerAriaNode._aria_id;
        bool isBossBattle = stageManager.is_boss_battle;
        // Talk events already seen are saved so a load does not replay them.
        int[] talk_event_ids = SingletonMonobehaviour<TalkEventManager>.instance.already_talk_event_ids.ToArray();
        // Stage-specific progress values come from the stage progress object as a plain int array.
        int[] save_stage_params = stageManager._stageProgress.GetSaveDataParams();
        // The encounter gauge is saved here, and Open passes it back to StartUpStage on a load.
        int encount_gauge = stageManager._stageProgress._encount_gauge;

        // While the part runs in memory mode, the save is always marked as memory, even if the
        // caller passed false.
        if (!is_memory && _is_memory)
        {
            is_memory = true;
        }

        // Overwrites the current player's sneaking data in one call. The heal and trap counters
        // come from the static _turnProgress.
        SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.SetData(
            hp, zp, hide_gauge, saved_aria_damage, restraintType, 
            baste_levels, baste_experiences, buff_effect_values, buff_turn_values, 
            handCards, select_cards, hand_cards_modifiers, 
            weak_enemies_hp.ToArray(), 
            strong_enemies_hp.ToArray(), 
            boss_enemies_hp.ToArray(), 
            battle_emeies.ToArray(), 
            battle_strong_emeies.ToArray(),
            battle_boss_emeies.ToArray(),
            enemy_ids.ToArray(), 
            strong_enemy_ids.ToArray(), 
            boss_enemy_ids.ToArray(),
            strong_aria_ids.ToArray(), 
            boss_aria_ids.ToArray(), 
            encount_gauge,
            use_skill_ids.ToArray(),
            strong_skill_ids.ToArray(),
            boss_skill_ids.ToArray(),
            stage_id, 
            current_aria_id,
            aria_types.ToArray(), 
            isBossBattle,
            talk_event_ids,
            _turnProgress._ariaProgress._add_heal_aria_turn_counter,
            _turnProgress._ariaProgress._add_trap_aria_turn_counter,
            save_stage_params,
            is_memory
            );
    }

    /// <summary>
    /// ロード時演出の再生
    /// </summary>
    private void PlayLoadDirection(SneakingData loadSneakingData, TalkEvent_MasterData.TalkEventData[] talkDatas)
    {
        //データの取得
        int stage_id = loadSneakingData._current_stage_id;
        // stage_id here comes from the save's current stage id, which Open has already checked is
        // not -1.
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

        //BGMの再生
        UtilityDirectionDataCreater.CreatePlayBGM(SingletonMonobehaviour<StageManager>.instance.GetStageBGMType(stage_id), false);

        //ステータス表示
        List<DirectionPlayDataBase> directionPlayerDatas = new();
        // The HP entry maps max HP to the saved HP. The ZP entry maps 0 to the saved ZP. Both are
        // sent as status-update directions.
        Dictionary<int, int> hp = new() { { playerCore._damage.GetMaxHP(), loadSneakingData._hp } };
        Dictionary<int, int> zp = new() { { 0, loadSneakingData._zp } };
        Dictionary<int, int> badStates = new();
        int baste_level_count = loadSneakingData._baste_level.Length;
        // Bad states are added from index 1, so entry 0 of the saved arrays is not sent. For
        // example, level 2 with 350 experience becomes 2350.
        for (int i = 1; i < baste_level_count; i++)
        {
            //状態異常はレベル×1000＋経験値で表す
            badStates.Add(i, loadSneakingData._baste_level[i] * 1000 + loadSneakingData._baste_experience[i]);
        }
        // Buffs are packed into one int per index, as value × 10 plus turns. For example, a value
        // of 1.5 with 3 turns gives 15 + 3 = 18.
        Dictionary<int, int> buffs = new();
        int buff_count = loadSneakingData._buff_turns.Length;
        for (int i = 0; i < buff_count; i++)
        {
            // Casting to int drops any fraction left after multiplying by 10.
            buffs.Add(i, (int)(loadSneakingData._buff_effect_values[i] * 10.0f) + loadSneakingData._buff_turns[i]);
        }
        // The four status updates are added together, so the loaded HP, ZP, bad states and buffs
        // are shown through the direction queue.
        directionPlayerDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.HP, hp));
        directionPlayerDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.ZP, zp));
        directionPlayerDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, badStates));
        directionPlayerDatas.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, buffs));
        // These are added before the enemy and skill directions further below.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayerDatas);

        //隠密度
        playerCore._hideParam.SetReactiveHideParam(loadSneakingData._hide_gauge);

        //手札
        //すでに引いている手札の設定
        playerCore._handCard.AddSelectCardsDraw(loadSneakingData._hand_cards, true);
        // Cost reductions are applied after the hand is restored, so they line up with the
        // restored cards by position.
        playerCore._handCard.SetMinusCost(loadSneakingData._hand_card_cost_modifiers.ToList());

        //残存の敵の再生成
        //強敵・ボス情報取得
        List<EnemyCore> strongEnemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).ToList();
        // Strong and boss enemies are read from battleEnemies as they are when this runs. Only
        // weak enemies are rebuilt here.
        List<EnemyCore> bossEnemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).ToList();

        // Weak enemies are rebuilt from saved ids and HP and added to the battle.
        List<EnemyCore> loaded_weak_enemies = new();
        // The loop count comes from the button id array, and _weak_enemy_ids and _weak_enemy_hp
        // are read at the same index.
        for (int i = 0; i < loadSneakingData._weak_enemy_button_ids.Length; i++)
        {
            // Each weak enemy is built with its saved id and HP.
            EnemyCore enemy = new(loadSneakingData._weak_enemy_ids[i], loadSneakingData._weak_enemy_hp[i], eEnemyType.WEAK);
            loaded_weak_enemies.Add(enemy);
            // Added to battleEnemies in save order, which the skill lambda below relies on.
            SingletonMonobehaviour<BattleUnitManager>.instance.AddBattleEnemy(enemy);
        }

        //戦闘中の敵が存在すれば
        if (loaded_weak_enemies.Count != 0 || strongEnemies.Count != 0 || bossEnemies.Count != 0)
        {
            //敵が存在すれば戦闘情報ディレクションを作成
            //戦闘情報セット
            IEnumerable<int> bossEnemyIDs = loadSneakingData._boss_button_ids.Where(x => x != -1);
            // -1 entries (not in battle) are dropped. The ids are gathered boss first, then
            // strong, then weak.
            IEnumerable<int> strongEnemyIDs = loadSneakingData._strong_enemy_button_ids.Where(x => x != -1);
            IEnumerable<int> weakEnemyIDs = loadSneakingData._weak_enemy_button_ids.Where(x => x != -1);
            List<int> enemyIDs = new();
            enemyIDs.AddRange(bossEnemyIDs);
            enemyIDs.AddRange(strongEnemyIDs);
            enemyIDs.AddRange(weakEnemyIDs);

            // A boss battle restores the boss BGM, and any other battle restores the battle BGM,
            // replacing the stage BGM queued above.
            if (bossEnemies.Count > 0)
            {
                UtilityDirectionDataCreater.CreatePlayBGM(SingletonMonobehaviour<StageManager>.instance.GetBossBGMType(stage_id), false);
            }
            else
            {
                UtilityDirectionDataCreater.CreatePlayBGM(SingletonMonobehaviour<StageManager>.instance.GetBattleBGMType(stage_id), false);
            }
            // Replays the encounter for the restored enemies. The final false argument is passed
            // to both the BGM and encounter helpers on the load path.
            UtilityDirectionDataCreater.CreateEncountDirectionData(loaded_weak_enemies, strongEnemies, bossEnemies, enemyIDs, false);

            //誘拐戦敵にバリア再設置
            if (stage_id == 6 && bossEnemies.Count() > 0)
            {
                // On stage 6 with a boss, the stage progress is cast to StageProgress_7 to put the
                // barrier back.
                StageProgress_7 stageProgress_7 = SingletonMonobehaviour<StageManager>.instance._stageProgress as StageProgress_7;
                // The barrier is set again only while _yulia_vp is above zero.
                if (stageProgress_7._yulia_vp > 0)
                {
                    // The barrier is placed on every boss in the current battle.
                    stageProgress_7.DeployBarrier(bossEnemies.ToArray(), true);
                }
            }

            //敵の技を事前決定させる
            System.Action skillSet = () =>
            {
                // Runs when the direction is reached, so it sees battleEnemies as they are then,
                // including the weak enemies added above.
                List<EnemyCore> enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;
                // Three separate counters step through each type's saved skill array in
                // battleEnemies order, so the nth weak enemy gets the nth saved weak skill.
                int week_count = 0, storng_count = 0, boss_count = 0;
                for (int i = 0; i < enemies.Count; i++)
                {
                    int skill_id = 0;
                    EnemyCore enemy = enemies[i];
                    if (enemy._enemyType == EnemyCore.eEnemyType.WEAK)
                    {
                        // The counter grows by one for each weak enemy. More weak enemies in
                        // battle than saved entries would read past the array.
                        skill_id = loadSneakingData._weak_enemy_skill_ids[week_count];
                        week_count++;
                    }
                    else if (enemy._enemyType == EnemyCore.eEnemyType.STRONG)
                    {
                        skill_id = loadSneakingData._strong_enemy_skill_ids[storng_count];
                        storng_count++;
                    }
                    else
                    {
                        // Any type that is not WEAK or STRONG reads from the boss skill array.
                        skill_id = loadSneakingData._boss_enemy_skill_ids[boss_count];
                        boss_count++;
                    }
                    // Passing the saved id, or -1 when none was cached, fixes the action shown in
                    // the enemy's bubble.
                    Skill_MasterData.SkillData skillData = enemy.DecideSkill(skill_id);
                    SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>().SetActionBubble(i, skillData);
                }
            };
            // Queued after the encounter direction, so the skills are set once the enemies are
            // shown.
            DirectionOtherData directionOtherData = new(skillSet, 17);
            // Added only when at least one enemy is in battle.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
        }

        //トークイベント再生
        if (talkDatas != null)
        {
            // Saved talk data is played only if the caller supplied it.
            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(talkDatas, eBadStateType.NONE, null);
        }

        // A second pass runs for every battle enemy, with or without a battle above, and gives a
        // fresh skill only to enemies whose cache is still empty.
        System.Action enemySkillSet = () =>
        {
            EnemyCore[] arr_enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.ToArray();
            BattleEnemy_Menu battleEnemyMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>();
            for (int i = 0; i < arr_enemies.Length; i++)
            {
                EnemyCore enemy = arr_enemies[i];
                // Enemies already given a skill by the earlier lambda keep it.
                if (enemy._nextUseSkillCash == null)
                {
                    // -1 lets the enemy choose its own skill. The bubble index is the enemy's
                    // place in the array copy.
                    Skill_MasterData.SkillData skillData = enemy.DecideSkill(-1);
                    battleEnemyMenu.SetActionBubble(i, skillData);
                }
            }
        };
        // Added after the talk event and the restore directions.
        DirectionOtherData directionEnemyDatas = new(enemySkillSet, 17);
        // Queued as a direction, so it runs after the ones added before it.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionEnemyDatas);

        //ロードフラグを偽にして次のフォーカスを設定できるようにする
        System.Action set_load_flag_false = () =>
        {
            // Execute's input branch requires _is_load to be false, so player input stays locked
            // until the controller reaches this last direction.
            _is_load = false;
        };
        // Added last, after every other load direction.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionOtherData(set_load_flag_false, 17));
    }
}
