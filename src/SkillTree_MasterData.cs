/*
 * Holds skill tree nodes, each with unlock button ids, a grid position and the experience it
 * needs, and finds them by id. GetAllDatas returns a new array from ToArray, so replacing its
 * entries does not change datas. Only the deck edit narrowing changes the data.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SkillTree_MasterData : MasterData_Base
{
    public SkillTreeData[] datas;

    [System.Serializable]
    public class SkillTreeData
    {
        public int _id;
        public int[] _anlock_button_ids;
        public int _button_horizontal_pos;
        public int _button_vertical_pos;
        public int[] _need_experiences;
    }

    /// <summary>
    /// スキルツリーのデータをidで検索して返す
    /// </summary>
    /// <param name="id">検索するid</param>
    /// <returns>検索結果、見つからなかったらnull</returns>
    public SkillTreeData GetData(int id)
    {
        // Returns the first row with this id, or null when none matches. Later rows with the same
        // id are never reached.
        return datas.Where(x => x._id == id).FirstOrDefault();
    }

    /// <summary>
    /// 全てのデータを持ってくる
    /// </summary>
    /// <returns>すべてのデータ</returns>
    public SkillTreeData[] GetAllDatas()
    {
        return datas.ToArray();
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
    /// 読み込んだマスターデータを入れるとデッキ編集画面用のデータ以外を削除する
    /// </summary>
    public override void NarrowDataDeckEdit()
    {
        // Narrowing replaces datas, so afterwards GetData returns null for any id above 35.
        var narrowed_datas = datas.Where(x => x._id <= 35).ToArray();
        datas = narrowed_datas;
    }
}
