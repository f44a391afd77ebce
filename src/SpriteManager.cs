using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Hands out sprites by id and kind, keeping each one it has loaded until Initialize, which every part
/// calls at its start, after the previous part released its asset handles (PrefabLoader.ClearCash).
/// Folder kinds load through PrefabLoader; the atlas-backed kinds (the PrefabLoader._sprite_paths
/// entries from "Player" on) come out of AtlasManager's loaded atlases.
/// </summary>
public class SpriteManager : SingletonMonobehaviour<SpriteManager>
{
    /// <summary> The player's sprite parts and moving sprites (keys of PlayerStateData's sprite tables). </summary>
    public class PlayerSprite
    {
        public enum ePlayerMoveSpriteType
        {
            Z_DAMAGE,
            BAD_STATE_DAMAGE,
            MAX
        }

        public enum ePlayerSpritePartsType
        {
            SILENT,
            FACE,
            MAX
        }
    }

    /// <summary> Loaded sprites by kind and id. </summary>
    private Dictionary<(PrefabLoader.eSpriteAssetType, int), Sprite> _sprites = new Dictionary<(PrefabLoader.eSpriteAssetType, int), Sprite>();

    /// <summary> Drops every kept sprite, so the next request loads again from what is loaded now. </summary>
    public void Initialize()
    {
        _sprites.Clear();
    }

    /// <summary>
    /// The sprite of a kind and id. Some kinds pack several numbers into the id:
    /// LOSE_SPRITE stage * 100000 + slot * 1000 + image, TALK_CHARACTER_SPRITE character * 1000 + face,
    /// HELP help entry * 10 + page. HELP and CARD_NAME follow the current language.
    /// </summary>
    public Sprite GetSprite(int id, PrefabLoader.eSpriteAssetType type)
    {
        type = LocalizeType(type);

        if (_sprites.TryGetValue((type, id), out Sprite cached) && cached != null)
        {
            return cached;
        }

        Sprite sprite = LoadSprite(id, type);
        _sprites[(type, id)] = sprite;
        return sprite;
    }

    private Sprite LoadSprite(int id, PrefabLoader.eSpriteAssetType type)
    {
        switch (type)
        {
            case PrefabLoader.eSpriteAssetType.LOSE_SPRITE:
                return PrefabLoader.LoadLoseSpriteAsset(id / 100000, id % 100000 / 1000, id % 1000, type);

            case PrefabLoader.eSpriteAssetType.TALK_CHARACTER_SPRITE:
                return PrefabLoader.LoadTalkCharacterSpriteAsset(id / 1000, id % 1000, type);

            case PrefabLoader.eSpriteAssetType.HELP:
            case PrefabLoader.eSpriteAssetType.HELP_EN:
            case PrefabLoader.eSpriteAssetType.HELP_ZH:
                return PrefabLoader.LoadHelpSpriteAsset(id / 10, id % 10, type);
        }

        if (type >= PrefabLoader.eSpriteAssetType.PLAYER)
        {
            Sprite atlasSprite = GetAtlasSprite(id, type);
            if (atlasSprite != null) return atlasSprite;
        }

        // Folder kinds, and an atlas-backed sprite that no loaded atlas holds, load by their key.
        return PrefabLoader.LoadSpriteAsset(id, type);
    }

    /// <summary>
    /// The sprite named prefix + id ("Atlas_CardAtlas012") in the atlas that holds its prefix: the
    /// "Atlas_L_" prefixes in GENERAL_LARGE, the "Atlas_S_" ones in GENERAL_SMALL, the "Atlas_Card" ones
    /// in CARD and the "Player" sprites in the loaded character atlases.
    /// </summary>
    private Sprite GetAtlasSprite(int id, PrefabLoader.eSpriteAssetType type)
    {
        AtlasManager atlasManager = SingletonMonobehaviour<AtlasManager>.instance;
        string prefix = PrefabLoader._sprite_paths[(int)type];
        string sprite_name = prefix + id.ToString("000");

        if (type == PrefabLoader.eSpriteAssetType.PLAYER)
        {
            foreach (AtlasManager.eAtlasType atlasType in atlasManager.GetLoadedAtlasTypes())
            {
                if (atlasType >= AtlasManager.eAtlasType.GENERAL_LARGE) continue;

                Sprite sprite = FindAtlasSprite(atlasManager.GetAtlas(atlasType), sprite_name);
                if (sprite != null) return sprite;
            }
            return null;
        }

        AtlasManager.eAtlasType holder;
        if (prefix.StartsWith("Atlas_L_")) holder = AtlasManager.eAtlasType.GENERAL_LARGE;
        else if (prefix.StartsWith("Atlas_S_")) holder = AtlasManager.eAtlasType.GENERAL_SMALL;
        else holder = AtlasManager.eAtlasType.CARD;

        return FindAtlasSprite(atlasManager.GetAtlas(holder), sprite_name);
    }

    /// <summary>
    /// The atlas's sprite of that name (an atlas hands out copies named "name(Clone)"), or null.
    /// </summary>
    private static Sprite FindAtlasSprite(SpriteAtlas atlas, string sprite_name)
    {
        if (atlas == null || atlas.spriteCount == 0) return null;

        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        foreach (Sprite sprite in sprites)
        {
            if (sprite != null && (sprite.name == sprite_name || sprite.name == sprite_name + "(Clone)"))
            {
                return sprite;
            }
        }
        return null;
    }

    /// <summary> HELP and CARD_NAME have one set of images per language. </summary>
    private PrefabLoader.eSpriteAssetType LocalizeType(PrefabLoader.eSpriteAssetType type)
    {
        LanguageManager.eLanguageType languageType = SingletonMonobehaviour<LanguageManager>.instance._languageType;

        if (type == PrefabLoader.eSpriteAssetType.HELP)
        {
            if (languageType == LanguageManager.eLanguageType.ENGLISH) return PrefabLoader.eSpriteAssetType.HELP_EN;
            if (languageType == LanguageManager.eLanguageType.CHINESE) return PrefabLoader.eSpriteAssetType.HELP_ZH;
        }
        else if (type == PrefabLoader.eSpriteAssetType.CARD_NAME)
        {
            if (languageType == LanguageManager.eLanguageType.ENGLISH) return PrefabLoader.eSpriteAssetType.CARD_NAME_EN;
            if (languageType == LanguageManager.eLanguageType.CHINESE) return PrefabLoader.eSpriteAssetType.CARD_NAME_ZH;
        }
        return type;
    }
}
