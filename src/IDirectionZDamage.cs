using DG.Tweening;

/// <summary>
/// One way of showing a Z (ZP) damage: builds the whole presentation as a Sequence that the caller
/// (DirectionZPDamagePlayer) plays and waits for. DirectionZDamageManager picks the implementation
/// from the skill's _directionType.
/// </summary>
public interface IDirectionZDamage
{
    /// <summary>
    /// Z演出を作る
    /// </summary>
    /// <param name="playerSpriteMenu">プレイヤースプライトUI</param>
    /// <param name="playerStatusMenu">プレイヤーステータスMenu(ZPゲージ)</param>
    /// <param name="directionDisplayEffectProgress">画面エフェクト制御</param>
    /// <param name="onomatopiaMenu">擬音UI</param>
    /// <param name="damageDisplayMenu">ダメージ表示UI</param>
    /// <param name="directionZPDamageData">演出Z+ダメージデータ</param>
    /// <param name="speed">演出の速さ(何倍速か)</param>
    Sequence PlayDirection(PlayerSprite_Menu playerSpriteMenu, PlayerStatus_Menu playerStatusMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress, Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu, DirectionZPDamageData directionZPDamageData, float speed);
}
