/*
 * Sacrifice-delivery stage in which each arrival at the event aria advances a counter that
 * reshapes the stage. The first arrival places enemy 15 as a BOSS on the player's aria, spawns the
 * fixed strong enemies, plays the before-boss event and marks aria 64 as the next event aria. The
 * second arrival plays a talk and marks aria 21. The third arrival clears the stage if the player
 * stands on an EVENT_ARIA node. During the boss battle, enemy movement warps the boss to the
 * player every fourth turn they spend apart, and both counters are saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageProgress_3 : IStageProgress
{
    /// <summary>
    /// Maps an aria id to the enemy ids created there as STRONG on the first delivery; a repeated
    /// id creates that enemy twice, so aria 88 gets two 13s and one 14.
    /// </summary>
    Dictionary<int,int[]> _spawn_strong_enemies;

    //生贄アリア到着回数 3でクリア
    int _event_aria_arrive_counter;  
    /// <summary>
    /// Counts enemy-move turns during a boss battle on which the boss and player are in different
    /// arias; it returns to 0 when it reaches _warp_turn.
    /// </summary>
    int _warp_counter;
    readonly int _warp_turn;

    public StageProgress_3(int[] param,int encount_gauge)
    {
        _spawn_strong_enemies = new()
        {
            {88,new[]{13,13,14} },
            {81,new[]{13,14} },
            {45,new[]{13,13,14} },
            {40,new[]{13,14} },
            {131,new[]{14} },
            {135,new[]{13} },
            {50,new[]{14} },
            {17,new[]{14} },
            {18,new[]{13} },
            {37,new[]{14} },
            {38,new[]{13} },
        };
        _warp_turn = 4;
        // param comes from GetSaveDataParams: index 0 restores the arrival counter and index 1 the
        // warp counter.
        if(param != null)
        {
            _event_aria_arrive_counter = param[0];
            _warp_counter = param[1];
        }
        else
        {
            _event_aria_arrive_counter = 0;
            _warp_counter = 0;
        }
        _encount_gauge = (encount_gauge == 0) ? 0 : encount_gauge;
    }

    public int _encount_gauge { get; set; }

    public void CheckClear()
    {
        // CheckClear is reached from DoEventAria after the third increment, and clearing also
        // needs the player to be standing on an EVENT_ARIA node.
        if(_event_aria_arrive_counter == 3 &&
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.EVENT_ARIA)
        {
            SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
        }
    }

    public void PrepareBoss()
    {
        if (SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            return;
        }

        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.BEFORE_BOSS);
    }

    public void DoEventAria()
    {
        //生贄を受け渡した時にどれほどステージに影響を与えるか
        void CreateStrongEnemies()
        {
            foreach (KeyValuePair<int, int[]> pair in _spawn_strong_enemies)
            {
                int aria_id = pair.Key;
                int[] enemy_ids = pair.Value;

                for (int i = 0; i < enemy_ids.Length; i++)
                {
                    SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria_id, enemy_ids[i], EnemyCore.eEnemyType.STRONG);
                }
            }
        }

        // The counter is incremented before the branches, so the first arrival sees 1; arrivals
        // after the third match no branch.
        _event_aria_arrive_counter++;
        //1回目の生贄は成功
        if (_event_aria_arrive_counter == 1)
        {
            //ボスを配置
            int player_aria_id = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(player_aria_id, 15, EnemyCore.eEnemyType.BOSS);

            //ステージ変化
            CreateStrongEnemies();

            //ボス戦準備
            PrepareBoss();

            //次の生贄配置アリア変更
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes.Where(x=>x._aria_id == 64).FirstOrDefault()
                .ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.EVENT_ARIA);
        }
        else if (_event_aria_arrive_counter == 2)
        {
            int message_index = 270;
            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(message_index);

            //次の生贄配置アリア変更
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes.Where(x=>x._aria_id == 21).FirstOrDefault()
                .ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.EVENT_ARIA);
        }
        else if (_event_aria_arrive_counter == 3)
        {
            CheckClear();
        }
    }

    public void DoStageAria()
    {
    }

    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        ((IStageProgress)this).GenericStrongEnemyMove(moveProgress);
        BossWarp(moveProgress);
    }

    //行動できるドラゴンと行動できるプレイヤーがいるアリアにワープする
    void BossWarp(EnemyAriaMoveProgress moveProgress)
    {
        if (!SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            return;
        }

        // The boss aria is read before any move, so it is the aria the boss would leave.
        AriaNode before_boss_core_aria = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossAriaNode;
        AriaNode player_core_aria = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode;
        //プレイヤーと同じアリアにいた場合ワープしない
        if (before_boss_core_aria._aria_id == player_core_aria._aria_id)
        {
            return;
        }

        // Only turns spent apart advance the counter, so with _warp_turn 4 the warp comes on the
        // fourth such turn. A turn spent together leaves the count as it is instead of clearing
        // it.
        _warp_counter++;

        //ワープカウンターが指定ターン未満だったら処理しない
        if (_warp_counter < _warp_turn)
        {
            return;
        }
        // The reset comes before the death check, so a dead boss still uses up the count.
        _warp_counter = 0;

        EnemyCore boss_core = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore;

        if (boss_core._damage.IsDeath())
        {
            return;
        }

        // After the move, the boss joins the battle enemies, this stage's boss BGM starts, and an
        // encounter direction plays with the boss as its only listed enemy.
        EnemyAriaMoveProgress.MoveAriaBossEnemy(boss_core, before_boss_core_aria, player_core_aria);

        //戦闘敵リストに追加
        SingletonMonobehaviour<BattleUnitManager>.instance.AddBattleEnemy(boss_core);

        UtilityDirectionDataCreater.CreatePlayBGM(SingletonMonobehaviour<StageManager>.instance.GetBossBGMType(SingletonMonobehaviour<StageManager>.instance.stage_id), false);

        UtilityDirectionDataCreater.CreateEncountDirectionData(new List<EnemyCore>(), new List<EnemyCore>(), new List<EnemyCore>() { boss_core },null, true);
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {
    }

    public void ChangeSecondFormBoss()
    {
    }

    public int[] GetSaveDataParams()
    {
        // The order must match how the constructor reads param.
        return new[] { _event_aria_arrive_counter, _warp_counter };
    }

    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)this).GenericIsEncount(hide_gauge);
    }
}
