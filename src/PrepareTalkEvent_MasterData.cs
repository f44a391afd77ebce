/*
 * Holds the talk lines for the prepare part and picks them by a numeric id that packs chapter,
 * place, button and event progress into decimal digits. Each lookup sorts its matches by _sort_id
 * and stores them in _cash_datas, and GetTalkData reads from that array, so a lookup has to run
 * first. NarrowDataPreparePart keeps only the current chapter's rows plus the rows below 10000.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PrepareTalkEvent_MasterData : MasterData_Base
{
    public PrepareTalkEventData[] datas;
    public PrepareTalkEventData[] _cash_datas { get; private set; }

    [System.Serializable]
    public class PrepareTalkEventData
    {
        public int _id;
        public int _sort_id;
        public PrepareTalkEvent.eTalkActionType _talkActionType;
        public int[] _params;
        public string _message;
        public string _message_en;
        public string _message_zh;
    }
    /// <summary>
    /// データ数を指定する
    /// </summary>
    /// <returns>指定したデータ数</returns>
    public int GetDataCount()
    {
        return datas.Length;
    }

    public PrepareTalkEventData[] GetTalkDatas(int prepare_button_id)
    {
        var progressData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
        var chapter = progressData._chapter;
        var event_progress = progressData._event_progress;
        var place = progressData._placeType;

        // Id layout is chapter*10000 + place*1000 + button*10 + progress, e.g. chapter 2, place 3,
        // button 4, progress 1 gives 23041.
        var talk_event_not_progress = chapter * 10000 + (int)place * 1000 + prepare_button_id * 10;

        System.Func<PrepareTalkEventData, bool> search_begin_event_func = x => x._id == talk_event_not_progress + event_progress;

        PrepareTalkEventData[] result_datas = datas.Where(search_begin_event_func).ToArray();

        //if notfound prepare_button_event then found first_part_button_event
        if (result_datas.Length == 0)
        {
            // The fallback id has no chapter and a last digit of 9, e.g. place 3, button 4 gives
            // 3049, which is below 10000 and so kept by NarrowDataPreparePart.
            talk_event_not_progress = (int)place * 1000 + prepare_button_id * 10 + 9;
            System.Func<PrepareTalkEventData, bool> common_prepare_event_part_func = x => x._id == talk_event_not_progress;
            result_datas = datas.Where(common_prepare_event_part_func).ToArray();
        }

        result_datas = result_datas.OrderBy(x => x._sort_id).ToArray();

        _cash_datas = result_datas;

        return result_datas;
    }

    /// <summary>
    /// 検証用
    /// </summary>
    /// <param name="sort_id"></param>
    /// <returns></returns>
    public PrepareTalkEventData GetTalkData(int sort_id)
    {
        // Indexes the array from the last lookup by position in sorted order, so the argument must
        // be within that array's length.
        return _cash_datas[sort_id];
    }

    public PrepareTalkEventData[] GetTalkDatasDirect(int talk_id)
    {
        PrepareTalkEventData[] result_datas = datas.Where(x => x._id == talk_id).OrderBy(x => x._sort_id).ToArray();
        _cash_datas = result_datas;
        return result_datas;
    }

    public int[] GetButtonIdDatas(int chapter, int event_progress, int place)
    {
        var event_id = chapter * 10000 + place * 1000 + event_progress;
        // Each row id has its tens and hundreds digits removed before the compare, and those
        // digits are returned as the button id. For example, row 23041 becomes 23000 + 1 = 23001,
        // which matches chapter 2, place 3, progress 1, and (23041/10)%100 gives button 4.
        return datas.Where(x => (x._id - x._id % 1000 + (x._id % 10)) == event_id).Select(x => (x._id / 10) % 100).ToArray();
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
    /// <param name="chapter_id">遊んでいるチャプターのid</param>
    public override void NarrowDataPreparePart(int chapter_id)
    {
        var narrowed_datas = datas.Where(x => x._id / 10000 == chapter_id || x._id < 10000).ToArray();
        datas = narrowed_datas;
    }

    /// <summary>
    /// 読み込んだマスターデータを入れるとデッキ編集画面用以外のデータを削除する
    /// </summary>
    public override void NarrowDataDeckEdit()
    {

    }
}
