/*
 * Holds the talk lines shown after a loss, tagged by stage and ordered by _sort_id. NarrowLosePart
 * trims the array to one stage. GetTalkDatas then sorts the held array and returns it, and
 * GetTalkData reads that array by position. GetTalkData matches sort order only after GetTalkDatas
 * has run.
 */
using System;
using System.Linq;

//【マスターデータ】敗北会話イベントデータ
[Serializable]
public class LoseTalkEvent_MasterData : MasterData_Base
{
    public LoseTalkEventData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public int GetDataCount()
    {
        return datas.Length;
    }
    public LoseTalkEventData[] GetTalkDatas()
    {
        // Writing the sorted result back into the field keeps the array sorted for later
        // GetTalkData calls.
        datas = datas.OrderBy(x => x._sort_id).ToArray();
        return datas;
    }
    public LoseTalkEventData GetTalkData(int sort_id)
    {
        // The argument is an array index, not a _sort_id. After narrowing to a stage whose sort
        // ids are 3, 4 and 5, GetTalkData(0) returns the sort-3 record. An index equal to or above
        // the length throws IndexOutOfRangeException.
        return datas[sort_id];
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
    }
    public override void NarrowDataPreparePart(int chapter_id)
    {
    }
    public override void NarrowDataDeckEdit()
    {
    }
    //================================================================================*敗北イベント追加処理
    public void NarrowLosePart(int stage_id)
    {
        // Unlike the base hooks, this replaces the array with only the given stage's records, so
        // later counts and lookups cover that stage alone.
        datas = datas.Where(x => x._stage_id == stage_id).ToArray();
    }
    //================================================================================*部分クラス
    //--------------------------------------------------------------------------------*敗北会話イベントデータ
    [Serializable]
    public class LoseTalkEventData
    {
        //データ開始行
        /*
            | --- | --- | ---
            | stage_id | loseTalkActionType | params | message
            | 0 | MOVE_TURN_GIVE | [1] | テスト1です。
        */
        //データ開始列
        public int _stage_id;
        public int _sort_id;
        public LoseTalkEvent.eLoseTalkActionType _loseTalkActionType;
        public int[] _params;
        public string _message;
        public string _message_en;
        public string _message_zh;
    }
}
