/*
 * Adds copies of one card to the player's hand when the skill runs. The constructor fixes the
 * target type to MINE. SelectTargets yields one frame and returns the single value 99 without
 * asking the player, and GetTargets gives {-1} for player use and null otherwise. DoSkill queues
 * the use message and effect, then builds the card list from the skill data.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class CreateCardSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public CreateCardSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    /// <summary>
    /// スキルのターゲットタイプを返す
    /// </summary>
    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <summary>
    /// サーゲッティング
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        // Returned after the yield, so the method completes on a later frame rather than
        // synchronously.
        return new int[] { 99 };
    }


    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;

        if (is_player_skill)
        {
            targets_id = new int[] { -1 };
        }

        return targets_id;
    }

    /// <summary>
    /// スキル実行
    /// </summary>
    /// <param name="targets_id">ターゲットIDリスト</param>
    /// <param name="useUnitCore">スキル使用者</param>
    /// <param name="skillData">スキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        // スキル使用メッセージ追加
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        // 生成するカードIDと枚数を取得
        int cardID = skillData._effect_value[0];
        // The card ID comes from _effect_value[0] and the copy count from _param[0]. For example,
        // ID 12 with count 3 gives {12, 12, 12}, and a count of 0 gives an empty array.
        int drawValue = skillData._param[0];

        int[] drawArray = new int[drawValue];

        for (int i = 0; i < drawValue; i++)
        {
            drawArray[i] = cardID;
        }

        // 設定したカードを生成する
        StageManager.instance._ariaNodeManager._playerCore._handCard.AddSelectCardsDraw(drawArray, false);
    }

}
