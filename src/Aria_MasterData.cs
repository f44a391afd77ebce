/*
 * Holds the area records of every map and returns a map's areas sorted by area id.
 * NarrowDataSneakingPart replaces the array with only one map's records, so later calls to GetData
 * and GetDataCount see just that map. The other two narrowing hooks leave the array unchanged.
 */
using System;
using System.Linq;

//【マスターデータ】アリアデータ
[Serializable]
public class Aria_MasterData : MasterData_Base
{
    public AriaData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public AriaData[] GetData(int id)
    {
        // Sorts ascending by _aria_id, so callers get areas in id order whatever the stored order.
        // A map id with no records gives an empty array, not null.
        return datas.Where(x => x._map_id == id).OrderBy(x => x._aria_id).ToArray();
    }
    public int GetDataCount()
    {
        // This is the length of the current array, which after narrowing counts only the kept
        // map's areas.
        return datas.Length;
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
        // Records of other maps are dropped, and nothing here restores them. A later lookup for
        // another map id therefore finds nothing.
        AriaData[] d = datas.Where(x => x._map_id == stage_id).ToArray();

        //データ絞り込み
        datas = d;
    }
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }
    public override void NarrowDataDeckEdit()
    {
    }
    //================================================================================*部分クラス
    //--------------------------------------------------------------------------------*アリア種別
    /// <summary>
    /// アリア種別
    /// </summary>
    public enum eAriaNodeType
    {
        NORMAL_ARIA = 0, // 通常アリア
        ENTRANCE_ARIA = 1, // 入り口アリア
        BOSS_ARIA = 2, // ボスアリア
        START_ARIA = 3, // スタートアリア
        HEAL_ARIA = 4, // 休憩アリア
        TRAP_ARIA = 5, // 罠
        EVENT_ARIA = 6, // イベントアリア
        /// <summary>
        /// MAX comes after the last real type, so it equals 7, the number of types above it.
        /// </summary>
        MAX,
    }
    //--------------------------------------------------------------------------------*アリアデータ
    [Serializable]
    public class AriaData
    {
        public int _map_id; // マップid
        public int _aria_id; // アリアid
        public int[] _initial_strong_enemy_ids; // 初期強キャラid配列
        public int[] _initial_boss_ids; // 初期ボスid配列
        public int _background_id; // 背景画像id
        public int[] _relate_node_ids; // 関連ノードid配列
        public eAriaNodeType _ariaNodeType; // アリアノードタイプ
    }
}
