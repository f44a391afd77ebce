/*
 * Stores bad-status definitions per stage and returns the one matching a status type for the stage
 * that StageManager currently holds. NarrowDataSneakingPart may first cut the array down to one
 * stage. Lookups still work after that, because GetData filters by the same stage id.
 */
using System;
using System.Linq;

//【マスターデータ】詐術データ
[Serializable]
public class BadStatus_MasterData : MasterData_Base
{
    public BadStatusData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public BadStatusData GetData(GrantBadStatus.eBadStateType badStateType)
    {
        // The stage is read from the global StageManager instance, which must already be set up. A
        // type with no record for this stage returns null.
        int stage_id = StageManager.instance.stage_id;
        return datas.Where(x => x._badStatusType == badStateType && x._stage_id == stage_id).FirstOrDefault();
    }
    public int GetDataCount()
    {
        return datas.Length;
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
        // Assigning the filtered copy drops every other stage's records from this instance.
        BadStatusData[] d = datas.Where(x => x._stage_id == stage_id).ToArray();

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
    //--------------------------------------------------------------------------------*詐術データ
    [Serializable]
    public class BadStatusData
    {
        public GrantBadStatus.eBadStateType _badStatusType;
        public int _stage_id;
        public string _badstatus_name;
        public string _badstatus_name_en;
        public string _badstatus_name_zh;
        public int _badstatus_max_level;
    }
}
