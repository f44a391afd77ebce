using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A snapshot of the player's state as the portrait and the system messages need it, taken when
/// it is built (or refreshed by SetPlayerStatusData). GetCurrentPlayerSprites picks the sprite of
/// each portrait part from it.
/// </summary>
public class PlayerStateData
{
    /// <summary> Portrait layers besides FACE and SILENT, back to front. </summary>
    private enum eLayer
    {
        BODY,
        CLOTHES,
        TATTO,
        N_SWELL,
        C_SWELL,
        DAMAGE,
        RESTRAINT,
        CHEEK,
    }

    /// <summary> Player sprite ids are part * _part_id_unit + variant. </summary>
    private enum ePartId
    {
        BODY = 1,
        CLOTHES,
        TATTO,
        N_SWELL,
        C_SWELL,
        DAMAGE,
        RESTRAINT,
        CHEEK,
        FACE,
        SILENT,
        Z_DAMAGE,
        BAD_STATE_DAMAGE,
    }
    private const int _part_id_unit = 100000;

    /// <summary> Image slots of PlayerSprite_Menu. </summary>
    private const int _player_sprite_part_count = 10;
    /// <summary> Frames of each move sprite (PlayerSprite_Menu keeps two). </summary>
    private const int _move_sprite_frame_count = 2;
    /// <summary> Enemy Z-damage skills are 20000 + stage * 100 + n; other damage ids are bad states or their skills. </summary>
    private const int _z_skill_min_id = 20000;
    private const int _z_skill_max_id = 29999;
    private const int _face_count = 15;
    private const int _cheek_max = 3;

    /// <summary> Damage id: a Z skill id, a bad-state skill or state, or -1 for none. </summary>
    public int _z_skill_id { get; private set; } = -1;
    private bool _is_peek;
    private bool _is_death;
    private bool _is_style_change;
    private int _zp;

    public GrantBadStatus.eRestraintType _restraintType { get; private set; } = GrantBadStatus.eRestraintType.NONE;
    /// <summary> The higher of the upper and lower restraint levels (0 = free); 3 with the full-body restraint. </summary>
    private int _restraint_level;
    private int _restraint_upper_level;
    private int _restraint_lower_level;
    private int _restraint_full_level;

    private int _face_id;
    private int _cheek_id;
    private int _undressing_level;
    private int _light_clothes_level;
    private int _n_damage_level;
    private int _c_damage_level;
    private int _v_damage_level;
    private int _a_damage_level;
    private int _n_swell_level;
    private int _c_swell_level;
    private int _tatto_level;
    /// <summary> Gag level: 1 mutes the onomatopoeia. </summary>
    public int _silent_value { get; private set; }
    /// <summary> ESTRUS level; the onomatopoeia and the face grow with it. </summary>
    public int _estrus_value { get; private set; }

    /// <summary> False for the debug panel's state, whose face is given rather than worked out. </summary>
    private bool _is_from_player_core;

    /// <summary> Every bad-state level, indexed by GrantBadStatus.eBadStateType. </summary>
    private int[] _bad_state_levels = new int[(int)GrantBadStatus.eBadStateType.MAX];

    public PlayerStateData(PlayerCore playerCore) : this(playerCore, -1, false)
    {
    }

    public PlayerStateData(PlayerCore playerCore, int z_skill_id, bool is_peek)
    {
        SetPlayerStatusData(playerCore, z_skill_id, is_peek);
    }

