/// <summary>
/// タイトルパートの追加引数データ
/// </summary>
public class OpenTitlePartData : PartOpenData
{
    public OpenTitlePartData(bool is_gallary)
    {
        _is_gallary = is_gallary;
    }

    /// <summary>
    /// Read by Title_Part to decide whether to also open the gallery button menu.
    /// </summary>
    public bool _is_gallary { get; private set; }
}
