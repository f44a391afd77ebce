/*
 * Shows each distinct texture behind a SpriteAtlas on a RawImage, one at a time. Start gathers the
 * textures once and shows the first. Update then moves the shared index forward or back on arrow
 * input and redisplays. Each display logs the texture's position, name and size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class AtlasDebugger : MonoBehaviour
{
    [Header("表示するSpriteAtlas")] public SpriteAtlas atlas;
    [Header("RawImageに表示します")] public RawImage displayImage;

    List<Texture2D> atlasTextures = new List<Texture2D>();
    int currentIndex = 0;

    void Start()
    {
        if (atlas == null || displayImage == null)
        {
            Debug.LogError("atlas / displayImage が未設定です");
            return;
        }

        // アトラスに含まれるSpriteの元テクスチャを取得（重複排除）
        var sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        // Sprites packed onto the same atlas page share one texture, so the set keeps each page
        // once; list order then follows the set's enumeration.
        var uniqueTextures = new HashSet<Texture2D>();

        foreach (var sprite in sprites)
        {
            if (sprite != null && sprite.texture != null)
            {
                uniqueTextures.Add(sprite.texture);
            }
        }

        atlasTextures = new List<Texture2D>(uniqueTextures);

        if (atlasTextures.Count == 0)
        {
            Debug.LogWarning("アトラステクスチャが見つかりませんでした");
            return;
        }

        currentIndex = 0;
        UpdateTextureDisplay();
    }

    void Update()
    {
        // With zero or one texture there is nothing to switch to; this also stops Update when
        // Start returned early and the list is still empty.
        if (atlasTextures.Count <= 1) return;

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            currentIndex = (currentIndex + 1) % atlasTextures.Count;
            UpdateTextureDisplay();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            // Adding the count before the modulo keeps the index non-negative: with 3 textures,
            // stepping left from 0 gives (0 - 1 + 3) % 3 = 2.
            currentIndex = (currentIndex - 1 + atlasTextures.Count) % atlasTextures.Count;
            UpdateTextureDisplay();
        }
    }

    void UpdateTextureDisplay()
    {
        displayImage.texture = atlasTextures[currentIndex];
        Debug.Log($"表示中テクスチャ {currentIndex + 1}/{atlasTextures.Count} : {atlasTextures[currentIndex].name} サイズ {atlasTextures[currentIndex].width}x{atlasTextures[currentIndex].height}");
    }
}
