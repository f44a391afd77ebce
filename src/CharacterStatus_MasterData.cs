/*
 * Holds character stat records whose ids come in blocks of five per stage, with id 0 handled
 * apart. GetDatas works out a stage's id range from that grouping. NarrowDataSneakingPart keeps
 * one stage's block plus id 0. GetData searches whatever the array holds at the time of the call.
 */
using System;
using System.Linq;

//【マスターデータ】キャラステータスデータ
[Serializable]
public class CharacterStatus_MasterData : MasterData_Base
{
    public CharacterStatusData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public CharacterStatusData GetData(int id)
    {
        return datas.Where(x => x._id == id).FirstOrDefault();
    }
    public CharacterStatusData[] GetDatas(int stage_id)
    {
        // For stage_id 2, low_id is 11 and high_id is 15, so ids 11 to 15 are returned. Stage 0
        // gives ids 1 to 5, and id 0 is never in any range.
        int high_id = (stage_id + 1) * 5;
        int low_id = stage_id * 5 + 1;
        return datas.Where(x => x._id >= low_id && x._id <= high_id).ToArray();
    }
    public int GetDataCount()
    {
        return datas.Length;
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
        // The expression (id-1)/5 maps ids 1–5 to stage 0 and ids 6–10 to stage 1. For id 0,
        // (-1)/5 truncates to 0 in C#, so it already matches stage 0. The explicit id 0 check
        // keeps that record for every other stage too.
        CharacterStatusData[] d = datas.Where(x => ((x._id - 1) / 5) == stage_id || x._id == 0).ToArray();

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
    //--------------------------------------------------------------------------------*キャラステータスデータ
    [Serializable]
    public class CharacterStatusData
    {
        //データ開始行
        /*
            | --- | --- | --- | --- | --- | --- |
            | id | character_name | hp | speed | skill_ids | exp |
            | 1 | sakamoto | 15 | 5 | [226, 240, 241, 920] | 50 |
        */
        //データ開始列
        public int _id; // id
        public string _character_name; // キャラ名
        public string _character_name_en; // キャラ名
        public string _character_name_zh; // キャラ名
        public int _hp; // hp
        public int _speed; // speed
        public int[] _skill_ids; // スキルid配列
        public int[] _skill_use_ratios; // スキル使用率配列
        public int _exp; // 経験値
        public int _move_probability; // 移動確率
        public int _chase_range; // 追跡範囲
    }
}
