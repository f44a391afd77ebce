using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;

/// <summary>
/// Loads and releases the sprite atlases through Addressables. The general and card atlases are loaded
/// once at boot; the character atlases per stage while a stage (or the debug viewer) runs.
/// </summary>
public class AtlasManager : SingletonMonobehaviour<AtlasManager>
{
    /// <summary>
    /// CHAR_NONE is 0. The character atlases are not named: callers cast stage * 12 + 1 .. 12 to this
    /// type (stage 0..6, so 1..84), and the debug viewer loads and releases 0..24 (CHAR_NONE and stages
    /// 0 and 1). The general and card atlases come after every character atlas, so that no such
    /// release touches them: they are loaded only once, at boot.
    /// </summary>
    public enum eAtlasType
    {
        CHAR_NONE = 0,
        GENERAL_LARGE = CHAR_ATLAS_STAGE_COUNT * CHAR_ATLAS_PER_STAGE + 1,
        GENERAL_SMALL,
        CARD,
        MAX
    }

    /// <summary> Stages with character atlases (0..6). </summary>
    private const int CHAR_ATLAS_STAGE_COUNT = 7;

    /// <summary> Character atlases per stage. </summary>
    private const int CHAR_ATLAS_PER_STAGE = 12;

    private const string ATLAS_PATH = "Assets/DL/SpriteAtlas/";

    private Dictionary<eAtlasType, AsyncOperationHandle<SpriteAtlas>> _handles = new Dictionary<eAtlasType, AsyncOperationHandle<SpriteAtlas>>();

    /// <summary> Loads an atlas; one already loaded is kept. </summary>
    public async UniTask LoadAtlasAsync(eAtlasType atlasType)
    {
        if (_handles.ContainsKey(atlasType)) return;

        var handle = Addressables.LoadAssetAsync<SpriteAtlas>(GetAtlasKey(atlasType));
        await handle;

        // Another call may have loaded it during the await.
        if (_handles.ContainsKey(atlasType))
        {
            Addressables.Release(handle);
            return;
        }
        _handles.Add(atlasType, handle);
    }

    /// <summary> Releases a loaded atlas; one not loaded is ignored. </summary>
    public void Release(eAtlasType atlasType)
    {
        if (!_handles.TryGetValue(atlasType, out var handle)) return;

        Addressables.Release(handle);
        _handles.Remove(atlasType);
    }

    /// <summary> The loaded atlas of a type, or null when it is not loaded. </summary>
    public SpriteAtlas GetAtlas(eAtlasType atlasType)
    {
        if (!_handles.TryGetValue(atlasType, out var handle)) return null;
        return handle.Result;
    }

    /// <summary> The types of the loaded atlases. </summary>
    public IEnumerable<eAtlasType> GetLoadedAtlasTypes()
    {
        return _handles.Keys;
    }

    /// <summary>
    /// Addressables key of an atlas: "Assets/DL/SpriteAtlas/GENERAL_LARGE" for the named ones and
    /// "Assets/DL/SpriteAtlas/Character/Stage_002/005" for the 5th character atlas of stage 2.
    /// </summary>
    private static string GetAtlasKey(eAtlasType atlasType)
    {
        int index = (int)atlasType;
        if (index >= 1 && index <= CHAR_ATLAS_STAGE_COUNT * CHAR_ATLAS_PER_STAGE)
        {
            int stage_id = (index - 1) / CHAR_ATLAS_PER_STAGE;
            int atlas_no = (index - 1) % CHAR_ATLAS_PER_STAGE + 1;
            return ATLAS_PATH + "Character/Stage_" + stage_id.ToString("000") + "/" + atlas_no.ToString("000");
        }
        return ATLAS_PATH + atlasType.ToString();
    }
}
