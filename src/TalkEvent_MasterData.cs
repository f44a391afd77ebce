/*
 * Holds talk event rows, where one id groups several rows and _sort_id orders them. GetTalkDatas
 * returns the rows for one id in that order, or an empty array when none match. Sneaking narrowing
 * keeps rows whose id's hundreds digit equals the stage id, and the other narrowings leave the
 * data as loaded.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TalkEvent_MasterData : MasterData_Base
{
    public TalkEventData[] datas;

    [System.Serializable]
    public class TalkEventData
    {
        public int _id;
        public int _sort_id;
        public TalkEventManager.eTalkEventType _eventType;
        public int[] _params;
        public string _message;
        public string _message_en;
        public string _message_zh;
    }

    /// <summary>
    /// Values run from 0 to 6 in declaration order, and MAX is 7, the number of box types.
    /// </summary>
    public enum eTextBoxType
    {
        LEFT_TALK = 0,
        LEFT_THINK,
        LEFT_SHOUT,
        RIGHT_TALK,
        RIGHT_THINK,
        RIGHT_SHOUT,
        RIGHT_TALK_SILENT,
        MAX
    }

    /// <summary>
    /// データ数を指定する
    /// </summary>
    /// <returns>指定したデータ数</returns>
    public int GetDataCount()
    {
        return datas.Length;
    }

    /// <summary>
    /// トークイベントを検索して返す
    /// </summary>
    /// <param name="id">検索するトークイベントのid</param>
    /// <returns>検索結果</returns>
    public TalkEventData[] GetTalkDatas(int id)
    {
        return datas.Where(x => x._id == id).OrderBy(x => x._sort_id).ToArray();
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとスニーキングパートに使うデータ以外を削除する
    /// </summary>
    /// <param name="stage_id">遊んでいるステージのid</param>
    public override void NarrowDataSneakingPart(int stage_id)
    {
        // Digits above the hundreds are ignored, e.g. id 5312 gives 312/100 = 3 and is kept for
        // stage 3.
        var narrowed_datas = datas.Where(x => (x._id % 1000) / 100 == stage_id).ToArray();
        datas = narrowed_datas;
    }

    /// <summary>
    /// 読み込んだマスターデータを入れると準備パートに使うデータ以外を削除する
    /// </summary>
    /// <param name="scenario_id">遊んでいるシナリオのid</param>
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとデッキ編集画面用以外のデータを削除する
    /// </summary>
    public override void NarrowDataDeckEdit()
    {
    }
}
