/// <summary>
/// 置き場パート
/// </summary>
public class Home_Part : PartBase
{
    #region オーバーライド
    /// <summary>
    /// 開始
    /// </summary>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        // The BGM starts only after the home menu has finished opening, because this open is
        // awaited first.
        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<Home_Menu>().Open(true);

        // PartController stops the previous part's BGM before this part opens, so this track
        // starts fresh.
        SingletonMonobehaviour<SoundManager>.instance.PlayBGM(SoundManager.eBGMType.TOWN_BGM_00);
    }
    #endregion
}
