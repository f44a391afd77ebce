/*
 * Loads game assets through Unity Addressables. PrefabsLoad awaits each menu prefab in turn, and
 * each one is instantiated inactive, initialized and registered with MenuManager under its
 * component type's name. The static loaders build an address from a base path table plus ids
 * padded to three digits, block until the asset arrives (the audio loader awaits instead), and
 * push the handle onto the shared _handles list. ClearCash later releases that list in one pass.
 * ExistLoadPlayerSpriteAsset only asks whether an address exists, so a caller can test before
 * loading a player sprite.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

public class PrefabLoader
{
    public async UniTask PrefabsLoad()
    {
        await MenuAssetsLoad();
    }

    /// <summary>
    /// Each await finishes before the next starts, so menus are registered in the order listed, and
    /// a load that throws stops every later one from being registered. Addresses are
    /// _addressable_menu_path plus a relative path, e.g.
    /// "Assets/Prefab/Menu/TitleMenu/Title.prefab".
    /// </summary>
    private async UniTask MenuAssetsLoad()
    {
        //メニュー
        {
            //タイトル
            await MenuAssetLoad<Caution_Menu>(_addressable_menu_path + "TitleMenu/CautionMenu.prefab");

            await MenuAssetLoad<Title_Menu>(_addressable_menu_path + "TitleMenu/Title.prefab");

            await MenuAssetLoad<Gallary_ButtonMenu>(_addressable_menu_path + "TitleMenu/GallaryMenu.prefab");

            //ホーム
            await MenuAssetLoad<Home_Menu>(_addressable_menu_path + "HomeMenu/Home.prefab");

            await MenuAssetLoad<CharacterSprite_Menu>(_addressable_menu_path + "PrepareTalkMenu/CharacterSpriteMenu.prefab");

            //スニーキング

            await MenuAssetLoad<SneakingBackground_Menu>(_addressable_menu_path + "SneakingMenu/SneakingBackgroundMenu.prefab");
            await MenuAssetLoad<BattleEnemy_Menu>(_addressable_menu_path + "SneakingMenu/BattleEnemyMenu/BattleEnemyMenu.prefab");
            await MenuAssetLoad<Sneaking_Menu>(_addressable_menu_path + "SneakingMenu/SneakingMenu.prefab");
            await MenuAssetLoad<SneakingAction_ButtonMenu>(_addressable_menu_path + "SneakingMenu/SneakingActionMenu.prefab");
            await MenuAssetLoad<SneakingMessage_Menu>(_addressable_menu_path + "SneakingMenu/SneakingMessageMenu/SneakingMessageMenu.prefab");
            await MenuAssetLoad<MiniMap_Menu>(_addressable_menu_path + "SneakingMenu/MiniMapMenu/MiniMapMenu.prefab");
            await MenuAssetLoad<PlayerSprite_Menu>(_addressable_menu_path + "SneakingMenu/PlayerStatusMenu/PlayerSpriteMenu.prefab");
            await MenuAssetLoad<PlayerStatus_Menu>(_addressable_menu_path + "SneakingMenu/PlayerStatusMenu/PlayerStatusMenu.prefab");
            await MenuAssetLoad<HandCard_Menu>(_addressable_menu_path + "SneakingMenu/HandCardMenu/HandCardMenu.prefab");
            await MenuAssetLoad<PlayerBuff_Menu>(_addressable_menu_path + "SneakingMenu/PlayerStatusMenu/PlayerBuffMenu.prefab");
            await MenuAssetLoad<PlayerBadState_ButtonMenu>(_addressable_menu_path + "SneakingMenu/PlayerStatusMenu/PlayerBadStatusButtonMenu.prefab");
            await MenuAssetLoad<Onomatopia_Menu>(_addressable_menu_path + "SneakingMenu/PlayerStatusMenu/OnomatopiaMenu.prefab");
            await MenuAssetLoad<SneakingTalk_Menu>(_addressable_menu_path + "SneakingMenu/SneakingTalkMenu.prefab");
            await MenuAssetLoad<SelectUseCard_ButtonMenu>(_addressable_menu_path + "SneakingMenu/HandCardMenu/SelectUseCardMenu.prefab");
            await MenuAssetLoad<SelectMove_ButtonMenu>(_addressable_menu_path + "SneakingMenu/MiniMapMenu/SelectMoveMenu.prefab");
            await MenuAssetLoad<SelectTarget_ButtonMenu>(_addressable_menu_path + "SneakingMenu/BattleEnemyMenu/SelectTargetMenu.prefab");
            await MenuAssetLoad<DamageDisplay_Menu>(_addressable_menu_path + "SneakingMenu/BattleEnemyMenu/DamageDisplayMenu.prefab");
            await MenuAssetLoad<Mission_Menu>(_addressable_menu_path + "SneakingMenu/SneakingMissionMenu.prefab");

            //チュートリアル
            await MenuAssetLoad<TutorialGuide_Menu>(_addressable_menu_path + "TutorialMenu/TutorialGuideMenu.prefab");
            await MenuAssetLoad<TutorialMessage_Menu>(_addressable_menu_path + "TutorialMenu/TutorialMessageMenu.prefab");

            //準備会話
            await MenuAssetLoad<Prepare_ButtonMenu>(_addressable_menu_path + "PrepareMenu/PrepareMenu.prefab");
            await MenuAssetLoad<PrepareNextMark_Menu>(_addressable_menu_path + "PrepareMenu/PrepareNextMarkMenu.prefab");
            await MenuAssetLoad<PrepareSystem_ButtonMenu>(_addressable_menu_path + "PrepareMenu/PrepareSystemMenu/PrepareSystemButtonMenu.prefab");

            //スニーキング結果発表
            await MenuAssetLoad<LoseSprite_Menu>(_addressable_menu_path + "LoseTalkMenu/LoseSpriteMenu.prefab");
            await MenuAssetLoad<LoseTalk_Menu>(_addressable_menu_path + "LoseTalkMenu/LoseTalkMenu.prefab");
            await MenuAssetLoad<Lose_Menu>(_addressable_menu_path + "LoseTalkMenu/LoseMenu.prefab");

            //デッキ編成
            await MenuAssetLoad<DeckEdit_Menu>(_addressable_menu_path + "PrepareMenu/DeckEdit/DeckEditMenu.prefab");
            await MenuAssetLoad<DecreaseDeck_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/DecreaseDeckMenu.prefab");
            await MenuAssetLoad<PossessionCard_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/PossessionCardMenu.prefab");
            await MenuAssetLoad<ChangeDeck_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/ChangeDeckMenu.prefab");
            await MenuAssetLoad<DeckEdit_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/DeckEditButtonMenu.prefab");
            await MenuAssetLoad<CardText_Menu>(_addressable_menu_path + "PrepareMenu/DeckEdit/CardTextMenu.prefab");
            await MenuAssetLoad<LearnSkillBack_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/LearnSkill/LearnSkillBackButtonMenu.prefab");
            await MenuAssetLoad<LearnSkill_ButtonMenu>(_addressable_menu_path + "PrepareMenu/DeckEdit/LearnSkill/LearnSkillButtonMenu.prefab");
            await MenuAssetLoad<SortFilter_Menu>(_addressable_menu_path + "PrepareMenu/DeckEdit/SortFilterMenu.prefab");

            //推理
            await MenuAssetLoad<Memory_ButtonMenu>(_addressable_menu_path + "PrepareMenu/Memory/MemoryButtonMenu.prefab");
            await MenuAssetLoad<StageInfo_Menu>(_addressable_menu_path + "PrepareMenu/Memory/StageInfoMenu.prefab");

            //全般
            await MenuAssetLoad<SystemWindow_Menu>(_addressable_menu_path + "GeneralMenu/SystemWindowMenu/SystemWindowMenu.prefab");
            await MenuAssetLoad<BadStateSettingsWindow_Menu>(_addressable_menu_path + "GeneralMenu/SystemWindowMenu/BadStateSettingsMenu.prefab");
            await MenuAssetLoad<OperateGuide_Menu>(_addressable_menu_path + "GeneralMenu/OperateGuideMenu.prefab");
            await MenuAssetLoad<DecisionWindow_Menu>(_addressable_menu_path + "GeneralMenu/DecisionWindow.prefab");
            await MenuAssetLoad<CheckWindow_Menu>(_addressable_menu_path + "GeneralMenu/CheckWindow.prefab");
            await MenuAssetLoad<TalkChoiceWindow_Menu>(_addressable_menu_path + "GeneralMenu/TalkChoiceWindow.prefab");
            await MenuAssetLoad<HelpWindow_Menu>(_addressable_menu_path + "GeneralMenu/HelpWindow/HelpWindow.prefab");
            await MenuAssetLoad<DifficultWindow_Menu>(_addressable_menu_path + "GeneralMenu/DifficultyWindowMenu.prefab");

            //セーブ
            await MenuAssetLoad<SelectSaveSlot_Menu>(_addressable_menu_path + "SaveMenu/SelectSaveSlotMenu.prefab");

            //デバック
            await MenuAssetLoad<DebugCharOperate_ButtonMenu>(_addressable_menu_path + "DebugCharMenu/DebugCharOperateMenu.prefab");
        }
    }

    /// <summary>
    /// The prefab's root must carry a T component. If GetComponent finds none, t is null and the
    /// Initialize call throws before anything is registered.
    /// </summary>
    private async UniTask MenuAssetLoad<T>(string path) where T : MenuBase
    {
        // The handle from this load is not stored in _handles, so ClearCash does not release menu
        // prefabs.
        GameObject @object = await Addressables.LoadAssetAsync<GameObject>(path);

        //生成
        GameObject newgamobj = UtilityExpand.Instantiate(@object);
        // Deactivated right away, so the copy stays hidden while it is initialized and registered.
        newgamobj.SetActive(false);
        T t = newgamobj.GetComponent<T>();

        t.Initialize();

        // The key is the bare class name, e.g. "Title_Menu" for Title_Menu, so two menu types with
        // the same name in different namespaces would share one key.
        SingletonMonobehaviour<MenuManager>.instance.AddMenuList(typeof(T).Name, t);
    }

    /// <summary>
    /// Only EFFECT gets a folder prefix. MENU or MAX leave path empty, so the address is just the
    /// digits. For example, id 7 with EFFECT gives "Assets/DL/GameObject/BattleEffect/007".
    /// </summary>
    public static GameObject LoadGameObjectAsset(int id, eGameObjectAssetType gameObjectAssetType)
    {
        string path = "";

        if (gameObjectAssetType == eGameObjectAssetType.EFFECT)
        {
            path = _addressable_effect_path;
        }

        // The "000" format pads to three digits but never truncates: 7 becomes "007" and 1234
        // stays "1234".
        path += id.ToString("000");

        var handler = Addressables.LoadAssetAsync<GameObject>(path);
        // WaitForCompletion blocks the calling thread until the load ends, which makes this a
        // synchronous call; every static sprite loader below does the same.
        var asset = handler.WaitForCompletion();
        // The handle is kept so ClearCash can release it; the returned asset should not be used
        // after that release.
        _handles.Add(handler);

        return asset;
    }

    public static Sprite LoadSpriteAsset(int id, eSpriteAssetType spriteAssetType)
    {      
        // The address is the type's entry in _sprite_paths plus the three-digit id, e.g. ENEMY
        // with id 12 gives "Assets/DL/Sprite/Enemy/012".
        var handler = Addressables.LoadAssetAsync<Sprite>(_sprite_paths[(int)spriteAssetType] + id.ToString("000"));
        var asset = handler.WaitForCompletion();
        _handles.Add(handler);

        return asset;
    }

    public static Sprite LoadLoseSpriteAsset(int stage_id, int sprite_id, int id, eSpriteAssetType spriteAssetType)
    {
        string path;
        // For example, stage 1, sprite 2 and id 3 with LOSE_SPRITE give
        // "Assets/DL/Sprite/LoseSprite/Stage_001/002/003".
        path = _sprite_paths[(int)spriteAssetType] + "Stage_" + stage_id.ToString("000") + "/" + sprite_id.ToString("000") + "/" + id.ToString("000");

        var handler = Addressables.LoadAssetAsync<Sprite>(path);
        var asset = handler.WaitForCompletion();
        _handles.Add(handler);

        return asset;
    }

    /// <summary>
    /// The default picks the Japanese help folder, and HELP_EN or HELP_ZH select the en and zh
    /// folders. Help title 4 and image 1 with the default give "Assets/DL/Sprite/Help/ja/004/001".
    /// </summary>
    public static Sprite LoadHelpSpriteAsset(int help_title_id, int id, eSpriteAssetType spriteAssetType = eSpriteAssetType.HELP)
    {
        var handler = Addressables.LoadAssetAsync<Sprite>(_sprite_paths[(int)spriteAssetType] + help_title_id.ToString("000") + "/" + id.ToString("000"));
        var asset = handler.WaitForCompletion();
        _handles.Add(handler);

        return asset;
    }

    public static Sprite LoadTalkCharacterSpriteAsset(int character_id, int face_id, eSpriteAssetType spriteAssetType)
    {
        // There is one folder per character and one file per face: character 3 and face 10 with
        // TALK_CHARACTER_SPRITE give "Assets/DL/Sprite/TalkCharacter/003/010".
        var handler = Addressables.LoadAssetAsync<Sprite>(_sprite_paths[(int)spriteAssetType] + character_id.ToString("000") + "/" + face_id.ToString("000"));
        var asset = handler.WaitForCompletion();
        _handles.Add(handler);

        return asset;
    }

    public static Sprite LoadPlayerSpriteAsset(string directory_path, int id)
    {
        // directory_path is inserted verbatim between the "Player" entry and the id with no
        // separator added, so it must carry any slashes the address needs; directory_path "A/" and
        // id 5 give "PlayerA/005".
        var handler = Addressables.LoadAssetAsync<Sprite>(_sprite_paths[(int)eSpriteAssetType.PLAYER] + directory_path + id.ToString("000"));
        var asset = handler.WaitForCompletion();
        _handles.Add(handler);

        return asset;
    }
    /// <summary>
    /// Builds the same address as LoadPlayerSpriteAsset but only asks for its resource locations,
    /// so nothing is loaded. It returns true only when the query succeeded and found at least one
    /// location.
    /// </summary>
    public static async UniTask<bool> ExistLoadPlayerSpriteAsset(string directory_path, int id)
    {
        string _path = _sprite_paths[(int)eSpriteAssetType.PLAYER] + directory_path + id.ToString("000");
        // This handle is released before either return and is not added to _handles.
        var handle = Addressables.LoadResourceLocationsAsync(_path);

        await handle.Task;

        if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
        {
            var locations = handle.Result as IList<IResourceLocation>;
            // A successful query with an empty list still yields false, as does a result that is
            // not an IList<IResourceLocation>.
            bool result = locations != null && locations.Count > 0;
            Addressables.Release(handle);

            return result;
        }

        Addressables.Release(handle);

        return false;
    }

    /// <summary>
    /// Unlike the other loaders, this one awaits the handle's Task instead of blocking, and the
    /// handle joins _handles only after the clip arrives.
    /// </summary>
    public static async Task<AudioClip> LoadAudioClipAssetAsync(int id, bool is_bgm)
    {
        // The flag picks the index of the base path, so a BGM id of 3 gives
        // "Assets/DL/Sound/BGM/003" when eAudioType.BGM converts to 0.
        int audio_index = is_bgm ? (int)eAudioType.BGM : (int)eAudioType.SE;

        var path = _addressable_audio_path[audio_index] + id.ToString("000");
        var loader = Addressables.LoadAssetAsync<AudioClip>(path);

        var clip = await loader.Task;
        _handles.Add(loader);

        return clip;
    }

    /// <summary>
    /// Releases every handle the static loaders recorded, then clears the list so a later call does
    /// not release the same handles twice.
    /// </summary>
    public static async UniTask ClearCash()
    {
        for (int i = 0; i < _handles.Count; i++)
        {
            Addressables.Release(_handles[i]);
        }

        // The list is emptied only after this one-frame yield, once every release call has been
        // issued.
        await UniTask.Yield();
        _handles.Clear();
    }

    /// <summary>
    /// Each value is an index into _sprite_paths, so entries in both places must stay in the same
    /// order. MAX (29) equals the entry count and has no path of its own.
    /// </summary>
    public enum eSpriteAssetType
    {
        ENEMY,
        SNEAKING_BACKGROUND,
        PREPARE_BACKGROUND,
        MINI_MAP,
        TEXTBOX_IMAGE,
        TEXTBOX_TAIL,
        DIRECTION_SPEED_IMAGE,
        TALK_CHARACTER_SPRITE,
        MAP_BASE,
        MAP_BUTTON,
        LOSE_SPRITE,
        HELP,
        HELP_EN,
        HELP_ZH,
        PLAYER,
        ONOMATOPIA_OPEN,
        ONOMATOPIA_CLOSE,
        ONOMATOPIA_PEEK_OPEN,
        ONOMATOPIA_PEEK_CLOSE,
        CARD,
        CARD_NAME,
        CARD_NAME_EN,
        CARD_NAME_ZH,
        CARD_COST,
        CARD_FRAME,
        CARD_SKILL_TYPE,
        MINI_MAP_ICON,
        ENEMY_ACTION_ICON,
        KEY_GUIDE,
        MAX
    }
    public enum eCardSkillIconType
    {
        ATTACK,
        HEAL,
        BAD_HEAL,
        BUFF,
        SPECIAL,
        MAX
    }

    /// <summary>
    /// Only EFFECT has a base folder in LoadGameObjectAsset.
    /// </summary>
    public enum eGameObjectAssetType
    {
        MENU,
        EFFECT,
        MAX,
    }

    /// <summary>
    /// Shared by all static loaders and emptied only by ClearCash. It grows by one per load,
    /// including repeated loads of the same address.
    /// </summary>
    private static List<AsyncOperationHandle> _handles = new List<AsyncOperationHandle>();
    private static string _addressable_menu_path = "Assets/Prefab/Menu/";
    private static string _addressable_effect_path = "Assets/DL/GameObject/BattleEffect/";
    /// <summary>
    /// Public and indexed by eSpriteAssetType. Entries up to HELP_ZH are folder paths ending in a
    /// slash; from PLAYER on they are bare address prefixes with no trailing slash, so the id is
    /// appended directly, e.g. CARD with id 5 gives "Atlas_CardAtlas005".
    /// </summary>
    public static string[] _sprite_paths =
        {
        "Assets/DL/Sprite/Enemy/",
        "Assets/DL/Sprite/SneakingBackground/",
        "Assets/DL/Sprite/PrepareBackground/",
        "Assets/DL/Sprite/MiniMap/Map/",
        "Assets/DL/Sprite/Talk/TextboxImage/",
        "Assets/DL/Sprite/Talk/TextboxTail/",
        "Assets/DL/Sprite/UI/Other/",
        "Assets/DL/Sprite/TalkCharacter/",
        "Assets/DL/Sprite/Map/MapBase/",
        "Assets/DL/Sprite/Map/Button/" ,
        "Assets/DL/Sprite/LoseSprite/" ,
        "Assets/DL/Sprite/Help/ja/" ,
        "Assets/DL/Sprite/Help/en/" ,
        "Assets/DL/Sprite/Help/zh/" ,
        "Player",
        "Atlas_L_Player_ONOMATOPIA_Open",
        "Atlas_L_Player_ONOMATOPIA_Close",
        "Atlas_L_Player_ONOMATOPIA_Peek_Open",
        "Atlas_L_Player_ONOMATOPIA_Peek_Close",
        "Atlas_CardAtlas",
        "Atlas_CardNameAtlas",
        "Atlas_CardNameAtlas_en",
        "Atlas_CardNameAtlas_zh",
        "Atlas_CardUIAtlas_CardCost",
        "Atlas_CardUIAtlas_CardFrame",
        "Atlas_CardUIAtlas_CardSkillType"
        ,"Atlas_S_MiniMap_MapIcon"
        ,"Atlas_S_EnemyAction"
        ,"Atlas_S_KeyGuide"
        };

    /// <summary>
    /// Indexed by the integer value of eAudioType.BGM or eAudioType.SE, as chosen in
    /// LoadAudioClipAssetAsync.
    /// </summary>
    private static string[] _addressable_audio_path =
    {
        "Assets/DL/Sound/BGM/",
        "Assets/DL/Sound/SE/",
    };
}
