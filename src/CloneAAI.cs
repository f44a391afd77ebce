/*
 * Chooses a skill for this enemy. In the finishing case it takes the first candidate whose use
 * ratio is 0. Otherwise it uses the general choice and withholds one candidate unless the player
 * has a lasting buff.
 */
using UnityEngine;
using System.Linq;

public class CloneAAI : IDecideAI
{
    public Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {
        var playerCore = StageManager.instance._ariaNodeManager._playerCore;
        // Same finishing-skill rule as the other enemies: the player is defeated, has no Crazed
        // level and has some Obsession level.
        if (playerCore._damage.IsDeath() == true && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Crazed]._level == 0 && playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Obsession]._level > 0)
        {
            var use_ratios = characterStatusData._skill_use_ratios;

            var use_ratio = new int[use_skill_indexs.Length];

            for (var search = 0; search < use_skill_indexs.Length; search++)
            {
                use_ratio[search] = use_ratios[use_skill_indexs[search]];
            }
            // Position of the first candidate with use ratio 0. For candidates {0, 3, 5} with
            // ratios {40, 0, 60} this is 1, which the try maps to skill slot 3.
            var zero_ratio_index = use_ratio.ToList().IndexOf(0);

            // With no ratio-0 candidate the position is -1, so the lookup throws and is logged.
            // The -1 left in place then skips the finishing return.
            try
            {
                zero_ratio_index = use_skill_indexs[zero_ratio_index];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString() + "スキル数:" + use_skill_indexs.Length + " スキルIndex:" + zero_ratio_index);
            }
            if (zero_ratio_index >= 0)
            {
                var skill_id = characterStatusData._skill_ids[zero_ratio_index];
                return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
            }
        }
        // Slot 6 is removed from the candidates when IsBuffActive finds no player buff with more
        // than 1 turn left.
        if(StageManager.instance._ariaNodeManager._playerCore._grantBuff.IsBuffActive() == false)
        {
            use_skill_indexs = use_skill_indexs.Where(x => x != 6).ToArray();
        }
        return ((IDecideAI)this).GeneralChoiceSkill(use_skill_indexs, characterStatusData, mineCore);
    }

    public bool IsUsableSkill(int skill_id)
    {
        return false;
    }
}
