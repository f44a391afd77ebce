/*
 * Holds selection-option records and returns one by id; all three narrowing hooks leave the array
 * as it is.
 */
using System;
using System.Linq;

//【マスターデータ】選択肢データ
[Serializable]
public class Choice_MasterData : MasterData_Base
{
    public ChoiceData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public ChoiceData GetData(int id)
    {
        // Returns the first record with the id, or null when none matches. Any later records with
        // the same id are never returned.
        return datas.Where(x => x._id == id).FirstOrDefault();
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
    }
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }
    public override void NarrowDataDeckEdit()
    {
    }
    //================================================================================*部分クラス
    //--------------------------------------------------------------------------------*選択肢データ
    [Serializable]
    public class ChoiceData
    {
        public int _id;
        public string[] _select_message;
        public int[] _params;
    }
}
