using System.Collections.Generic;

/// <summary>
/// Hands out the Z-damage presentation for a skill's direction type (Skill_MasterData
/// _directionType). One instance of each direction is made up front and reused, since the
/// directions keep no state between plays. Made per stage by DirectionZPDamagePlayer.
/// </summary>
public class DirectionZDamageManager
{
    /// <summary>
    /// Z演出の種類 (master data stores the int value; NONE is 0 so a row without a direction
    /// gets the plain gauge-and-number presentation)
    /// </summary>
    public enum eZDamageSneakingDirectionType
    {
        NONE = 0,           // ゲージと数値のみ
        NORMAL_BAD_STATE,   // 状態異常攻撃(ステージごとの演出)
        GOBLIN,
        INSERT,
        LASER,
        LASER_SHOT,
        N_MASSAGE,
        SLIME,
        SPANKING,
        SWALLOW,
        MAX
    }

    /// <summary>
    /// NormalBadStateDirection has a presentation for stage ids 0..6 only.
    /// </summary>
    private const int _normal_bad_state_stage_count = 7;

    private int _stage_id;

    private Dictionary<eZDamageSneakingDirectionType, IDirectionZDamage> _directions;

    public DirectionZDamageManager(int stage_id)
    {
        _stage_id = stage_id;

        _directions = new Dictionary<eZDamageSneakingDirectionType, IDirectionZDamage>()
        {
            { eZDamageSneakingDirectionType.NONE, new NoneZDirection() },
            { eZDamageSneakingDirectionType.GOBLIN, new GoblinZDamageDirection() },
            { eZDamageSneakingDirectionType.INSERT, new InsertZDamageDirection() },
            { eZDamageSneakingDirectionType.LASER, new LaserZDamageDirection() },
            { eZDamageSneakingDirectionType.LASER_SHOT, new LaserShotZDamageDirection() },
            { eZDamageSneakingDirectionType.N_MASSAGE, new NMassageZDamageDirection() },
            { eZDamageSneakingDirectionType.SLIME, new SlimeZDamageDirection() },
            { eZDamageSneakingDirectionType.SPANKING, new SpankingZDamageDirection() },
            { eZDamageSneakingDirectionType.SWALLOW, new SwallowZDamageDirection() },
        };

        // The bad-state presentation is built per stage (0..6); on any other stage (the tutorial is
        // 99) it would give an empty sequence and the gauge would never move, so the plain one is
        // used there.
        if (0 <= _stage_id && _stage_id < _normal_bad_state_stage_count)
        {
            _directions.Add(eZDamageSneakingDirectionType.NORMAL_BAD_STATE, new NormalBadStateDirection());
        }
        else
        {
            _directions.Add(eZDamageSneakingDirectionType.NORMAL_BAD_STATE, _directions[eZDamageSneakingDirectionType.NONE]);
        }
    }

    /// <summary>
    /// 演出の取得 (an unknown type gets the plain presentation)
    /// </summary>
    public IDirectionZDamage GetDirection(eZDamageSneakingDirectionType directionType)
    {
        if (_directions.TryGetValue(directionType, out IDirectionZDamage direction))
        {
            return direction;
        }
        return _directions[eZDamageSneakingDirectionType.NONE];
    }
}
