/// <summary>
/// やられの画像を変更する演出に必要なデータ
/// </summary>
public class DirectionPlayLoseSpriteChangeData : DirectionPlayDataBase
{
    /// <summary>
    /// Selects which picture slot on the lose screen changes.
    /// </summary>
    public int _lose_sprite_type_index;
    /// <summary>
    /// -1 clears the slot instead of loading a picture.
    /// </summary>
    public int _sprite_id;

    public DirectionPlayLoseSpriteChangeData(int directionType, int sprite_type_index, int sprite_id) : base(directionType)
    {
        _lose_sprite_type_index = sprite_type_index;
        _sprite_id = sprite_id;
    }
}