    /// <summary>
    /// The debug sprite panel's state: each part given directly (a restraint level of 0 comes with
    /// restraint type NONE).
    /// </summary>
    public PlayerStateData(GrantBadStatus.eRestraintType restraintType, int restraint_level, int face_id, int cheek_id,
        int undressing_level, int n_damage_level, int c_damage_level, int v_damage_level, int a_damage_level,
        int n_swell_level, int c_swell_level, int silent_value, int tatto_level, int z_skill_id)
    {
        _restraintType = restraintType;
        _restraint_level = restraint_level;
        _restraint_upper_level = restraint_level;
        _face_id = face_id;
        _cheek_id = cheek_id;
        _undressing_level = undressing_level;
        _n_damage_level = n_damage_level;
        _c_damage_level = c_damage_level;
        _v_damage_level = v_damage_level;
        _a_damage_level = a_damage_level;
        _n_swell_level = n_swell_level;
        _c_swell_level = c_swell_level;
        _silent_value = silent_value;
        _tatto_level = tatto_level;
        _z_skill_id = z_skill_id;

        _bad_state_levels[(int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY] = restraint_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.UNDRESSING] = undressing_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.N_DAMAGE] = n_damage_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.C_DAMAGE] = c_damage_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.V_DAMAGE] = v_damage_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.A_DAMAGE] = a_damage_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.N_SWELL] = n_swell_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.C_SWELL] = c_swell_level;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.SILENT] = silent_value;
        _bad_state_levels[(int)GrantBadStatus.eBadStateType.PUBLIC_TATTO] = tatto_level;
    }

    /// <summary> Takes the player's state again, with the damage id and the peek flag. </summary>
    public void SetPlayerStatusData(PlayerCore playerCore, int z_skill_id, bool is_peek)
    {
        _z_skill_id = z_skill_id;
        _is_peek = is_peek;
        if (playerCore == null)
        {
            return;
        }

        _is_from_player_core = true;
        GrantBadStatus grantBadStatus = playerCore._grantBadStatus;
        _bad_state_levels = grantBadStatus._badStates.Select(x => x._level).ToArray();
        _restraintType = grantBadStatus._restraintType;

        _restraint_upper_level = Level(GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY);
        _restraint_lower_level = Level(GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY);
        _restraint_full_level = Level(GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY);
        _restraint_level = _restraint_full_level > 0 ? 3 : Math.Max(_restraint_upper_level, _restraint_lower_level);
        if (_restraint_level == 0)
        {
            _restraintType = GrantBadStatus.eRestraintType.NONE;
        }
        else if (_restraintType == GrantBadStatus.eRestraintType.NONE)
        {
            // Restrained with no device named (a talk event can do that): the stage's first device.
            StageManager stageManager = SingletonMonobehaviour<StageManager>.instance;
            int stage_id = stageManager != null ? stageManager.stage_id : 0;
            _restraintType = (GrantBadStatus.eRestraintType)Math.Clamp(stage_id * 2, 0, (int)GrantBadStatus.eRestraintType.NONE - 1);
        }

        _light_clothes_level = Level(GrantBadStatus.eBadStateType.LIGHT_CLOTHES);
        _undressing_level = Level(GrantBadStatus.eBadStateType.UNDRESSING);
        _n_damage_level = Level(GrantBadStatus.eBadStateType.N_DAMAGE);
        _c_damage_level = Level(GrantBadStatus.eBadStateType.C_DAMAGE);
        _v_damage_level = Level(GrantBadStatus.eBadStateType.V_DAMAGE);
        _a_damage_level = Level(GrantBadStatus.eBadStateType.A_DAMAGE);
        _n_swell_level = Level(GrantBadStatus.eBadStateType.N_SWELL);
        _c_swell_level = Level(GrantBadStatus.eBadStateType.C_SWELL);
        _silent_value = Level(GrantBadStatus.eBadStateType.SILENT);
        _tatto_level = Level(GrantBadStatus.eBadStateType.PUBLIC_TATTO);
        _estrus_value = Level(GrantBadStatus.eBadStateType.ESTRUS);

        _is_death = playerCore._damage.IsDeath();
        _zp = playerCore._zpStatus._zp;
        _is_style_change = playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.STYLE_CHANGE_BUFF].IsBuff();

        _cheek_id = CalculateCheek(_zp);
        _face_id = CalculateFace();
    }

    /// <summary> Drops the damage pose: the portrait is drawn again without the move sprites. </summary>
    public void OffDamageID()
    {
        _z_skill_id = -1;
        if (_is_from_player_core)
        {
            _face_id = CalculateFace();
        }
    }

    /// <summary>
    /// Sprite of each portrait part for this state; a part the state does not show is left out,
    /// and PlayerSprite_Menu hides its image. Sprites come from SpriteManager's player sprites
    /// (the loaded stage atlases), id = part * 100000 + the part's variant.
    /// </summary>
    public Dictionary<SpriteManager.PlayerSprite.ePlayerSpritePartsType, Sprite> GetCurrentPlayerSprites()
    {
        var sprites = new Dictionary<SpriteManager.PlayerSprite.ePlayerSpritePartsType, Sprite>();

        sprites[LayerSlot(eLayer.BODY)] = GetPartSprite(ePartId.BODY, _is_style_change ? 1 : 0);
        // Undressing in the tens, light clothes in the ones, the changed outfit in the hundreds.
        sprites[LayerSlot(eLayer.CLOTHES)] = GetPartSprite(ePartId.CLOTHES,
            (_is_style_change ? 100 : 0) + Math.Clamp(_undressing_level, 0, 9) * 10 + Math.Clamp(_light_clothes_level, 0, 9));
        if (_tatto_level > 0) sprites[LayerSlot(eLayer.TATTO)] = GetPartSprite(ePartId.TATTO, _tatto_level);
        if (_n_swell_level > 0) sprites[LayerSlot(eLayer.N_SWELL)] = GetPartSprite(ePartId.N_SWELL, _n_swell_level);
        if (_c_swell_level > 0) sprites[LayerSlot(eLayer.C_SWELL)] = GetPartSprite(ePartId.C_SWELL, _c_swell_level);
        int damage_mark = GetDamageMarkId();
        if (damage_mark > 0) sprites[LayerSlot(eLayer.DAMAGE)] = GetPartSprite(ePartId.DAMAGE, damage_mark);
        if (IsRestraintShown())
        {
            // Device in the thousands, restraint code below.
            sprites[LayerSlot(eLayer.RESTRAINT)] = GetPartSprite(ePartId.RESTRAINT, (int)_restraintType * 1000 + GetRestraintCode());
        }
        if (_cheek_id > 0) sprites[LayerSlot(eLayer.CHEEK)] = GetPartSprite(ePartId.CHEEK, _cheek_id);
        sprites[SpriteManager.PlayerSprite.ePlayerSpritePartsType.FACE] = GetPartSprite(ePartId.FACE, _face_id);
        if (_silent_value > 0)
        {
            sprites[SpriteManager.PlayerSprite.ePlayerSpritePartsType.SILENT] = GetPartSprite(ePartId.SILENT, _silent_value);
        }

        return sprites;
    }

    /// <summary>
    /// Frames of the damage pose: an enemy Z skill gives the Z_DAMAGE frames, any other damage id
    /// (a bad state, its skill, a struggle) the BAD_STATE_DAMAGE frames; no damage id, none. The
    /// frames follow the restraint (device * 10000 + restraint code * 10 + frame).
    /// </summary>
    public Dictionary<SpriteManager.PlayerSprite.ePlayerMoveSpriteType, Sprite[]> GetCurrentPlayerMoveSprites()
    {
        var moveSprites = new Dictionary<SpriteManager.PlayerSprite.ePlayerMoveSpriteType, Sprite[]>();
        if (_z_skill_id < 0)
        {
            return moveSprites;
        }

        bool is_z_skill = _z_skill_id >= _z_skill_min_id && _z_skill_id <= _z_skill_max_id;
        SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveType = is_z_skill
            ? SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE
            : SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE;
        int pose = IsRestraintShown() ? (int)_restraintType * 10000 + GetRestraintCode() * 10 : 0;

        Sprite[] frames = new Sprite[_move_sprite_frame_count];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = GetPartSprite(is_z_skill ? ePartId.Z_DAMAGE : ePartId.BAD_STATE_DAMAGE, pose + i);
        }
        moveSprites.Add(moveType, frames);
        return moveSprites;
    }

    private static Sprite GetPartSprite(ePartId part, int variant)
    {
        return SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)part * _part_id_unit + variant, PrefabLoader.eSpriteAssetType.PLAYER);
    }

    private bool IsRestraintShown()
    {
        return _restraint_level > 0 && _restraintType != GrantBadStatus.eRestraintType.NONE;
    }

    private int Level(GrantBadStatus.eBadStateType badStateType)
    {
        int index = (int)badStateType;
        return index < _bad_state_levels.Length ? _bad_state_levels[index] : 0;
    }

    /// <summary> 0 free; otherwise upper level * 10 + lower level, or 100 for the full-body restraint. </summary>
    private int GetRestraintCode()
    {
        if (_restraint_full_level > 0) return 100;
        return _restraint_upper_level * 10 + _restraint_lower_level;
    }

    /// <summary> Hit marks as bits (N 1, C 2, V 4, A 8), plus 16 for the peek. </summary>
    private int GetDamageMarkId()
    {
        int id = 0;
        if (_n_damage_level > 0) id |= 1;
        if (_c_damage_level > 0) id |= 2;
        if (_v_damage_level > 0) id |= 4;
        if (_a_damage_level > 0) id |= 8;
        if (_is_peek) id |= 16;
        return id;
    }

    /// <summary> Blush 0 to 3 by the ZP gauge: a full gauge gives 3. </summary>
    private static int CalculateCheek(int zp)
    {
        int max_zp = 100;
        var difficultyData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData;
        if (difficultyData != null && difficultyData._max_zp_gauge > 0)
        {
            max_zp = difficultyData._max_zp_gauge;
        }
        return Math.Clamp(zp * (_cheek_max + 1) / max_zp, 0, _cheek_max);
    }

    /// <summary>
    /// Faces 0 to 14: three expressions (calm, hurt while a damage pose is shown, down when
    /// defeated) for each estrus level 0 to 3; 12 to 14 are the peek faces.
    /// </summary>
    private int CalculateFace()
    {
        int estrus = Math.Clamp(_estrus_value, 0, 3);
        if (_is_peek)
        {
            return Math.Min(12 + estrus, _face_count - 1);
        }
        int expression = _is_death ? 2 : (_z_skill_id >= 0 ? 1 : 0);
        return Math.Min(estrus * 3 + expression, 11);
    }

    /// <summary>
    /// Image slot of a layer: the slots other than FACE and SILENT are given out in layer order.
    /// </summary>
    private static SpriteManager.PlayerSprite.ePlayerSpritePartsType LayerSlot(eLayer layer)
    {
        int face = (int)SpriteManager.PlayerSprite.ePlayerSpritePartsType.FACE;
        int silent = (int)SpriteManager.PlayerSprite.ePlayerSpritePartsType.SILENT;
        int slot = Enumerable.Range(0, _player_sprite_part_count)
            .Where(x => x != face && x != silent)
            .ElementAt((int)layer);
        return (SpriteManager.PlayerSprite.ePlayerSpritePartsType)slot;
    }
}
