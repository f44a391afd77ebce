/// <summary>
/// Opens the caution screen: reinitializes the sprite manager, then awaits the Caution_Menu
/// opening, and keeps the base teardown unchanged.
/// </summary>
public class Caution_Part : PartBase
{
    #region オーバーライド
    /// <summary>
    /// 開始
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        SingletonMonobehaviour<SpriteManager>.instance.Initialize();

        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<Caution_Menu>().Open(true);
    }
    #endregion
}
