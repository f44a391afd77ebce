/*
 * Raises the experience of the player's active bad states without letting them reach the next
 * level, then tells the UI. SelectTargets opens the target menu and returns null when the player
 * cancels; GetTargets gives {-1} only for non-player use. DoSkill queues the use message, or a
 * trap message when there is no user. It then queues the effect and the effect text, changes each
 * bad state, and queues one BAD_STATE status update holding every changed entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class CursedEnhanceSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public CursedEnhanceSkill()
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
        SelectTarget_ButtonMenu selectTargetMenu = MenuManager.instance.GetMenu<SelectTarget_ButtonMenu>();
        await selectTargetMenu.Open(true);
        var select_index = await selectTargetMenu.WaitUntilClose();
        // A -1 from the menu means no target was chosen, and the method returns null instead of a
        // target array.
        if (select_index == -1)
        {
            return null;
        }

        return new int[] { select_index };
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
            targets_id = new int[1];
            targets_id[0] = -1;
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
        var diff_ids = new HashSet<int>();

        if (useUnitCore != null)
        {
            // スキル使用メッセージ追加
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }
        else
        {
            UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);
        }
        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        // メッセージ追加
        string[] mess = TextChanger.CastStringArray(LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        SneakingDirectionPlayController.instance.AddDirectionPlayData(new DirectionMessageData(1, mess, false));

        PlayerCore playerCore = StageManager.instance._ariaNodeManager._playerCore;
        Dictionary<int, int> levelUpDic = new Dictionary<int, int>();

        // Slot 0 of _badStates is skipped, as is any state at level 0, so only active states from
        // index 1 on are changed.
        for (int i = 0; i < playerCore._grantBadStatus._badStates.Length; i++)
        {
            if (i == 0)
            {
                continue;
            }

            var badState = playerCore._grantBadStatus._badStates[i];

            if (badState._level == 0)
            {
                continue;
            }

            // The amount is one below the gap to _need_experience, capped by _effect_value[0].
            // With need 10, experience 3 and effect 5, the gap gives 6, which is capped to 5 and
            // leaves experience at 8. With effect 10 the amount stays 6 and experience ends at 9,
            // one short of the threshold.
            int inc = badState._need_experience - badState._experience - 1;

            inc = inc > skillData._effect_value[0] ? skillData._effect_value[0] : inc;

            badState.PlusExperience(inc);

            // 本当はレベルを送るんじゃない
            levelUpDic.Add(i, ((badState._level * 1000) + badState._experience));
        }

        var updateStatusData = new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, levelUpDic);
        SneakingDirectionPlayController.instance.AddDirectionPlayData(updateStatusData);
    }
}
