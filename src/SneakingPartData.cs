/*
 * Immutable argument for opening the sneaking part. It always carries a stage id, plus an optional
 * memory flag, saved sneaking data to resume from, and talk data, which default to false or null.
 */
using UnityEngine;

public class SneakingPartData : PartOpenData
{
    public SneakingPartData(int stage_id, bool is_memory = false, SneakingData loadSneakingData = null, TalkEvent_MasterData.TalkEventData[] talkDatas = null)
    {
        _stage_id = stage_id;

        _is_memory = is_memory;

        _loadSneakingData = loadSneakingData;

        _talkDatas = talkDatas;
    }

    public int _stage_id { get; private set; }

    /// <summary>
    /// データを記録するか
    /// </summary>
    public bool _is_memory { get; private set; }

    /// <summary>
    /// 読み込みパートかどうか
    /// </summary>
    public SneakingData _loadSneakingData { get; private set; }

    public TalkEvent_MasterData.TalkEventData[] _talkDatas { get; private set; }
}
