/*
 * Spawns strong enemies in the areas linked to the player's current area unless too many strong
 * enemies already exist. DoSkill counts strong enemies on the stage and in the player's area,
 * queues the use or trap message, then either queues a refusal message and stops, or queues the
 * skill text followed by a deferred action. When the direction controller reaches that action it
 * creates one strong enemy in each linked non-entrance area and refreshes the mini map.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SeparateSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    // スキルを使用不可能にする強敵数：ステージ＞エリア
    private int _max_stage_enemy_count = 50;
    private int _max_aria_enemy_count = 10;

    public SeparateSkill()
    {
        _skillTargetType = eSkillTargetType.MINE;
    }

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(SkillData skillData)
    {
        await UniTask.Yield();
        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (is_player_skill)
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        // Holds the message and the spawn action so they are queued together, in that order.
        List<DirectionPlayDataBase> directionDataList = new();

        var ariaNodeManager = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager;
        var playerAriaNode = ariaNodeManager._playerCore._playerAriaNode;

        // Both counts are taken before any spawn, so the limit check reflects the state at the
        // moment of use.
        int stageStrongEnemyCount = ariaNodeManager.GetStrongEnemyCount();
        int ariaStrongEnemyCount = playerAriaNode.strongEnemies.Count();

        if (useUnitCore != null) UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        else UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);

        // 制限値を超えた場合は、メッセージを出し使用できないようにする
        if (stageStrongEnemyCount > _max_stage_enemy_count || ariaStrongEnemyCount > _max_aria_enemy_count)
        {
            // On refusal only this system message is queued and the spawn action is never built.
            string[] message = { SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200008) };
            directionDataList.Add(new DirectionMessageData(1, message, false));
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionDataList);
            return;
        }

        string[] languageText = TextChanger.CastStringArray(SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        directionDataList.Add(new DirectionMessageData(1, languageText, false));

        // The spawn work is wrapped in a closure so it runs in queue order after the skill text
        // rather than immediately.
        System.Action action = () =>
        {
            for (int i = 0; i < playerAriaNode.relateArias.Count; i++)
            {
                var aria = playerAriaNode.relateArias[i];
                // Entrance areas are skipped, so three linked areas of which one is an entrance
                // add two strong enemies.
                if (aria._ariaNodeType != Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA)
                {
                    SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria._aria_id, 23, EnemyCore.eEnemyType.STRONG);
                }
            }
            // Refreshing after the loop lets the mini map show every enemy just created.
            SingletonMonobehaviour<MenuManager>.instance.GetMenu<MiniMap_Menu>().UpdateMiniMap();
        };

        directionDataList.Add(new DirectionOtherData(action, 17));

        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionDataList);
    }
}
