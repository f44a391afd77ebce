/*
 * Chooses this enemy's skill without a random roll of its own, from the player's defeat and
 * bad-state levels, then resolves the chosen slot's id through skill master data.
 */
using UnityEngine;
using System.Linq;

public class YuliaAI : IDecideAI
{
    public Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {
        var playerCore = StageManager.instance._ariaNodeManager._playerCore;
        int skill_id = 0;
        // The finishing skill takes priority. Otherwise Crazed picks slot 2 and anything else
        // picks slot 0, with no random roll.
        if (playerCore._damage.IsDeath() == true && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Crazed]._level == 0 && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Obsession]._level > 0)
        {
            var use_ratios = characterStatusData._skill_use_ratios;

            var use_ratio = new int[use_skill_indexs.Length];

            for (var search = 0; search < use_skill_indexs.Length; search++)
            {
                use_ratio[search] = use_ratios[use_skill_indexs[search]];
            }
            // Position of the first candidate with use ratio 0, or -1 when there is none. For
            // candidates {0, 2} with ratios {50, 0} it is 1, which maps to slot 2 below.
            var zero_ratio_index = use_ratio.ToList().IndexOf(0);

            // A -1 position throws on the lookup. The catch logs it and leaves -1, which the next
            // step turns into slot 0.
            try
            {
                zero_ratio_index = use_skill_indexs[zero_ratio_index];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString() + "スキル数:" + use_skill_indexs.Length + " スキルIndex:" + zero_ratio_index);
            }
            // With no ratio-0 candidate, slot 0 is used as when the player is not Crazed.
            skill_id = characterStatusData._skill_ids[zero_ratio_index >= 0 ? zero_ratio_index : 0];
        }
        else
        {
            if (playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Crazed]._level > 0)
            {
                skill_id = characterStatusData._skill_ids[2];
            }
            else
            {
                skill_id = characterStatusData._skill_ids[0];
            }
        }


        return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
    }

    public bool IsUsableSkill(int skill_id)
    {
        return false;
    }
}
