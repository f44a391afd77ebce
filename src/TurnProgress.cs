/*
 * Runs one turn of the sneaking phase. The order is: an optional surrender skill, battle,
 * encounter check, enemy and stage movement, the player's area effects, and heal and trap areas.
 * After that come buff countdowns, status locks, cost and hide recovery, and any pre-emptive enemy
 * action. Two static flags link this class to other code: MoveProgress sets the move flag after a
 * successful move, and this class sets the action-complete flag when the player cannot act. Many
 * effects are queued as direction play data, so their lambdas read state when they play, not when
 * they are queued.
 */
using System.Collections.Generic;

public class TurnProgress
{
    // ターンの進行
    private BattleProgress _battleProgress;
    private BattleEncountProgress _battleEncounterProgress;
    private EnemyAriaMoveProgress _enemyAriaMoveProgress;
    public AriaProgress _ariaProgress;

    // 必要な情報
    private AssassinBuff _assassinBuff;
    private SneakingAction_ButtonMenu _sneakingActionButtonMenu;
    private SelectUseCard_ButtonMenu _selectUseCardButtonMenu;

    // プレイヤーの行動についてのフラグ 
    public static bool _is_player_move_flag { get; private set; }
    public static bool _is_player_action_complete_flag { get; private set; }

    // =============================================
    public TurnProgress(SneakingAction_ButtonMenu sneakingActionMenu, SelectUseCard_ButtonMenu selectUseCardMenu,
                        BattleEncountProgress battleEncounterProgress, PlayerCore playerCore, AriaProgress ariaProgress, SneakingData loadingData = null)
    {
        // The static flags are reset so a new TurnProgress does not inherit state from a previous
        // instance.
        _is_player_move_flag = false;
        _is_player_action_complete_flag = false;
        _battleProgress = new BattleProgress();
        _enemyAriaMoveProgress = new EnemyAriaMoveProgress();

        _battleEncounterProgress = battleEncounterProgress;
        _ariaProgress = ariaProgress;

        _assassinBuff = playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.ASSASSIN] as AssassinBuff;
        _sneakingActionButtonMenu = sneakingActionMenu;
        _selectUseCardButtonMenu = selectUseCardMenu;
    }
    // =============================================

    // =============================================
    // プレイヤーの移動フラグ、及びカード使用（移動カード）フラグを変更
    // =============================================
    public static void SetPlayerMoveFlag()
    {
        _is_player_move_flag = true;
    }

    public static void SetPlayerActionCompleteFlag()
    {
        _is_player_action_complete_flag = true;
    }

    // =============================================
    // ターンを進める処理
    // =============================================
    public void Execute()
    {
        // A pending surrender is cleared first, then skill 999999 runs with target -1 and the
        // player as user.
        if(Sneaking_Part._is_surrender)
        {
            Sneaking_Part.ClearIsSurrender();
            Skill_MasterData.SkillData skillData =  SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(999999);
            ISkill skill = SingletonMonobehaviour<SkillManager>.instance.GetSkill(skillData._skillEffectType);
            skill.DoSkill(new int[]{-1}, SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, skillData);   
        }

        #region ターンの進行処理
        // 戦闘編
        if(SingletonMonobehaviour<BattleUnitManager>.instance.IsBattle())
        {
            _battleProgress.Execute();
        }

        // ターンの区切り
        DirectionPlayDataBase directionPlayDataBeginTurn = new DirectionTurnEndData(false, 15);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataBeginTurn);

        // 先制戦闘
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        EnemyCore[] encountEnemyCores = null;
        // Encounters are skipped only while the player is in the boss area and the boss battle has
        // not started. Otherwise encountEnemyCores holds the result used for the pre-emptive
        // action at the end.
        if(!(playerCore._playerAriaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.BOSS_ARIA && !SingletonMonobehaviour<StageManager>.instance.is_boss_battle))
        {
            encountEnemyCores = _battleEncounterProgress.Execute();
            // On stage id 6, the current stage progress is cast to StageProgress_7 and given the
            // encountered enemies.
            if(SingletonMonobehaviour<StageManager>.instance.stage_id == 6)
            {
                (SingletonMonobehaviour<StageManager>.instance._stageProgress as StageProgress_7).DeployBarrier(encountEnemyCores);
            }
        }

        // エネミーエリア進行
        SingletonMonobehaviour<StageManager>.instance._stageProgress.EnemyMove(_enemyAriaMoveProgress);

        // プレイヤーエリア進行
        if(_is_player_move_flag)
        {
            _ariaProgress.DoAria();
        }

        // ステージ進行
        SingletonMonobehaviour<StageManager>.instance._stageProgress.DoStageAria();

        // ターンを経過するために必要な処理
        _ariaProgress.AddHealAndTrapAria();
        playerCore._grantBuff.DoEffectBuff(GrantBuff.eBuffType.REGENERATION);
        DirectionPlayDataBase directionPlayDataEndTurn = new DirectionTurnEndData(true, 15);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataEndTurn);
        #endregion


        #region ターンの経過処理
        // Flags are cleared before the status checks, so DONT_ACTION and DONT_MOVE can set the
        // action-complete flag again for the coming turn.
        _is_player_action_complete_flag = false;
        _is_player_move_flag = false;
        // Buff durations count down after the flags are cleared and before the DONT_ACTION and
        // DONT_MOVE checks read them.
        playerCore._grantBuff.TurnCountBuffs();

        // 硬化状態で動けない際の処理
        if(playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.DONT_ACTION].IsBuff())
        {
            // While hardened, the player is marked as having already acted, and a message is
            // queued.
            SetPlayerActionCompleteFlag();
            List<DirectionPlayDataBase> directionPlayData = new List<DirectionPlayDataBase>();
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200009);
            directionPlayData.Add(new DirectionMessageData(1, new string[]{message}, false));
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
        }

        // 音捕捉で動けない際の処理
        if(playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.DONT_MOVE].IsBuff())
        {
            SetPlayerActionCompleteFlag();
            // Both DONT_MOVE and DONT_ACTION are cleared only when the queue plays this entry, not
            // immediately.
            DirectionPlayDataBase directionPlayData = new DirectionOtherData(() =>
            {
                playerCore._grantBuff.ClearBuff(GrantBuff.eBuffType.DONT_MOVE);
                playerCore._grantBuff.ClearBuff(GrantBuff.eBuffType.DONT_ACTION);
            }, 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
        }

        // 潜伏度を取得しておく
        int current_hide_gauge = playerCore._hideParam.hide_param;

        // 生存していたら自動での潜伏度とコストを回復。死んでいるなら低下
        if(!playerCore._damage.IsDeath())
        {
            // The per-turn gain from difficulty is passed negated, because ChangeCost takes an
            // amount to spend, as ConsumeCard shows.
            playerCore.ChangeCost(-SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._each_turn_plus_cost);
            List<DirectionPlayDataBase> directionPlayDataAutoPlus = new List<DirectionPlayDataBase>();
            // The dictionary pairs max cost with current cost for the UI update.
            directionPlayDataAutoPlus.Add(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.COST, new Dictionary<int, int>{{playerCore.max_cost, playerCore.cost}}));
            directionPlayDataAutoPlus.Add(new DirectionOtherData(() =>
            {
                PlayerCore _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
                // The player is looked up again, and the decrease is computed from the hide value
                // at play time.
                int decrease_gauge        = _playerCore._hideParam.CalculateDecreaseTurnProgress(_playerCore._hideParam.hide_param);
                _playerCore._hideParam.SetHideParam(_playerCore._hideParam.hide_param - decrease_gauge);
                _playerCore._hideParam.SetReactiveHideParam(_playerCore._hideParam.hide_param);
                // When this entry plays, focus returns to whichever menu is open, checking the
                // action menu first.
                if(_sneakingActionButtonMenu.is_active)
                {
                    _sneakingActionButtonMenu.FocusButton();
                }
                else if(_selectUseCardButtonMenu.is_active)
                {
                    _selectUseCardButtonMenu.FocusCard();
                }
            }, 17));
            
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataAutoPlus);
        }
        else
        {
            // A dead player takes the Z_DAMAGE bad-status effect instead of recovering.
            playerCore._grantBadStatus.DoEffectBadStatus(BadStatusBase.eBadStateEffectType.Z_DAMAGE);
        }

        // 先制攻撃が起こるならここで判定
        if(encountEnemyCores != null && encountEnemyCores.Length != 0)
        {
            DirectionPlayDataBase directionPlayData = new DirectionOtherData(() =>
            {
                SingletonMonobehaviour<StageManager>.instance._stageProgress.PremptiveStrongEnemyAction(encountEnemyCores, current_hide_gauge);
                _assassinBuff.DoAssassin(encountEnemyCores);
            }, 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
        }
        #endregion
    }
    // =============================================
}
