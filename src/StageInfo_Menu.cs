/*
 * Fills the stage info panel with a stage's enemies and restraint text, or hides everything when
 * the stage id is -1. UpdateStageInfo loads the stage's enemy status rows ordered by id. It writes
 * each row's localized name and enemy sprite into the slot with the same index, then builds the
 * restraint line from two system texts. ClearInfo hides every slot and the restraint text, and
 * Terminate calls it so the panel is empty after the menu ends.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ情報のUI制御クラス
/// </summary>
public class StageInfo_Menu : MenuBase
{
    [SerializeField] private TextMeshProUGUI[] _enemyNameTexts;
    [SerializeField] private TextMeshProUGUI _restraintTypeText;
    [SerializeField] private Image[] _enemyImages;

    /// <summary>
    /// ステージのIDから敵の情報を更新
    /// </summary>
    /// <param name="stage_id">ステージのID　-1のとき非アクティブに</param>
    public void UpdateStageInfo(int stage_id)
    {
        if (stage_id == -1)
        {
            ClearInfo();
            return;
        }

        // ステージで出る敵をIDの小さい順にすべて取得
        CharacterStatus_MasterData.CharacterStatusData[] statusDatas =
            SingletonMonobehaviour<MasterDataManager>.instance.
            GetMasterData<CharacterStatus_MasterData>().GetDatas(stage_id: stage_id).
            OrderBy(x => x._id).ToArray();

        // Stages 1 and 5 have no fifth enemy, so slot 4 is emptied and hidden after the fill loop.
        bool isActive = !(stage_id == 1 || stage_id == 5);

        // Slots are matched by index, so both arrays need at least as many entries as the stage
        // has enemies. Slots past the last enemy are left as they were.
        for (int i = 0; i < statusDatas.Length; i++)
        {
            // 名前表示:ロカライズしないと英語の場合は何も表示されない
            var statusData = statusDatas[i];
            var text = _enemyNameTexts[i];
            var image = _enemyImages[i];

            // 文字更新
            _enemyNameTexts[i].text =
                SingletonMonobehaviour<LanguageManager>.instance.
                GetLanguageText(LanguageManager.eLanguageTextType.CHARACTER_NAME_TEXT, statusData._id);

            // 画像更新
            _enemyImages[i].sprite =
                SingletonMonobehaviour<SpriteManager>.instance.
                GetSprite(statusData._id, type: PrefabLoader.eSpriteAssetType.ENEMY);

            // 有効化してなかったら有効化
            if (!image.gameObject.activeSelf)
            {
                image.gameObject.SetActive(true);
            }
            if (!text.gameObject.activeSelf)
            {
                text.gameObject.SetActive(true);
            }
        }

        // 1と5の場合5人目はなし
        if (!isActive)
        {
            // Runs after the loop, so it overrides anything the loop wrote into slot 4.
            _enemyNameTexts[4].text = "";
            _enemyImages[4].sprite = null;
            _enemyImages[4].gameObject.SetActive(false);
            _enemyNameTexts[4].gameObject.SetActive(false);
        }

        // 拘束状況
        string text_front = SingletonMonobehaviour<LanguageManager>.instance.
            GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100007);
        // The second text id is offset by the stage id. For example, stage 3 reads text 100011
        // after the shared prefix text 100007.
        int tmp2_id = 100008 + stage_id;
        string text_back = SingletonMonobehaviour<LanguageManager>.instance.
            GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, tmp2_id);
        _restraintTypeText.text = text_front + text_back;

        // 有効化してなかったら有効化
        if (_restraintTypeText.gameObject.activeSelf == false)
            _restraintTypeText.gameObject.SetActive(true);
    }

    /// <summary>
    /// 表示内容のクリア
    /// </summary>
    private void ClearInfo()
    {
        // Only hides the objects; names and sprites stay set until the next UpdateStageInfo.
        foreach (TMP_Text text in _enemyNameTexts)
        {
            text.gameObject.SetActive(false);
        }
        foreach (Image image in _enemyImages)
        {
            image.gameObject.SetActive(false);
        }
        _restraintTypeText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 終了することを外部に伝えるメソッド
    /// メニューの終了後に呼ばれる処理
    /// サウンドやモデルのキャッシュ削除、次のメニューデータをセットしたりする
    /// </summary>
    public override async UniTask Terminate()
    {
        ClearInfo();
        await base.Terminate();
    }

}
