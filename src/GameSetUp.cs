/*
 * Runs the game's startup sequence from Start: master data, language, user data, prefabs, sprite
 * skins and skills, then atlas caches and the part controller. Each step is awaited or called in
 * turn, so no step begins before the one above it has finished.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class GameSetUp : MonoBehaviour
{

    private PrefabLoader _prefabLoader;

    async private void Start()
    {
        // マスターデータファイルの取得
        await SingletonMonobehaviour<MasterDataManager>.instance.SetUpMasterDataInitialize();

        // Sets DOTween's pool capacity to 500 tweens and 50 sequences up front.
        DG.Tweening.DOTween.SetTweensCapacity(500, 50);

        // 言語関連の各種機能の初期化
        SingletonMonobehaviour<LanguageManager>.instance.Initialize();

        // プレイヤーデータを現在見ているスロットから引用してデータ更新する 
        SingletonMonobehaviour<GameDataManager>.instance.LoadUserData();

        // PrefabのLoad
        _prefabLoader = new PrefabLoader();
        // Awaited, so the sprite and skill setup below starts only after prefab loading has
        // completed.
        await _prefabLoader.PrefabsLoad();

        // 自キャラのスキン初期化
        SingletonMonobehaviour<SpriteManager>.instance.Initialize();

        // スキル管理クラスの初期化
        SingletonMonobehaviour<SkillManager>.instance.Initialize();

        // マスターデータのReleaseのReleaseを行う. SkillManagerで使用するため現在はRelease処理を行わず、ここで行う.
        SingletonMonobehaviour<MasterDataManager>.instance.ReleaseMasterData();

        // アトラス事前キャッシュ
        await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync(AtlasManager.eAtlasType.GENERAL_LARGE);
        await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync(AtlasManager.eAtlasType.GENERAL_SMALL);
        await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync(AtlasManager.eAtlasType.CARD);

        // パーツコントローラーの初期化(併設)
        await SingletonMonobehaviour<PartController>.instance.Initialize();
    }

    private void DeleteSetIntData()
    {
        // Clears the PlayerPrefs keys lose_event_stage_0 through lose_event_stage_6, then the menu
        // selection key.
        for (int i = 0; i < 7; i++)
        {
            PlayerPrefs.DeleteKey("lose_event_stage_" + i.ToString());
        }
        PlayerPrefs.DeleteKey("SaveMenuSelectButtonCash");
        
    }
}
