/*
 * Lowers the player's hide parameter by _effect_value[0], shown after the skill's effect text.
 * SelectTargets yields and returns {99}, and GetTargets gives {-1} only for non-player use.
 * DoSkill queues the use message and effect, then a list holding the text and a deferred action
 * that changes the value.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class LightSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public LightSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.SELECT_ONE_ENEMY;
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
        return new int[] { 99 };
    }


    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;

        if (is_player_skill == false)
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

        var list = new List<DirectionPlayDataBase>();

        string[] mess = TextChanger.CastStringArray(LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        list.Add(new DirectionMessageData(1, mess, false));

        // The action runs when its direction step plays, after the text in the same list. It reads
        // the player from StageManager rather than the user; for example, hide 40 with effect 15
        // sets 25.
        DirectionPlayDataBase healSpotAriaData =
        new DirectionOtherData(new System.Action(() =>
        {
            PlayerCore playerCore = StageManager.instance._ariaNodeManager._playerCore;
            playerCore._hideParam.SetHideParam(playerCore._hideParam.hide_param - skillData._effect_value[0]);
            // Receives hide_param as read after SetHideParam, not the difference computed before
            // it.
            playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
        }), 17);
        list.Add(healSpotAriaData);

        SneakingDirectionPlayController.instance.AddDirectionPlayData(list);
    }

}
