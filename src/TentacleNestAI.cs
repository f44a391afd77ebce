/*
 * Chooses this enemy's skill. It defaults to the general choice, and the finishing branch instead
 * picks the first candidate whose use ratio is 0.
 */
using UnityEngine;
using System.Linq;

public class TentacleNestAI : IDecideAI
{
    public Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {
        var playerCore = StageManager.instance._ariaNodeManager._playerCore;
        // Finishing branch: runs only when the player is defeated, has no Crazed level and has
        // some Obsession level.
        if (playerCore._damage.IsDeath() == true && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Crazed]._level == 0 && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Obsession]._level > 0)
        {
            var use_ratios = characterStatusData._skill_use_ratios;

            var use_ratio = new int[use_skill_indexs.Length];

            for (var search = 0; search < use_skill_indexs.Length; search++)
            {
                use_ratio[search] = use_ratios[use_skill_indexs[search]];
            }
            // For candidates {1, 4} with ratios {30, 0}, the position is 1, and the try maps it to
            // skill slot 4.
            var zero_ratio_index = use_ratio.ToList().IndexOf(0);
            // With no ratio-0 candidate the finishing branch falls back to the general choice, so
            // the lookup below only sees a valid position.
            if (zero_ratio_index < 0)
            {
                return ((IDecideAI)this).GeneralChoiceSkill(use_skill_indexs, characterStatusData, mineCore);
            }

            try
            {
                zero_ratio_index = use_skill_indexs[zero_ratio_index];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString() + "スキル数:" + use_skill_indexs.Length + " スキルIndex:" + zero_ratio_index);
            }
            var skill_id = characterStatusData._skill_ids[zero_ratio_index];
            return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
        }
        return ((IDecideAI)this).GeneralChoiceSkill(use_skill_indexs, characterStatusData, mineCore);
    }

    public bool IsUsableSkill(int skill_id)
    {
        return false;
    }
}
