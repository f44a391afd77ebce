/*
 * Runs one enemy turn: every battle enemy with hp above zero acts once, fastest first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 戦闘開始後の敵の行動を制御
/// </summary>
public class BattleProgress {

    /// <summary>
    /// 敵の行動を行い、主人公の行動可能の状態に移行
    /// </summary>
    public void Execute() {
        List<EnemyCore> enemies = BattleUnitManager.instance.battleEnemies;

        // Sorting a ToList copy leaves the manager's list order untouched.
        enemies = enemies.OrderByDescending(x => x._speed).ToList();

        for(int i = 0; i < enemies.Count; i++) {
            EnemyCore core = enemies[i];
            if(core._status.hp <= 0) {
                continue;
            }
            core.DoAction();
        }
    }
}
