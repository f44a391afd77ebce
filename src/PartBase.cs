/*
 * Defines the empty argument class that callers subclass to pass data into a part's Open, and the
 * base class for parts. Execute drives the menu stack every frame, the default Open only yields
 * one frame, and Terminate clears menus, the prefab cache and master data in that order.
 * Subclasses override Open and Terminate, and usually call base.Terminate to reuse that teardown.
 */
using Cysharp.Threading.Tasks;

/// <summary>
/// パート開始時の引数基底クラス
/// </summary>
public class PartOpenData
{
}

/// <summary>
/// パート基底クラス
/// </summary>
public class PartBase
{
    /// <summary>
    /// Stays null in the base class; Lose_Part creates one in its Open and shares it with the lose
    /// direction controller.
    /// </summary>
    protected DirectionDisplayEffectProgress _directionDisplayEffectProgress;

    /// <summary>
    /// 実行
    /// </summary>
    public virtual void Execute()
    {
        MenuBase[] stackMenus = SingletonMonobehaviour<MenuManager>.instance.GetStackMenus();

        // Walks from the last array element down to index 0 and skips inactive menus. The first
        // active menu flagged is_only_active stops the walk, so lower menus get no Execute.
        // Example: with [A, B, C] where C is active and only-active, only C runs.
        for (int i = stackMenus.Length-1; i >= 0 ; i--)
        {
            if (!stackMenus[i].is_active) continue;

            stackMenus[i].Execute();

            if (stackMenus[i].is_only_active)
            {
                break;
            }
        }
    }
    
    /// <summary>
    /// 開始
    /// </summary>
    public virtual async UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        // Does nothing except wait one frame, so parts that need no setup are still awaitable.
        await UniTask.Yield();
    }

    /// <summary>
    /// 終了
    /// </summary>
    public virtual async UniTask Terminate()
    {
        // Each step is awaited in turn, and master data is released last, after the menus and
        // cached prefabs are gone.
        await SingletonMonobehaviour<MenuManager>.instance.ClearMenu();

        await PrefabLoader.ClearCash();

        SingletonMonobehaviour<MasterDataManager>.instance.ReleaseMasterData();
    }
}
