/*
 * Stage where hardened carcasses are delivered to event arias. Each delivery before the third
 * plays talk 474, marks the next event aria from _create_event_aria_id and places strong enemy 23
 * on that delivery's row of arias. The third delivery checks for clear, which needs the player to
 * be standing on an EVENT_ARIA node. Encounters are drawn with the hide gauge lowered by 20 and
 * floored at 0, and only the arrival counter is saved.
 */
using UnityEngine;

public class StageProgress_5 : IStageProgress
{
    int[] _move_boss_aria_id;

    //生贄アリア到着回数 3でクリア
    int _event_aria_arrive_counter;
    //強敵生成アリア
    int[][] _create_strong_enemy_aria_id = new int[2][];
    //生贄の蝋石次来るアリアを指定
    int[] _create_event_aria_id = new int[] { 146, 192 };
    //生贄が到着した回数を指定、指定した数に達したらクリア
    int _clear_event_aria_arrive_count = 3;

    //生贄アリアに到着時に敵遭遇の抽選に書ける値
    int _sub_hide_gauge = 20;

    public StageProgress_5(int[] param, int encount_gauge)
    {
        // Row 0 is used on the first delivery and row 1 on the second, indexed by the counter
        // before its increment.
        _create_strong_enemy_aria_id[0] = new int[] { 129, 130, 134, 136 };
        _create_strong_enemy_aria_id[1] = new int[] { 171, 172, 177 };
        if (param != null)
        {
            _event_aria_arrive_counter = param[0];
        }
        else
        {
            _event_aria_arrive_counter = 0;
        }
        _encount_gauge = (encount_gauge == 0) ? 0 : encount_gauge;
    }

    public int _encount_gauge { get; set; }

    //クリアしているかチェック
    public void CheckClear()
    {
        if (SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.EVENT_ARIA && _event_aria_arrive_counter == _clear_event_aria_arrive_count)
        {
            SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
        }
    }

    //ボス戦準備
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

        // This is captured before the increment, so the first delivery uses index 0. That marks
        // aria 146 as the event aria and puts one enemy 23 on each of 129, 130, 134 and 136. The
        // second delivery uses 192 and 171, 172 and 177.
        int eventAriaIndex = _event_aria_arrive_counter;
        //硬化した死骸を受け渡した時にどれほどステージに影響を与えるか
        void CreateStrongEnemies()
        {
            //一度死骸受け渡したらオーク配置
            foreach (int aria_id in _create_strong_enemy_aria_id[eventAriaIndex])
            {
                int[] enemy_ids = new int[] { 23 };

                for (int i = 0; i < enemy_ids.Length; i++)
                {
                    SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria_id, enemy_ids[i], EnemyCore.eEnemyType.STRONG);
                }
            }
        }

        _event_aria_arrive_counter++;

        //クリアではない場合
        if (_event_aria_arrive_counter < _clear_event_aria_arrive_count)
        {
            int message_index = 474;
            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(message_index);

            //次の死骸配置アリア変更
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.GetAriaNode(_create_event_aria_id[eventAriaIndex]).ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.EVENT_ARIA);
            //ステージ変化
            CreateStrongEnemies();
        }
        else
        {
            // Reached on the third arrival and on any later one; CheckClear still requires the
            // player to be on an EVENT_ARIA node.
            CheckClear();
        }
    }

    public void DoStageAria()
    {
    }

    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        // The strong-enemy move runs before the boss move.
        moveProgress.DoMoveStrongEnemy(true);
        moveProgress.DoMoveBossEnemy();
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {
    }

    public void ChangeSecondFormBoss()
    {
    }

    public int[] GetSaveDataParams()
    {
        return new[] { _event_aria_arrive_counter };
    }

    public bool IsEncount(int hide_gauge)
    {
        // For example, a hide gauge of 50 is passed on as 30, and 15 becomes 0 rather than −5.
        hide_gauge -= _sub_hide_gauge;
        hide_gauge = hide_gauge < 0 ? 0 : hide_gauge;
        return ((IStageProgress)(this)).GenericIsEncount(hide_gauge);
    }
}
