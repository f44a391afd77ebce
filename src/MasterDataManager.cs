/*
 * Loads JSON master data tables through Addressables, parses each with JsonUtility and keeps one
 * instance per type in a dictionary keyed by the type's name, which GetMasterData reads. Each
 * Setup method loads the set of tables a game part needs and calls the matching narrowing hook on
 * each freshly parsed object. Registration uses TryAdd, so a table already in the dictionary keeps
 * its earlier instance until ReleaseMasterData empties everything. IsRegistered asks
 * PartController for the current part and checks that part's set, by key for some parts and by
 * entry count for others.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class MasterDataManager : SingletonMonobehaviour<MasterDataManager>
{
    /// <summary>
    /// Prefix for every Addressables key except the trim offset file; for example, skill data
    /// resolves to Assets/MasterData/SkillData/SkillData.json.
    /// </summary>
    private string _path = "Assets/MasterData/";

    /// <summary>
    /// Keyed by the simple name of the type used at load, so it holds at most one table per type;
    /// the PREPARE, TALK and LOSE checks in IsRegistered count its entries.
    /// </summary>
    private Dictionary<string, MasterData_Base> _masterData = new Dictionary<string, MasterData_Base>();

    /// <summary>
    /// CardManager.Initialize is called only after card data is registered, and before skill data
    /// is narrowed.
    /// </summary>
    public async UniTask SetupMasterDataSneakingPart(int stage_id)
    {
        Skill_MasterData skillData = await LoadMasterData<Skill_MasterData>($"{_path}SkillData/SkillData.json");
        await LoadMasterData<Card_MasterData>($"{_path}CardData/CardData.json");
        SingletonMonobehaviour<CardManager>.instance.Initialize();
        skillData.NarrowDataSneakingPart(stage_id);

        Aria_MasterData ariaData = await LoadMasterData<Aria_MasterData>($"{_path}AriaData/AriaData.json");
        ariaData.NarrowDataSneakingPart(stage_id);

        TalkEvent_MasterData talkEventData = await LoadMasterData<TalkEvent_MasterData>($"{_path}TalkData/TalkEventData.json");

        CharacterStatus_MasterData characterStatusData = await LoadMasterData<CharacterStatus_MasterData>($"{_path}CharacterStatusData/CharacterStatusData.json");
        // For 99, character status is narrowed with 0 and talk events with 9; any other stage_id
        // is passed through unchanged.
        if (stage_id == 99)
        {
            characterStatusData.NarrowDataSneakingPart(0);
            talkEventData.NarrowDataSneakingPart(9);
        }
        else
        {
            characterStatusData.NarrowDataSneakingPart(stage_id);
            talkEventData.NarrowDataSneakingPart(stage_id);
        }

        BadStatus_MasterData badStatusData = await LoadMasterData<BadStatus_MasterData>($"{_path}BadStatusData/BadStatusData.json");
        badStatusData.NarrowDataSneakingPart(stage_id);

        // Only for 99 does this load and register the one extra key that IsRegistered's TUTORIAL
        // case checks.
        if (stage_id == 99)
        {
            TutorialProgressState_MasterData tutorialProgressStateData = await LoadMasterData<TutorialProgressState_MasterData>($"{_path}TutorialProgressStateData/TutorialProgressStateData.json");
        }

        // Help data is not narrowed; registering it supplies the Help key that both the SNEAKING
        // and TUTORIAL checks need.
        Help_MasterData helpData = await LoadMasterData<Help_MasterData>($"{_path}HelpData/HelpData.json");
    }

    /// <summary>
    /// Loads four distinct tables, the count IsRegistered expects for PREPARE; that match holds
    /// only if the dictionary was empty beforehand, since a leftover Skill entry would make the
    /// count 5.
    /// </summary>
    public async UniTask SetupMasterDataPreparePart(int chapter_id)
    {
        TalkEvent_MasterData talkEventData = await LoadMasterData<TalkEvent_MasterData>($"{_path}TalkData/TalkEventData.json");
        talkEventData.NarrowDataPreparePart(chapter_id);

        PrepareButton_MasterData prepareButtonData = await LoadMasterData<PrepareButton_MasterData>($"{_path}PrepareButtonData/PrepareButtonData.json");
        prepareButtonData.NarrowDataPreparePart(chapter_id);

        PrepareTalkEvent_MasterData prepareTalkEventData = await LoadMasterData<PrepareTalkEvent_MasterData>($"{_path}TalkData/PrepareTalkEventData.json");
        prepareTalkEventData.NarrowDataPreparePart(chapter_id);

        CharacterStatus_MasterData characterStatusData = await LoadMasterData<CharacterStatus_MasterData>($"{_path}CharacterStatusData/CharacterStatusData.json");
    }

    /// <summary>
    /// Loads the single table whose count of 1 IsRegistered expects for TALK.
    /// </summary>
    public async UniTask SetupMasterDataTalkPart(int chapter_id)
    {
        PrepareTalkEvent_MasterData prepareTalkEventData = await LoadMasterData<PrepareTalkEvent_MasterData>($"{_path}TalkData/PrepareTalkEventData.json");
        prepareTalkEventData.NarrowDataPreparePart(chapter_id);
    }

    /// <summary>
    /// Card data is narrowed before CardManager.Initialize is called, while skill data is narrowed
    /// only after it.
    /// </summary>
    public async UniTask SetupMasterDataDeckEdit()
    {
        Skill_MasterData skillData = await LoadMasterData<Skill_MasterData>($"{_path}SkillData/SkillData.json");

        Card_MasterData cardData = await LoadMasterData<Card_MasterData>($"{_path}CardData/CardData.json");
        cardData.NarrowDataDeckEdit();
        SingletonMonobehaviour<CardManager>.instance.Initialize();

        skillData.NarrowDataDeckEdit();

        SkillTree_MasterData skillTreeData = await LoadMasterData<SkillTree_MasterData>($"{_path}SkillTreeData/SkillTreeData.json");
        skillTreeData.NarrowDataDeckEdit();
    }

    /// <summary>
    /// LoseTalkEvent is narrowed through its own NarrowLosePart rather than a base-class hook; its
    /// single entry matches the count of 1 IsRegistered expects for LOSE.
    /// </summary>
    public async UniTask SetupMasterDataLosePart(int stage_id)
    {
        LoseTalkEvent_MasterData loseTalkEventData = await LoadMasterData<LoseTalkEvent_MasterData>($"{_path}TalkData/LoseTalkEventData.json");
        loseTalkEventData.NarrowLosePart(stage_id);
    }

    // 初期化パート
    public async UniTask SetUpMasterDataInitialize()
    {
        // The trim offset file lies outside _path, so its full key is written out here.
        PlayerSpriteTrimOffset_MasterData playerSpriteTrimOffsetData = await LoadMasterData<PlayerSpriteTrimOffset_MasterData>($"Assets/TrimmedSprite/TrimOffsets.json");
        Help_MasterData helpData = await LoadMasterData<Help_MasterData>($"{_path}HelpData/HelpData.json");
        SkillTree_MasterData skillTreeData = await LoadMasterData<SkillTree_MasterData>($"{_path}SkillTreeData/SkillTreeData.json");
        skillTreeData.NarrowDataDeckEdit();
    }

    public void ReleaseMasterData()
    {
        _masterData.Clear();
    }

    /// <summary>
    /// Awaits the Addressables load of a TextAsset, takes its text, parses it into T and registers
    /// it. The returned object is always the new parse, even when an entry for T already existed
    /// and was kept by TryAdd.
    /// </summary>
    private async UniTask<T> LoadMasterData<T>(string asset_path) where T : MasterData_Base
    {
        var handle = Addressables.LoadAssetAsync<TextAsset>(asset_path);

        await handle;

        string jsonData = handle.Result.ToString();

        var data = FromJsonToData<T>(jsonData);
        AddMasterData(data);
        return data;
    }

    /// <summary>
    /// JSONファイルを読み込んだ文字列を指定したマスターデータに変換する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="json"></param>
    /// <returns></returns>
    private T FromJsonToData<T>(string json) where T : MasterData_Base
    {
        // JsonUtility fills public serializable fields whose names match the JSON keys; keys with
        // no matching field are ignored.
        return JsonUtility.FromJson<T>(json);
    }

    /// <summary>
    /// マスターデータの追加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data"></param>
    private void AddMasterData<T>(T data) where T : MasterData_Base
    {
        // TryAdd leaves an existing entry untouched and returns false, so the first instance
        // loaded for a type wins.
        _masterData.TryAdd(typeof(T).Name, data);
    }

    /// <summary>
    /// マスターデータの呼び出し
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetMasterData<T>() where T : MasterData_Base
    {
        // Throws KeyNotFoundException when no table of type T has been loaded since the last
        // ReleaseMasterData.
        return _masterData[typeof(T).Name] as T;
    }

    /// <summary>
    /// Falls through to true for any part that no case matches.
    /// </summary>
    public bool IsRegistered()
    {
        var part = SingletonMonobehaviour<PartController>.instance.GetPart();
        switch (part)
        {
            case PartController.ePartType.SNEAKING:
                {
                    // Requires the seven keys the sneaking setup registers on every call;
                    // TutorialProgressState is not required for this part.
                    return _masterData.ContainsKey(typeof(Skill_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Card_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Aria_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(TalkEvent_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(CharacterStatus_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(BadStatus_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Help_MasterData).Name);
                }
            case PartController.ePartType.PREPARE:
                {
                    // Checks only the count: a clean prepare setup yields 4 entries, and leftovers
                    // from another part make this false.
                    return _masterData.Count == 4;
                }
            case PartController.ePartType.TALK:
                {
                    return _masterData.Count == 1;
                }
            case PartController.ePartType.TUTORIAL:
                {
                    return _masterData.ContainsKey(typeof(Skill_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Card_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Aria_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(TalkEvent_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(CharacterStatus_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(BadStatus_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(Help_MasterData).Name) &&
                    _masterData.ContainsKey(typeof(TutorialProgressState_MasterData).Name);
                }
            // As with TALK, a single entry is expected after a clean lose setup.
            case PartController.ePartType.LOSE:
                {
                    return _masterData.Count == 1;
                }
        }

        return true;
    }
}
