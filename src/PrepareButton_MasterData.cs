/*
 * Holds the preparation scene's button definitions parsed from JSON. Each entry ties a button type
 * to names in three languages, a place, two scenario ids, a position and a background id. Lookups
 * filter the datas array by place or by button type. The narrowing hooks are empty, so every
 * loaded entry stays searchable.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

[Serializable]
public class PrepareButton_MasterData : MasterData_Base
{
    /// <summary>
    /// JsonUtility fills this array only when the JSON key is also named datas.
    /// </summary>
    public PrepareButtonData[] datas;

    /// <summary>
    /// 準備シーンのボタンデータの数を取得
    /// </summary>
    /// <returns></returns>
    public int GetDataCount()
    {
        return datas.Length;
    }

    /// <summary>
    /// 準備シーンの指定した場所のボタンデータを全て取得
    /// </summary>
    /// <param name="placeType"></param>
    /// <returns></returns>
    public PrepareButtonData[] GetDatas(ProgressData.ePlaceType placeType)
    {
        // Where plus ToArray gives an empty array, not null, when no button has the given place.
        var data = datas.Where(x => x._placeType == placeType).ToArray();
        if(data == null)
        {
            Debug.LogError("ID:" + placeType.ToString() + "の会話データがありません");
        }

        return data;
    }

    /// <summary>
    /// 準備シーンの指定したボタンデータを取得
    /// </summary>
    /// <param name="prepareButtonType"></param>
    /// <returns></returns>
    public PrepareButtonData GetData(Prepare_ButtonMenu.ePrepareButtonType prepareButtonType)
    {
        // Returns the first matching entry in array order, or null when none matches.
        return datas.Where(x => x._prepareButtonType == prepareButtonType).FirstOrDefault();
    }

    public override void NarrowDataSneakingPart(int stage_id) { }
    public override void NarrowDataPreparePart(int scenario_id) { }
    public override void NarrowDataDeckEdit() { }

    [Serializable]
    public class PrepareButtonData
    {
        public Prepare_ButtonMenu.ePrepareButtonType _prepareButtonType;
        public string _button_name;
        public string _button_name_en;
        public string _button_name_zh;
        public ProgressData.ePlaceType _placeType;
        public int _anlock_scenario_id;
        public int _lock_scenario_id;
        public int _button_pos_x;
        public int _button_pos_y;
        public int _background_id;

    }
}
