/*
 * Holds help pages in which several records share one _id as a topic, ordered within it by
 * _sort_id. The lookups return a topic's pages in order, one page by id and sort id, or one record
 * per topic for a title list. None of the narrowing hooks change the array.
 */
using System;
using System.Linq;
using UnityEngine;

//【マスターデータ】ヘルプデータ
[Serializable]
public class Help_MasterData : MasterData_Base
{
    public HelpData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public HelpData[] GetDatas(int id)
    {
        // The sort makes pages come out in order even when they are stored out of order. OrderBy
        // is stable, so pages with equal sort ids keep their stored order.
        return datas.Where(x => x._id == id).OrderBy(x => x._sort_id).ToArray();
    }
    public HelpData GetData(int id, int sort_id)
    {
        // Every candidate shares the same sort id, so the ordering does not change which record is
        // chosen. The first stored match wins, and null is returned when there is none.
        return datas.Where(x => x._id == id && x._sort_id == sort_id).OrderBy(x => x._sort_id).FirstOrDefault();
    }
    public HelpData[] GetAllTitleDatas()
    {
        // Groups appear in the order their ids first occur, and First takes each group's first
        // stored record, not the lowest _sort_id. For example, stored records (id 1, sort 2) then
        // (id 1, sort 0) yield the sort-2 record.
        return datas.GroupBy(x => x._id).Select(x => x.First()).ToArray();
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
    //--------------------------------------------------------------------------------*ヘルプデータ
    [Serializable]
    public class HelpData
    {
        //データ開始行
        /*
            | ---  | ---  | ---  | ---  | ---  | ---  | ---  | ---  | ---  |
            | id | title_name | sprite_id | header_name | text |
            | 0 | 操作説明 | 0 | 操作一覧 | キャラを移動することで学校を脱出せよ。 |
        */
        //データ開始列
        public int _id;
        /// <summary>
        /// Orders pages within the same _id, as used by GetDatas.
        /// </summary>
        public int _sort_id;
        public string _title_name;            // タイトル名
        public string _title_name_en;         // タイトル名
        public string _title_name_zh;         // タイトル名
        public int _sprite_id;                // スプライト画像のid
        public string _header_name;           // ヘッダー名
        public string _header_name_en;        // ヘッダー名
        public string _header_name_zh;        // ヘッダー名
        public string _text;                  // テキスト文
        public string _text_en;               // テキスト文
        public string _text_zh;               // テキスト文
    }
}
