/*
 * Places marker icons over prepare-scene buttons that have something new at the current story
 * point. UpdateMark clears the old markers first. It then picks buttons unlocked exactly at the
 * current chapter and event step, or named by a talk event for the current place, and puts one
 * marker at each distinct button position. Markers are pooled: GetMarkObj reuses an inactive one
 * or instantiates a new one under _parentTr, and Terminate returns every active child to the pool.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prepare_ButtonMenu;

public class PrepareNextMark_Menu : MenuBase
{
    [SerializeField] Transform _parentTr;
    [SerializeField] RectTransform _markObjPrefab;
    /// <summary>
    /// Holds deactivated markers; every marker stays parented under _parentTr whether it is pooled
    /// or in use.
    /// </summary>
    Queue<RectTransform> _nextMarkObjPool = new();

    private RectTransform GetMarkObj()
    {
        RectTransform markObjTr = null;
        if (_nextMarkObjPool.Count > 0)
        {
            markObjTr = _nextMarkObjPool.Dequeue();
        }
        else
        {
            markObjTr = Instantiate<RectTransform>(_markObjPrefab, _parentTr);
        }
        markObjTr.gameObject.SetActive(true);
        return markObjTr;
    }
    private void ReturnMarkObj(RectTransform markObjTr)
    {
        markObjTr.gameObject.SetActive(false);
        _nextMarkObjPool.Enqueue(markObjTr);
    }

    public async void UpdateMark(PrepareButton_MasterData.PrepareButtonData[] usePrepareButtonDatas)
    {
        // Awaited first so old markers are back in the pool before new ones are taken. Because
        // UpdateMark is async void, callers cannot await the placement.
        await Terminate();
        // まず出現条件を満たしているのを抜き出して
        var progressmanager = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
        // 現在のイベントの状況を取得
        int chapter = progressmanager._chapter;
        int eventProgress = progressmanager._event_progress;
        int place_type = (int)progressmanager._placeType;

        // 現在の場所で発生する、ボタンを出現させるイベントのIDを抜き出し
        HashSet<int> markButtonIds = new();
        markButtonIds = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareTalkEvent_MasterData>().GetButtonIdDatas(chapter, eventProgress, place_type).ToHashSet<int>();

        // 現在のイベントの状況を判別する用のトリガーを計算
        // 構造的にイベントの個数は10こまで
        int anlock_id = chapter * 10 + eventProgress;

        // 現在の準備シーンで使ってるボタンから、出現条件を満たしているもののみ抜き出し
        PrepareButton_MasterData.PrepareButtonData[] usePrepareButtons = usePrepareButtonDatas
            .Where(x => x._anlock_scenario_id == anlock_id || markButtonIds.Contains((int)x._prepareButtonType))
            .ToArray();

        // 座標の被りを無くす
        HashSet<Vector2> posSet = new();
        foreach (PrepareButton_MasterData.PrepareButtonData buttonData in usePrepareButtons)
        {
            // Buttons sharing a position yield a single entry, so stacked buttons get one marker.
            posSet.Add(new Vector2(buttonData._button_pos_x, buttonData._button_pos_y));
        }

        // マークを設置
        foreach (Vector2 pos in posSet)
        {
            // 非アクティブのマークを取得して
            var markObj = GetMarkObj();
            // データに応じて場所とか変えて
            markObj.anchoredPosition = pos;

        }
    }

    public async override UniTask Terminate()
    {
        // Each child of _parentTr is cast to RectTransform while enumerating. Only active ones are
        // returned, so markers already in the pool are not queued twice.
        foreach (RectTransform markObjTr in _parentTr)
        {
            if (markObjTr.gameObject.activeSelf)
            {
                markObjTr.gameObject.SetActive(false);
                ReturnMarkObj(markObjTr);
            }
        }

        await base.Terminate();
    }
}
