/*
 * Decides which enemies join a battle when the player is in an area, and registers each enemy with
 * BattleUnitManager as soon as it is picked. Execute runs the boss draw, then the strong draw,
 * then the weak draw. Each draw counts only its own enemy type among the current battle enemies.
 * Boss and strong enemies are taken from the objects placed in the area node, while weak enemies
 * are created fresh. The three lists feed the encounter direction data and are returned as one
 * array: boss first, strong next, weak last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// 戦闘開始時の挙動を司る
/// </summary>
public class BattleEncountProgress{
    /// <summary>
    /// 戦闘開始時の挙動を決定
    /// </summary>
    /// <returns>戦闘に参加する敵</returns>
    public EnemyCore[] Execute() {
        AriaNode playerAria = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode;
        int aria_id = playerAria._aria_id;

        // Event areas never start a battle, so null is returned before any draw runs or any enemy
        // is registered.
        if(playerAria._ariaNodeType == Aria_MasterData.eAriaNodeType.EVENT_ARIA) {
            return null;
        }

        // Weak encounters are blocked while the REDUCE_ENCOUNT buff has turns left, but only
        // outside battle. Once a battle is running, the buff no longer stops new weak enemies from
        // joining.
        bool is_telepo = StageManager.instance._ariaNodeManager._playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.REDUCE_ENCOUNT]._buff_turn > 0 &&
            !BattleUnitManager.instance.IsBattle();
        
        // Boss and strong draws run whatever the buff, tutorial or encounter roll says. They can
        // still start a battle when no weak enemy appears.
        List<EnemyCore> bossEnemies = EncountBossEnemy(aria_id);
        List<EnemyCore> strongEnemies = EncountStrongEnemy(aria_id);
        List<EnemyCore> weakEnemies = new List<EnemyCore>();
        //ワープ中、もしくはエンカウント判定に外れたとき、
        //もしくはチュートリアル中なら通常エンカウントは発生しない
        if(!is_telepo && StageManager.instance._stageProgress.IsEncount(StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param) &&
                PartController.instance.GetPart() != PartController.ePartType.TUTORIAL) {
            weakEnemies = EncountEnemy(aria_id);
        }

        // Null rather than an empty array means nothing was encountered, matching the event-area
        // return above.
        if(weakEnemies.Count == 0 && strongEnemies.Count == 0 && bossEnemies.Count == 0) {
            return null;
        }

        UtilityDirectionDataCreater.CreateEncountDirectionData(weakEnemies, strongEnemies, bossEnemies, null);

        // The boss, strong, weak order of these AddRange calls fixes the order of the returned
        // array.
        List<EnemyCore> enemyCores = new List<EnemyCore>();
        enemyCores.AddRange(bossEnemies);
        enemyCores.AddRange(strongEnemies);
        enemyCores.AddRange(weakEnemies);

        return enemyCores.ToArray();
    }

    /// <summary>
    /// 雑魚的にエンカウントさせるとき
    /// </summary>
    /// <param name="aria_id"></param>
    /// <returns></returns>
    private List<EnemyCore> EncountEnemy(int aria_id) {
        List<EnemyCore> present_enemyCores = BattleUnitManager.instance.battleEnemies;

        // Only WEAK enemies already fighting use up the four weak slots; strong enemies and the
        // boss do not count here.
        int current_weak_count = present_enemyCores.Where(x => x._enemyType == EnemyCore.eEnemyType.WEAK).Count();

        //新しく部屋に入った時点で会う、出現エリア数
        int max_enemy_can_appear_count = 4;

        //出現確率を鑑みた出現設定数
        int setting_encount_enemy_count = max_enemy_can_appear_count - current_weak_count;

        // Takes the smaller of the setting and the free slots. If 4 or more weak enemies are
        // present this is zero or negative, and CalculateEncountEnemyCount returns 0 for either.
        int max_enemy_encount = SneakingSetting._max_enemy_encount > setting_encount_enemy_count ? setting_encount_enemy_count : SneakingSetting._max_enemy_encount;

        //エンカウント数
        int encount_count = CalculateEncountEnemyCount(max_enemy_encount, false);
        List<EnemyCore> encounted_enemies = new List<EnemyCore>();

        //エンカウント数が0より大きいなら
        EnemyCore encounted_enemy;
        int max_hp;
        if(encount_count > 0) {
            for(int i = 0; i < encount_count; i++) {
                //現在のステージ数
                max_hp = StageManager.instance.stage_id * 5 + 1;
                // Random.Range with int arguments excludes the upper bound, so hp is max_hp or
                // max_hp + 1. For stage_id 2, max_hp is 11 and hp is 11 or 12.
                int hp = UnityEngine.Random.Range(max_hp, max_hp + 2);
                // Battle BGM is requested only while the battle enemy list is empty, so enemies
                // joining a running battle do not request the music again.
                if(present_enemyCores.Count == 0) {
                    UtilityDirectionDataCreater.CreatePlayBGM(StageManager.instance.GetBattleBGMType(StageManager.instance.stage_id), false);
                }
                // Weak enemies are built here rather than taken from an area node, and
                // AddBattleEnemy puts each one into the battle immediately.
                encounted_enemy = new EnemyCore(hp, 0, EnemyCore.eEnemyType.WEAK);
                encounted_enemies.Add(encounted_enemy);
                BattleUnitManager.instance.AddBattleEnemy(encounted_enemy);
            }
        }

        return encounted_enemies;
    }

    /// <summary>
    /// ボスをエンカウントさせる
    /// </summary>
    /// <param name="aria_id"></param>
    private List<EnemyCore> EncountBossEnemy(int aria_id) {
        List<EnemyCore> return_list = new List<EnemyCore>();

        EnemyCore bossEnemy = StageManager.instance._ariaNodeManager._bossCore;
        // With no boss object or a dead boss, no boss can join and an empty list is returned.
        if(bossEnemy == null || bossEnemy._damage.IsDeath()) {
            return return_list;
        }

        //既に戦闘に参加しているボスエネミーの数
        int current_boss_count = BattleUnitManager.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).Count();

        //エリアに配置されているが、まだ戦闘に参加していないボスエネミーの数
        int already_create_count_but_not_exist_boss_count = StageManager.instance._ariaNodeManager.GetAriaNode(aria_id).
            strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).Count() - current_boss_count;

        //戦闘に参加できるボスの最大数
        int max_boss_enemy_creatable = 1;

        //新たに戦闘に参加できるボスエネミーの数
        int boss_enemy_creatable = max_boss_enemy_creatable - current_boss_count;

        //エンカウント時にボスの数が最大値を超えてないか
        int max_boss_enemy_encount = SneakingSetting._max_boss_enemy_encount > current_boss_count ?
            already_create_count_but_not_exist_boss_count : SneakingSetting._max_boss_enemy_encount;

        //エンカウント時に何体のボスエネミーが出現するか
        int encount_boss_enemy = max_boss_enemy_encount > boss_enemy_creatable ? boss_enemy_creatable : max_boss_enemy_encount;

        // Worked case: setting 1, no boss fighting, one boss placed in the area gives
        // max_boss_enemy_encount 1 and boss_enemy_creatable 1, so one boss joins. With a boss
        // already fighting, boss_enemy_creatable is 0 and nothing is drawn.
        if(encount_boss_enemy > 0) {
            //エンカウントさせる候補
            List<EnemyCore> list = new List<EnemyCore>(StageManager.instance._ariaNodeManager.GetAriaNode(aria_id).
                strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS));

            //問題区域のボスエネミーの内、戦場に既に参加しているボスエネミーを候補から削除する
            List<EnemyCore> present_enemies = BattleUnitManager.instance.battleEnemies.
                Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).ToList();
            // Removing bosses already fighting keeps the same object from being added to the
            // battle a second time.
            for(int i = 0; i < present_enemies.Count; i++) {
                list.Remove(present_enemies[i]);
            }

            //指定回数分エンカウントさせる
            for(int i = 0; i < encount_boss_enemy; i++) {
                //エンカウントさせる敵をリストから決定
                int encount_enemy_index = UnityEngine.Random.Range(0, list.Count);
                EnemyCore encount_enemy = list[encount_enemy_index];
                // Boss BGM is requested only while no boss is among the battle enemies.
                if(BattleUnitManager.instance.battleEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).FirstOrDefault() == null) {
                    UtilityDirectionDataCreater.CreatePlayBGM(StageManager.instance.GetBossBGMType(StageManager.instance.stage_id), false);
                }
                return_list.Add(encount_enemy);
                BattleUnitManager.instance.AddBattleEnemy(encount_enemy);

                //候補リストから取った候補は削除する
                list.Remove(encount_enemy);
            }
        }

        return return_list;
    }

    /// <summary>
    /// 夢をエンカウントさせる
    /// </summary>
    /// <param name="aria_id"></param>
    private List<EnemyCore> EncountStrongEnemy(int aria_id) {
        List<EnemyCore> present_enemyCores = BattleUnitManager.instance.battleEnemies;

        int current_strong_count = present_enemyCores.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();


        //既に生成済みのストロングエネミーの数
        int already_create_strong_count = StageManager.instance._ariaNodeManager.GetAriaNode(aria_id).
            strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();

        //生成したが死亡して取り除かれており、それでも生成済みとして残ってるエネミーがないかを探す
        //エンカウント前に死亡したエネミーは生成済みとして残り続けるが、
        //実質取り除かれたものとして扱う
        int already_create_count_but_not_exist_strong_count = already_create_strong_count - current_strong_count;

        //ステージ数によって一部屋に配置できる夢の数が異なる
        int max_enemy_can_appear_count = 0;
        int stage_id = StageManager.instance.stage_id;
        // The slot cap depends on the stage, minus the strong enemies already fighting. stage_id 1
        // or 5 starts from 3, others from 2, so one fighter on stage_id 2 leaves a cap of 1.
        if(stage_id == 1 || stage_id == 5) {
            max_enemy_can_appear_count = 3 - current_strong_count;
        }else {
            max_enemy_can_appear_count = 2 - current_strong_count;
        }

        //エンカウント時にストロングエネミーの数が最大値を超えてないか
        int max_strong_enemy_encount = SneakingSetting._max_strong_enemy_encount > already_create_count_but_not_exist_strong_count ?
            already_create_count_but_not_exist_strong_count : SneakingSetting._max_strong_enemy_encount;
        // The result is the smallest of the setting, the placed-but-not-fighting count and the
        // free slots. Example: setting 2, three placed with one fighting (2 not fighting), cap 2 -
        // 1 = 1, so the result is 1 and CalculateEncountEnemyCount returns exactly 1.
        max_strong_enemy_encount = max_strong_enemy_encount > max_enemy_can_appear_count ? max_enemy_can_appear_count : max_strong_enemy_encount;

        //夢による出現配置数の設定
        int encount_count = CalculateEncountEnemyCount(max_strong_enemy_encount, true);
        List<EnemyCore> encount_enemies = new List<EnemyCore>();
        if(encount_count > 0) {
            // Candidates start from the area's whole strongEnemies list, which can hold bosses as
            // well as STRONG enemies.
            List<EnemyCore> list = new List<EnemyCore>(StageManager.instance._ariaNodeManager.GetAriaNode(aria_id).strongEnemies);
            //部屋の中に配置されているストロングエネミーをリストから落とす
            List<EnemyCore> present_strong_enemies = present_enemyCores.Where(x => x._enemyType != EnemyCore.eEnemyType.WEAK).ToList();
            // Every non-weak battle enemy is removed, so a boss already in battle also drops out
            // of the candidates.
            for(int i = 0; i < present_strong_enemies.Count; i++) {
                list.Remove(present_strong_enemies[i]);
            }

            for(int i = 0; i < encount_count; i++) {
                int encount_enemy_index = UnityEngine.Random.Range(0, list.Count);
                EnemyCore encount_enemy = list[encount_enemy_index];
                // This uses the same empty-battle check as the weak draw, so only a fresh battle
                // requests battle BGM.
                if(present_enemyCores.Count == 0) {
                    UtilityDirectionDataCreater.CreatePlayBGM(StageManager.instance.GetBattleBGMType(StageManager.instance.stage_id), false);
                }
                encount_enemies.Add(encount_enemy);
                BattleUnitManager.instance.AddBattleEnemy(encount_enemy);
                //候補リストから配置予定のストロングエネミーを削除
                list.Remove(encount_enemy);
            }
        }

        return encount_enemies;
    }

    /// <summary>
    /// エンカウントさせる数を算出
    /// </summary>
    /// <param name="max_enemy_encount"></param>
    /// <param name="is_strong_enemy"></param>
    private int CalculateEncountEnemyCount(int max_enemy_encount, bool is_strong_enemy) {
        // Zero or a negative max short-circuits, so no encounter happens.
        if(max_enemy_encount <= 0) {
            return 0;
        }
        // Random.Range(0, max) yields 0 to max - 1, so strong enemies number 1 to max. For
        // example, max 3 gives 1, 2 or 3, and at least one always appears.
        if(is_strong_enemy) {
            //ストロングエネミーは必ず出す
                return UnityEngine.Random.Range(0, max_enemy_encount) + 1;
        } else {
            //雑魚敵
            //30%の確率で１匹のみ出る
            int count = UnityEngine.Random.Range(0, max_enemy_encount) + 1;
            // The same 1 to max draw is overridden to 1 when Utility.Probability(30) succeeds.
            // With max 1 the override changes nothing.
            count = Utility.Probability(30) ? 1 : count;
            return count;
        }

    }

    /// <summary>
    /// Adds one weak enemy with hp 1, bypassing the area, buff and encounter checks. BGM uses stage
    /// type 0, not the current stage_id, and only when no enemy is fighting.
    /// </summary>
    public void EncountOneGoblin() {
        if(BattleUnitManager.instance.battleEnemies.Count == 0) {
            UtilityDirectionDataCreater.CreatePlayBGM(StageManager.instance.GetBattleBGMType(0), false);
        }
        EnemyCore enemyCore = new EnemyCore(1, 0, EnemyCore.eEnemyType.WEAK);
        List<EnemyCore> list = new List<EnemyCore>();
        list.Add(enemyCore);
        BattleUnitManager.instance.AddBattleEnemy(enemyCore);

        // Empty strong and boss lists limit the direction data to this one enemy. Nothing is
        // returned; the enemy reaches the battle only through AddBattleEnemy.
        UtilityDirectionDataCreater.CreateEncountDirectionData(list, new List<EnemyCore>(), new List<EnemyCore>(), null);
    }
}
