using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's ZP gauge. Z attacks raise it, each turn lowers it by 2; it stays between 0 and
/// the difficulty's _max_zp_gauge.
/// </summary>
public class ZStatus
{
    /// <summary>
    /// The body part a Z attack aims at. Skill master data stores it as a number, in the order of
    /// the N/C/V/A damage bad states.
    /// </summary>
    public enum eDamagePartType
    {
        NIPPLE,
        CLITORIS,
        VAGINA,
        ANAL,
        MAX,
    }

    private PlayerCore _playerCore;

    public int _zp { get; set; }

    public ZStatus(PlayerCore playerCore, int zp = 0)
    {
        _playerCore = playerCore;
        _zp = zp;
    }

    /// <summary>
    /// Adds the values (negative ones lower the gauge). A Z attack (skill_id of a skill) queues
    /// the Z damage direction, which moves the gauge hit by hit; any other change (skill_id -1)
    /// that moved the gauge queues a plain ZP gauge update. enemy_name names the source (null
    /// for traps) and is not shown here.
    /// </summary>
    public void DoZPValue(int[] values, eDamagePartType damagePartType, int skill_id, string enemy_name)
    {
        if (values == null || values.Length == 0)
        {
            return;
        }

        int before_zp = _zp;
        _zp = ClampZP(before_zp + values.Sum());

        var directionController = SingletonMonobehaviour<SneakingDirectionPlayController>.instance;
        bool is_z_attack = skill_id >= 0
            && SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id) != null;
        if (is_z_attack)
        {
            // The state is taken after the change, so the sprite at the end shows the new ZP.
            PlayerStateData playerStateData = new PlayerStateData(_playerCore, skill_id, false);
            directionController.AddDirectionPlayData(new DirectionZPDamageData(
                (int)SneakingDirectionPlayController.eSneakingDirectionType.Z_DAMAGE, skill_id, before_zp, values, playerStateData));
        }
        else if (_zp != before_zp)
        {
            Dictionary<int, int> updateValues = new Dictionary<int, int> { { 0, _zp } };
            directionController.AddDirectionPlayData(new DirectionUpdateStatusData(
                (int)SneakingDirectionPlayController.eSneakingDirectionType.UI_STATUS, -1, DirectionUpdateStatusData.eUpdateUIType.ZP, updateValues));
        }
    }

    /// <summary>0 at least; at most the difficulty's max ZP when that is set.</summary>
    private int ClampZP(int zp)
    {
        if (zp < 0)
        {
            return 0;
        }
        int max_zp = GetMaxZP();
        if (max_zp > 0 && zp > max_zp)
        {
            return max_zp;
        }
        return zp;
    }

    private static int GetMaxZP()
    {
        return SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._max_zp_gauge;
    }
}
