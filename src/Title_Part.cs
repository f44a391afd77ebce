/// <summary>
/// Opens the title part: it initializes sprites and awaits the title menu. When the
/// OpenTitlePartData says the title was reached from the gallery, it also opens the gallery button
/// menu, and then it starts the town BGM. openArg must be an OpenTitlePartData, since the result of
/// the as-cast is dereferenced.
/// </summary>
public class Title_Part : PartBase
{    
    /// <summary>
    /// タイトルパートが始まる前に一度実行される
    /// </summary>
    /// <param name="previousPartType">前のパートの種類</param>
    public override async Cysharp.Threading.Tasks.UniTask Open(PartOpenData openArg, PartController.ePartType previousPartType)
    {
        OpenTitlePartData title_part_data = openArg as OpenTitlePartData;

        //スプライトの設定（何もないものでも設定）
        SingletonMonobehaviour<SpriteManager>.instance.Initialize();

        //タイトルメニューを開く
        await SingletonMonobehaviour<MenuManager>.instance.GetMenu<Title_Menu>().Open(true);

        //ギャラリーから遷移してきた場合ギャラリーメニューを押した状態にしておく
        if(title_part_data._is_gallary)
        {
            await SingletonMonobehaviour<MenuManager>.instance.GetMenu<Gallary_ButtonMenu>().Open(true);
        }

        //BGMを再生
        SingletonMonobehaviour<SoundManager>.instance.PlayBGM(SoundManager.eBGMType.TOWN_BGM_00);
    }
}
