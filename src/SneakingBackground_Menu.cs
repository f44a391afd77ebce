/*
 * Sets the background image's sprite and resets its tint to opaque white.
 */
using UnityEngine;
using UnityEngine.UI;

public class SneakingBackground_Menu : MenuBase
{
    [SerializeField] public Image _backgroundImage;

    public void SetBackgroundSprite(Sprite backgroundSprite)
    {
        _backgroundImage.sprite = backgroundSprite;
        _backgroundImage.color = Color.white;
    }
}
