/*
 * Stage with three clone arias, 57, 67 and 146, each active until the player's event-aria action
 * on it switches it off; the stage clears once none are active. Each stage turn may turn
 * NORMAL_ARIA nodes holding strong enemy 29 into trap arias. After enough turns, it spawns a clone
 * enemy on every still-active aria. The number of active clones chooses both the talk played after
 * an action and the wait between spawns. Active flags are saved as a bitmask with the spawn turn
 * counter.
 */
using System.Linq;
using UnityEngine;

public class StageProgress_6 : IStageProgress
{
    (int aria_id, bool is_active)[] _clone_aria_ids;

    int _create_clone_turn_counter;

    /// <summary>
    /// Indexed by the active clone count: 3, 2 or 1 active clones wait 3 turns, and 0 active waits
    /// 99.
    /// </summary>
    int[] _need_create_clone_turns;
    int _max_strong_enemy_count;

    public StageProgress_6(int[] param, int encount_gauge)
    {
        // All three clones start active; array position i is bit i of the saved on/off mask.
        _clone_aria_ids = new[]{ (57,true),(67,true),(146,true)};
        _need_create_clone_turns = new int[] { 99,3,3,3};
        _max_strong_enemy_count = 50;
        //クローンのオンオフ状態を復元
        if (param != null)
        {
            // A clear bit i switches clone i off. A saved mask of 5 (binary 101) keeps arias 57
            // and 146 active and turns 67 off.
            int on_off_index = param[0];

            for (int i = 0; i < _clone_aria_ids.Length; i++)
            {
                int on_off_flag = 1 << i;

                //ビットがない場合はその占有がオフになっている
                if ((on_off_index & on_off_flag) == 0)
                {
                    _clone_aria_ids[i] = (_clone_aria_ids[i].aria_id, false);
                }
            }
            _create_clone_turn_counter = param[1];
        }
        else
        {
            _create_clone_turn_counter = 0;
        }
        _encount_gauge = (encount_gauge == 0) ? 0 : encount_gauge;
    }

    public int _encount_gauge { get; set; }

    private int GetCloneOnCount()
    {
        int on_count = 0;
        for (int i = 0; i < _clone_aria_ids.Length; i++)
        {
            if (_clone_aria_ids[i].is_active)
            {
                on_count++;
            }
        }
        return on_count;
    }

    public void CheckClear()
    {
        // Also checks Sneaking_Part._gameclear_flag, so the clear event does not play once that
        // flag is set.
        if(GetCloneOnCount() == 0 && !Sneaking_Part._gameclear_flag)
        {
            SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
        }
    }

    public void PrepareBoss()
    {
    }

    public void DoEventAria()
    {
        int on_aria = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;

        for (int i = 0; i < _clone_aria_ids.Length; i++)
        {
            // Only the first entry matching the player's aria is switched off. Standing on an aria
            // whose clone is already off changes nothing, but the count logic below still runs.
            var (aria_id, is_active) = _clone_aria_ids[i];

            //オンになっているクローンのアリアに乗っているか
            if (aria_id != on_aria)
            {
                continue;
            }

            //クローンオフにする
            _clone_aria_ids[i] = (aria_id, false);
            break;
        }

        int cloneOnCount = GetCloneOnCount();

        // The talk depends on how many clones remain; with 2 active, PrepareBoss is also called,
        // which is empty in this stage.
        if (cloneOnCount == 2)
        {
            int message_index = 570;

            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(message_index);
            PrepareBoss();
        }
        else if (cloneOnCount == 1)
        {
            int message_index = 571;

            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(message_index);
        }
        else if(cloneOnCount == 0)
        {
            CheckClear();
        }

    }

    public void DoStageAria()
    {
        //トラップの生成
        CreateTrap();

        //クローンの生成
        CreateCloneEnemy();
    }

    void CreateTrap()
    {
        bool is_trap = false;

        foreach (AriaNode ariaNode in SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes)
        {
            //プレイヤーのアリアチェック
            if(ariaNode == SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode)
            {
                continue;
            }

            foreach (EnemyCore enemyCore in ariaNode.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG))
            {
                //マミックに限定
                if (enemyCore._enemy_id == 29)
                {
                    //確率でトラップアリア抽選
                    if(ariaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.NORMAL_ARIA)
                    {
                        // Each enemy 29 on a NORMAL_ARIA node makes its own
                        // Utility.Probability(30) roll. Once one succeeds the node is TRAP_ARIA,
                        // so later enemies there skip the roll.
                        if (Utility.Probability(30))
                        {
                            ariaNode.ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.TRAP_ARIA);
                            is_trap = true;
                        }
                    }
                }
            }
        }

        // One message is queued per turn, however many arias changed.
        if (is_trap)
        {
            string[] trap_message = new string[] { SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(
                        LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200015) };
            //人力でメッセージを設定して演出を動かす。
            DirectionPlayDataBase directionPlayData = new DirectionMessageData(1, trap_message, false);
            //設定した内容を演出再生データに追加
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
        }
    }

    void CreateCloneEnemy()
    {
        _create_clone_turn_counter++;

        // The wait is read from the current active count, so switching a clone off changes the
        // wait for turns already counted.
        int need_turn = _need_create_clone_turns[GetCloneOnCount()];

        if(_create_clone_turn_counter >= need_turn)
        {
            //オンになっているクローンの数から生成する。
            if(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.GetStrongEnemyCount() < _max_strong_enemy_count)
            {
                for (int i = 0; i < _clone_aria_ids.Length; i++)
                {
                    (int aria_id, bool is_active) = _clone_aria_ids[i];
                    if (is_active)
                    {
                        // Unity's int Random.Range excludes its upper bound, so each clone is id
                        // 28 or 29 with equal odds.
                        int clone_enemy_id = 28 + Random.Range(0, 2);
                        SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria_id, clone_enemy_id, EnemyCore.eEnemyType.STRONG);
                    }
                }
                string[] trap_message = new string[] { SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(
                            LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200016) };
                //人力でメッセージを設定して演出を動かす。
                DirectionPlayDataBase directionPlayData = new DirectionMessageData(1, trap_message, false);
                //設定した内容を演出再生データに追加
                SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);

            }
            _create_clone_turn_counter = 0;
            }

    }


    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        moveProgress.DoMoveStrongEnemyStage6();
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {
    }

    public void ChangeSecondFormBoss()
    {
    }

    public int[] GetSaveDataParams()
    {
        int GetCloneOnOffIndex()
        {
            int on_off_index = 0;
            for (int i = 0; i < _clone_aria_ids.Length; i++)
            {
                //クローンが出てないとき該当ビットがオフ
                if (_clone_aria_ids[i].is_active)
                {
                    // This reverses the constructor's decoding: with only the clone on aria 67
                    // switched off, the mask is 1 + 4 = 5.
                    on_off_index |= 1 << i;
                }
            }
            return on_off_index;
        }

        int on_off_index = 0;

        on_off_index = GetCloneOnOffIndex();

        return new[] { on_off_index, _create_clone_turn_counter };
    }

    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)(this)).GenericIsEncount(hide_gauge);
    }
}
