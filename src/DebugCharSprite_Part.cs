/// <summary>
/// Debug part that loads atlas types 0 to 24 one after another, then opens the player sprite menu
/// and the character operate button menu. Terminate cancels all async tokens, runs the base
/// teardown, and then releases the same 25 atlas types.
/// </summary>
public class DebugCharSprite_Part : PartBase
{
    /// <summary>
    /// Both the load loop and the release loop use this count, so every atlas index that is loaded
    /// is also released.
    /// </summary>
    private const int ATLAS_TYPE_COUNT = 25;

    /// <summary>
    /// 開始
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        for (int i = 0; i < ATLAS_TYPE_COUNT; i++)
        {
            // Each load is awaited, so atlases load one at a time and all of them finish before
            // any menu opens.
            await SingletonMonobehaviour<AtlasManager>.instance.LoadAtlasAsync((AtlasManager.eAtlasType)i);
        }

        PlayerSprite_Menu playerSprite = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerSprite_Menu>();

        await playerSprite.Open(true);

        DebugCharOperate_ButtonMenu debugCharOperate = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DebugCharOperate_ButtonMenu>();

        await debugCharOperate.Open(true);
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
	{
        // Pending async work is cancelled first, before base.Terminate clears the menus, the
        // prefab cache and the master data.
        SingletonMonobehaviour<AsyncTokenManager>.instance.CancelAllTokens();

        await base.Terminate();

        // Atlases are released only after the base teardown has finished.
        for (int i = 0; i < ATLAS_TYPE_COUNT; i++)
        {
            SingletonMonobehaviour<AtlasManager>.instance.Release((AtlasManager.eAtlasType)i);
        }
    }
}
