/*
 * Holds talk messages keyed by id and returns one by id, or null if there is none. All three
 * narrowing hooks are empty, so the full set stays loaded in every part.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TalkMessage_MasterData : MasterData_Base
{
    public TalkMessageData[] datas;

    [System.Serializable]
    public class TalkMessageData
    {
        public int _id;
        public string _message;
    }

    /// <summary>
    /// トークメッセージをidで検索して返す
    /// </summary>
    /// <param name="id">検索するid</param>
    /// <returns>検索結果、見つからなかったらnull</returns>
    public TalkMessageData GetData(int id)
    {
        // Scans the whole array on each call, and with duplicate ids the first in array order
        // wins.
        return datas.Where(x => x._id == id).FirstOrDefault();
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとスニーキングパートに使うデータ以外を削除する
    /// </summary>
    /// <param name="stage_id">遊んでいるステージのid</param>
    public override void NarrowDataSneakingPart(int stage_id)
    {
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
