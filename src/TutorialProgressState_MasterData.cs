/*
 * Holds one row per tutorial step: which menu and button may be used, the guide message in three
 * languages, and the guide box position and size. GetData finds the row whose id equals the step
 * enum's integer value, so the master data ids must follow that enum. The narrowing hooks leave
 * the data as loaded.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TutorialProgressState_MasterData : MasterData_Base
{
    public TutorialProgressStateData[] datas;

    [System.Serializable]
    public class TutorialProgressStateData
    {
        public int _id;
        public TutorialProgressState.eOperatableMenuType _operatableMenuType;
        public int _operatable_button_id;
        public string _message;
        public string _message_en;
        public string _message_zh;
        public float _guide_pos_x;
        public float _guide_pos_y;
        public float _guide_size_x;
        public float _guide_size_y;
    }

    /// <summary>
    /// チュートリアルの状態をidで検索して返す
    /// </summary>
    /// <param name="tutorialProgressType">検索するチュートリアルの状態</param>
    /// <returns>検索結果、見つからなかったらnull</returns>
    public TutorialProgressStateData GetData(TutorialProgressState.eTutorialProgressType tutorialProgressType)
    {
        // A step with no matching row gives null rather than an exception, so callers have to
        // check.
        return datas.Where(x => x._id == (int)tutorialProgressType).FirstOrDefault();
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
    /// 読み込んだマスターデータを入れると、スニーキングパートに使うデータ以外削除する
    /// </summary>
    /// <param name="stage_id">遊んでいるステージのid</param>
    public override void NarrowDataSneakingPart(int stage_id)
    {
    }

    /// <summary>
    /// 読み込んだマスターデータを入れると、準備パートに使うデータ以外削除する
    /// </summary>
    /// <param name="scenario_id">遊んでいるシナリオのid</param>
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }

    /// <summary>
    /// 読み込んだマスターデータを入れると、デッキ編集画面用のデータ以外削除する
    /// </summary>
    public override void NarrowDataDeckEdit()
    {
    }
}
