/*
 * Lowers the cost of cards in the player's hand as a skill aimed at its own side. DoSkill queues
 * the user's speech, then passes the indices chosen by GetCostDownCardIndex and the first effect
 * value to UtilitySkill.CostDownSkill.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;

/// <summary>
/// カードのコストを下げるスキル
/// </summary>
public class CostDownSkill : ISkill
{
    //スキルの適用対象タイプ
    private ISkill.eSkillTargetType _skillTargetType;

    public CostDownSkill()
    {
        this._skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return this._skillTargetType;
    }

    /// <summary>
    /// Waits one frame, then returns a fixed one-element array whatever the skill data.
    /// </summary>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();

        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets = null;

        // Only a skill used by the player gets a target array; otherwise null is returned.
        if (is_player_skill)
        {
            targets = new int[] { -1 };
        }

        return targets;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        //スキルを使用したキャラクターのセリフを出す
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        //コストダウン
        UtilitySkill.CostDownSkill(this.GetCostDownCardIndex(skillData._skillEffectType, skillData), skillData._effect_value[0]);
    }

    /// <summary>
    /// Picks hand indices by effect type; any other effect type yields an empty array, so no card
    /// is passed on.
    /// </summary>
    private int[] GetCostDownCardIndex(SkillManager.eSkillEffectType skillEffectType, Skill_MasterData.SkillData skillData)
    {
        List<int> cardIndexList = new List<int>();

        switch(skillEffectType)
        {
            case SkillManager.eSkillEffectType.COST_DOWN_LEFT:
                {
                    // The left variant takes its hand index straight from the first skill
                    // parameter.
                    int index = skillData._param[0];

                    cardIndexList.Add(index);
                    break;
                }
            case SkillManager.eSkillEffectType.COST_DOWN_RANDOM:
                {
                    //カードの枚数
                    int card_cnt = StageManager.instance._ariaNodeManager._playerCore._handCard.cards_id.Count;

                    //カードを選ぶ
                    int index = UnityEngine.Random.Range(0, card_cnt);

                    cardIndexList.Add(index);
                    break;
                }
        }

        return cardIndexList.ToArray();
    }
}
