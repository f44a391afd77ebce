/*
 * Moves strong enemies and the boss between area nodes, one step per call, by removing each from
 * its source node's strongEnemies and adding it to the chosen node. DoMoveStrongEnemy and
 * DoMoveStrongEnemyStage6 handle STRONG enemies, and DoMoveBossEnemy handles the boss. Each rolls
 * the enemy's _move_probability and then picks a target, where a null target means no move.
 * stage_id selects the target rule: 6 uses DecideMoveAria_7, and for the boss 3 and 4 use
 * DecideMoveAria_4 and DecideMoveAria_5. The player's hide_param is rolled so enemies can lose
 * track of the player, and _chase_range limits pursuit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class EnemyAriaMoveProgress{

    /// <summary>
    /// 夢を移動させる
    /// </summary>
    public void DoMoveStrongEnemy(bool is_only_chase = false) {
        AriaNode[] ariaNodes = StageManager.instance._ariaNodeManager.ariaNodes;
        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        // Moves are gathered first and applied after the scan. Moving an enemy during the scan
        // could let a later area in ariaNodes find it again and move it twice in one call.
        Dictionary<EnemyCore, AriaNode> move_enemy_dictionary = new Dictionary<EnemyCore, AriaNode>();
        Dictionary<EnemyCore, AriaNode> move_target_aria = new Dictionary<EnemyCore, AriaNode>();

        foreach (AriaNode aria in ariaNodes) {
            List<EnemyCore> strongEnemyCores = aria.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).ToList();
            if(is_only_chase) {
                CharacterStatus_MasterData masterData = MasterDataManager.instance.GetMasterData<CharacterStatus_MasterData>();
                // In chase-only mode each area is tested against the larger _chase_range of two
                // master data rows picked by stage_id (rows 13 and 14 for stage_id 2). Areas
                // beyond that reach are skipped.
                int min_chase_range = masterData.GetData(StageManager.instance.stage_id * 5 + 3)._chase_range;
                int max_chase_range = masterData.GetData(StageManager.instance.stage_id * 5 + 4)._chase_range;
                int check_range = min_chase_range > max_chase_range ? min_chase_range : max_chase_range;
                bool is_near = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(aria, check_range, playerAria) != null;
                //ストロングエネミーの最大追跡距離内にプレイヤーがいないなら移動しない
                if(!is_near) {
                    continue;
                }
            }
            if(strongEnemyCores.Count != 0) {
                //戦闘中でかつプレイヤーがいるならば移動しない
                if(!BattleUnitManager.instance.IsBattle() || aria != playerAria) {
                    List<AriaNode> list = new List<AriaNode>(aria.relateArias);
                    // The entrance node is never a target, so if it was the only neighbour, nobody
                    // in this area moves.
                    list.Remove(StageManager.instance._ariaNodeManager._entranceAriaNode);

                    if(list.Count != 0) {
                        for(int i = 0; i < strongEnemyCores.Count; i++) {
                            EnemyCore core = strongEnemyCores[i];
                            if(Utility.Probability(core._move_probability)) {
                                AriaNode target;
                                //追跡時
                                if(is_only_chase) {
                                    // The step toward the player uses the enemy's own
                                    // _chase_range, which can be smaller than the range tested
                                    // above. In that case the result is null and the enemy does
                                    // not move.
                                    target = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(aria, core._chase_range, playerAria);
                                } else {
                                    // For strong enemies, stage_id 6 uses the DecideMoveAria_7
                                    // rules; every other stage uses DecideMoveAria.
                                    if(StageManager.instance.stage_id == 6) {
                                        target = DecideMoveAria_7(aria, core);
                                    } else {
                                        target = DecideMoveAria(aria, core);
                                    }
                                }

                                if(target != null) {
                                    move_enemy_dictionary.Add(key: core, value: aria);
                                    move_target_aria.Add(key: core, value: target);
                                }
                            }
                        }
                    }
                }
            }
        }

        foreach (KeyValuePair<EnemyCore, AriaNode> pair in move_enemy_dictionary) {
            EnemyCore core = pair.Key;
            // The source area recorded during the scan is passed, so the enemy is removed from the
            // node it was found in.
            MoveAriaStrontgEnemy(core, pair.Value, move_target_aria[core]);
        }
    }

    /// <summary>
    /// ボスを移動させる
    /// </summary>
    public void DoMoveBossEnemy() {
        AriaNode bossEnemies = StageManager.instance._ariaNodeManager._bossAriaNode;
        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        // The boss moves only while boss battle is flagged. It is looked up in the recorded boss
        // area node, which MoveAriaBossEnemy keeps current.
        if(!StageManager.instance.is_boss_battle) {
            return;
        }
        EnemyCore core = StageManager.instance._ariaNodeManager._bossAriaNode.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).FirstOrDefault();
        if(core == null || core._damage.IsDeath()) {
            return;
        }

        //プレイヤーがいるならば移動しない
        if(bossEnemies == playerAria) {
            return;
        }

        List<AriaNode> list = new List<AriaNode>(bossEnemies.relateArias);
        list.Remove(StageManager.instance._ariaNodeManager._entranceAriaNode);

        // As with strong enemies, a boss whose only neighbour is the entrance does not move.
        if(list.Count == 0) {
            return;
        }


        if(!Utility.Probability(core._move_probability)) {
            return;
        }

        int stage_id = StageManager.instance.stage_id;
        AriaNode target = null;
        // stage_id 6 uses DecideMoveAria_7, 3 uses DecideMoveAria_4, 4 uses DecideMoveAria_5, and
        // any other stage uses DecideMoveAria.
        if(stage_id == 6) {
            target = DecideMoveAria_7(bossEnemies, core);
        } else if(stage_id == 3) {
            target = DecideMoveAria_4(bossEnemies, core);
        }else if(stage_id == 4) {
            target = DecideMoveAria_5(bossEnemies, core);
        } else {
            target = DecideMoveAria(bossEnemies, core);
        }
        if(target == null) {
            return;
        }

        MoveAriaBossEnemy(core, bossEnemies, target);
    }

    /// <summary>
    /// 移動先のエリアを決定する
    /// </summary>
    private AriaNode DecideMoveAria(AriaNode centerAriaNode, EnemyCore enemyCore) {
        AriaNode target = null;
        List<AriaNode> list = new List<AriaNode>(centerAriaNode.relateArias);
        // Neighbours are removed by node type here, so every ENTRANCE_ARIA neighbour is excluded,
        // not only the one recorded entrance node.
        list.RemoveAll(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA);

        //確率で主人公を見失う
        bool is_hide = Utility.Probability(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param);

        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        //主人公がストロングエネミーのいるエリアに隣接している場合は
        //主人公を追跡する

        //ストロングエネミーは以下のどのいずれかの条件下の場合、
        //主人公の元に侵入してくる。

        //・ストロングエネミーが主人公を追跡状態にあった場合。
        //・ストロングエネミーのいるエリアに主人公がいる場合。
        //・ストロングエネミーは主人公がいるエリアに隣接すると
        //　一定確率で主人公が見つからない
        //　その場合は追跡処理が無効になる
        if(list.Contains(playerAria)) {
            // One hide roll per call decides this case. A failed roll sends the enemy into the
            // adjacent player area and turns chasing on. A successful roll returns the current
            // area, so the enemy stays.
            if(!is_hide) {
                target = playerAria;
                enemyCore.SetChaseFlag(true);
            } else {
                target = centerAriaNode;
            }
        } else if(enemyCore.is_chase) {
            if(!is_hide) {
                // The target is the first step toward the player within _chase_range. If the
                // player is out of range, chasing turns off and the random pick below takes over.
                target = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(centerAriaNode, enemyCore._chase_range, playerAria);
                if(target == null) {
                    enemyCore.SetChaseFlag(false);
                }
            } else {
                target = centerAriaNode;
            }
        }

        // On stage_id 4 a boss is left in chase mode whatever happened above.
        if(StageManager.instance.stage_id == 4 && enemyCore._enemyType == EnemyCore.eEnemyType.BOSS) {
            enemyCore.SetChaseFlag(true);
        }

        //filterした結果何もなくなるなら現在地点の付近をランダムで移動させる
        if(target == null) {
            // This pick runs only when the player is not adjacent and no chase step was found. A
            // hidden player during a chase already set the current area as target.
            int tp = UnityEngine.Random.Range(0, list.Count);
            target = list[tp];
        }

        //5ステージ目のみ、夢が遭遇場所に戻ったりするのを防ぐためには敵が２体以上いる場所には移動しないプロセスを入れる
        if(StageManager.instance.stage_id == 5 && target.strongEnemies.Count > centerAriaNode.strongEnemies.Count) {
            target = centerAriaNode;
        }

        return target;
    }

    /// <summary>
    /// 狭くて物がない部屋を意識した移動アルゴリズム
    /// </summary>
    /// <param name="centerAriaNode"></param>
    /// <returns></returns>
    private AriaNode DecideMoveAria_4(AriaNode centerAriaNode, EnemyCore enemyCore) {
        AriaNode target = null;
        List<AriaNode> relate_arias = new List<AriaNode>(centerAriaNode.relateArias);

        //確率で主人公を見失う
        if(Utility.Probability(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param / 2)) {
            // The integer division halves the chance; for example, hide_param 35 gives 17. A
            // success means no move at all.
            return target;
        }

        relate_arias.RemoveAll(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.EVENT_ARIA);

        relate_arias.RemoveAll(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA);

        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        //主人公のいるエリアや主人公へ向かうエリアを避けてランダムに移動する
        if(!relate_arias.Contains(playerAria)) {
            // If the player is not adjacent, the step toward the player is removed so the pick
            // leads away. If the player is beyond _chase_range, the boss does not move.
            AriaNode nearAriaNode = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(centerAriaNode, enemyCore._chase_range, playerAria);
            if(nearAriaNode != null) {
                relate_arias.Remove(nearAriaNode);
                if(relate_arias.Count > 0)
                    target = relate_arias[Random.Range(0, relate_arias.Count)];
            } else {
                target = null;
            }
        } else {
            // If the player is adjacent, the player's area is excluded and another neighbour is
            // picked at random; with no other neighbour the result is null.
            relate_arias.Remove(playerAria);
            if(relate_arias.Count > 0)
                target = relate_arias[Random.Range(0, relate_arias.Count)];
        }

        return target;
    }

    /// <summary>
    /// 狭くて物がない部屋を意識した移動アルゴリズム
    /// </summary>
    /// <param name="centerAriaNode"></param>
    /// <returns></returns>
    private AriaNode DecideMoveAria_5(AriaNode centerAriaNode, EnemyCore enemyCore) {
        AriaNode target = null;
        List<AriaNode> list = new List<AriaNode>(centerAriaNode.relateArias);
        //エントランスは移動アルゴリズムからは外す
        list.RemoveAll(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA);

        //確率で主人公を見失う
        int player_strong_enemy_distance = StageManager.instance._ariaNodeManager.GetAriaDistance(centerAriaNode, StageManager.instance._ariaNodeManager._playerCore._playerAriaNode);
        // A distance of 0 or below becomes 10, so the division below never divides by zero. The
        // chance falls with distance: hide_param 40 gives 20 at distance 2 and 4 at distance 0.
        player_strong_enemy_distance = player_strong_enemy_distance > 0 ? player_strong_enemy_distance : 10;
        bool is_hide = Utility.Probability(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param / player_strong_enemy_distance);

        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        //主人公がストロングエネミーのいるエリアに隣接している場合は
        //主人公を追跡する

        //ストロングエネミーは以下のどのいずれかの条件下の場合、
        //主人公の元に侵入してくる。

        //・ストロングエネミーが主人公を追跡状態にあった場合。
        //・ストロングエネミーのいるエリアに主人公がいる場合。
        //・ストロングエネミーは主人公がいるエリアに隣接すると
        //　一定確率で主人公が見つからない
        //　その場合は追跡処理が無効になる

        if(list.Contains(playerAria)) {
            if(!is_hide) {
                target = playerAria;
                enemyCore.SetChaseFlag(true);
            } else {
                target = centerAriaNode;
            }
        } else if(enemyCore.is_chase) {
            if(!is_hide) {
                target = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(centerAriaNode, enemyCore._chase_range, playerAria);
                if(target == null) {
                    enemyCore.SetChaseFlag(false);
                }
            } else {
                // A hidden player during a chase gives null, meaning no move. There is no random
                // fallback here, so an enemy that is neither adjacent nor chasing also stays.
                target = null;
            }
        }

        // This rule runs for the boss on stage_id 4, so the boss always ends with chase on and
        // takes the chasing branch on the next call.
        if(StageManager.instance.stage_id == 4 && enemyCore._enemyType == EnemyCore.eEnemyType.BOSS) {
            enemyCore.SetChaseFlag(true);
        }

        return target;
    }
    /// <summary>
    /// 夢の挙動を設定
    /// </summary>
    /// <param name="centerAriaNode"></param>
    /// <returns></returns>
    private AriaNode DecideMoveAria_7(AriaNode centerAriaNode, EnemyCore enemyCore) {
        AriaNode target = null;
        List<AriaNode> list = new List<AriaNode>(centerAriaNode.relateArias);
        list.RemoveAll(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA);


        //確率で主人公を見失う
        bool is_hide = Utility.Probability(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param / 2);

        bool is_boss = enemyCore._enemyType == EnemyCore.eEnemyType.BOSS;

        // A battle counts as running whenever any battle enemy exists.
        bool is_battle = BattleUnitManager.instance.battleEnemies.Count() > 0;

        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        if(list.Contains(playerAria)) {
            // The boss enters an adjacent player area only while a battle runs. A strong enemy
            // enters when the halved hide roll fails.
            if((is_boss && is_battle) || (!is_boss && !is_hide)) {
                target = playerAria;
            }
        }

        if(target == null) {
            if(is_boss) {
                // Otherwise the boss targets area id 104 whether or not it is a neighbour, and a
                // strong enemy picks a random non-entrance neighbour.
                target = StageManager.instance._ariaNodeManager.GetAriaNode(104);
            } else {
                //隣接エリアからランダムに選択
                int tp = UnityEngine.Random.Range(0, list.Count);
                target = list[tp];
            }

        }
        return target;
    }

    /// <summary>
    /// ステージ6の夢移動処理
    /// </summary>
    public void DoMoveStrongEnemyStage6() {
        AriaNode[] ariaNodes = StageManager.instance._ariaNodeManager.ariaNodes;
        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;

        // Move rolls are made for every enemy before any move, so each enemy gets one roll per
        // call. Enemies in the player's area never move.
        List<(AriaNode, EnemyCore)> list = new List<(AriaNode, EnemyCore)>();
        for(int ii = 0; ii < ariaNodes.Length; ii++) {
            AriaNode aria = ariaNodes[ii];
            if(aria != playerAria) {
                List<EnemyCore> strongEnemyCores = aria.strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).ToList();
                for(int jj = 0; jj < strongEnemyCores.Count; jj++) {
                    if(Utility.Probability(strongEnemyCores[jj]._move_probability)) {
                        (AriaNode, EnemyCore) enemyAria = (aria, strongEnemyCores[jj]);
                        list.Add(enemyAria);
                    }
                }
            }
        }

        // Moves are applied in list order, so counts read for later entries include earlier moves
        // made in this loop.
        for(int ii = 0; ii < list.Count; ii++) {
            AriaNode target = null;

            AriaNode enemyAria = list[ii].Item1;
            EnemyCore core = list[ii].Item2;

            int distance = StageManager.instance._ariaNodeManager.GetAriaDistance(enemyAria, playerAria);
            // Pursuit needs a non-negative distance within _chase_range, and a successful hide
            // roll cancels it.
            if(distance <= core._chase_range && distance >= 0) {
                if(!Utility.Probability(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param)) {
                    AriaNode nearFirstAria = StageManager.instance._ariaNodeManager.GetNearFirstAriaNode(enemyAria, core._chase_range, playerAria);
                    int enemyAriaCount = enemyAria.strongEnemies.Count;
                    int nearFirstAriaCount = nearFirstAria.strongEnemies.Count;
                    // A step into the player's area is taken while it holds fewer than 3 enemies.
                    // Any other step is taken only if it holds fewer enemies than the current
                    // area, so enemies spread out rather than pile up.
                    if(nearFirstAria == playerAria & nearFirstAriaCount < 3) {
                        target = nearFirstAria;
                    } else if(enemyAriaCount <= nearFirstAriaCount) {
                        target = null;
                    } else {
                        target = nearFirstAria;
                    }
                }
            }

            if(target == null) {
                List<AriaNode> related_arias = new List<AriaNode>(enemyAria.relateArias);
                related_arias.Remove(StageManager.instance._ariaNodeManager._entranceAriaNode);
                related_arias.Remove(playerAria);
                if(related_arias.Count != 0) {
                    // The fallback picks the neighbour with the fewest enemies, strictly fewer
                    // than the current area, whose count includes the mover. With current 2 and
                    // neighbours 1, 0, 1, the 0 is picked. With none below 2 the enemy stays; ties
                    // keep the first found.
                    int min_count = enemyAria.strongEnemies.Count;
                    foreach (AriaNode relateAria in related_arias) {
                        int relateAriaCount = relateAria.strongEnemies.Count;
                        if(relateAriaCount < min_count) {
                            min_count = relateAriaCount;
                            target = relateAria;
                        }
                    }
                }
            }

            if(target != null) {
                MoveAriaStrontgEnemy(core, enemyAria, target);
            }
        }
    }

    /// <summary>
    /// 夢を移動させる
    /// </summary>
    /// <param name="enemyCore"></param>
    /// <param name="sourceAriaNode"></param>
    /// <param name="destinationAriaNode"></param>
    public static void MoveAriaStrontgEnemy(EnemyCore enemyCore, AriaNode sourceAriaNode, AriaNode destinationAriaNode) {
        // Removal runs before addition, so when source and destination are the same node, the
        // enemy is taken out and put back into that node.
        sourceAriaNode.RemoveStrongEnemy(enemyCore);
        destinationAriaNode.AddStrongEnemy(enemyCore);
    }
    /// <summary>
    /// ボスを移動させる
    /// </summary>
    /// <param name="enemyCore"></param>
    /// <param name="sourceAriaNode"></param>
    /// <param name="destinationAriaNode"></param>
    public static void MoveAriaBossEnemy(EnemyCore enemyCore, AriaNode sourceAriaNode, AriaNode destinationAriaNode) {
        sourceAriaNode.RemoveStrongEnemy(enemyCore);
        destinationAriaNode.AddStrongEnemy(enemyCore);
        // The boss area is updated by id so DoMoveBossEnemy finds the boss in its new node on the
        // next call.
        StageManager.instance._ariaNodeManager.SetBossAriaNode(destinationAriaNode._aria_id);
    }

}
