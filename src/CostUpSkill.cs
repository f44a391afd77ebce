/*
 * Changes the player's cost by the skill's first effect value, after optional self damage to the
 * user. DoSkill queues speech and effect directions, hurts the user for HALM_COST_UP, calls
 * ChangeCost with the negated value, then queues a COST status update for the UI.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;

/// <summary>
/// カードのコストを上げるスキル
/// </summary>
public class CostUpSkill : ISkill
{
    //スキルの適用対象タイプ
    private ISkill.eSkillTargetType _skillTargetType;

    public CostUpSkill()
    {
        this._skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return this._skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        // Waits one frame, then returns a fixed one-element array whatever the skill data.
        await UniTask.Yield();

        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets = null;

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

        //エフェクトのデータを生成し、演出再生
        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        //体力を減らす
        if(skillData._skillEffectType == SkillManager.eSkillEffectType.HALM_COST_UP)
        {
            // Self damage uses the first skill parameter and comes before the cost change.
            UtilitySkill.SkillSelfHurm(useUnitCore, skillData._param[0]);
        }

        //プレイヤー取得
        PlayerCore player_core = StageManager.instance._ariaNodeManager._playerCore;

        //値を変更
        player_core.ChangeCost(-skillData._effect_value[0]);

        //ステータス更新データ作成（キャラクター顔ハメ用）
        Dictionary<int, int> pairList_value = new Dictionary<int, int>
        {
            { player_core.max_cost, player_core.cost },
        };

        // The single dictionary entry is keyed by max cost with the current cost as its value.
        // Both are read after ChangeCost, so with an effect value of 2 the UI gets the cost after
        // ChangeCost(-2).
        DirectionUpdateStatusData directionUpdateData = new DirectionUpdateStatusData(
            9, -1,
            DirectionUpdateStatusData.eUpdateUIType.COST, pairList_value
        );

        //再生データを登録
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.
            AddDirectionPlayData(directionUpdateData);

    }
}
