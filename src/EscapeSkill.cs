/*
 * Lets an enemy leave the battle by moving to a random area next to the player, or kills it if the
 * player is already dead. For a non-player user, GetTargets returns a single target: the user's
 * own index in the battle enemy list, which the death direction later uses. DoSkill queues the
 * message list with the death direction, then a turn-end direction as a separate entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class EscapeSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public EscapeSkill()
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
        return new int[] { 99 };
    }

    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (!is_player_skill)
        {
            int ownerId = BattleUnitManager.instance.battleEnemies.IndexOf(useUnitCore as EnemyCore);
            targets_id = new int[] { ownerId };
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

        List<DirectionPlayDataBase> list = new List<DirectionPlayDataBase>();

        // メッセージ追加
        string[] mess = TextChanger.CastStringArray(LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        list.Add(new DirectionMessageData(1, mess, false));


        var playerCore = StageManager.instance._ariaNodeManager._playerCore;

        // Random.Range with int arguments excludes the upper bound, so any area in relateArias can
        // be picked.
        int randomIndex = UnityEngine.Random.Range(0, playerCore._playerAriaNode.relateArias.Count);

        var moveAriaNode = playerCore._playerAriaNode.relateArias[randomIndex];


        var enemyCore = (EnemyCore)useUnitCore;
        // If the player is dead, the enemy simply dies. Otherwise it moves from the player's area
        // to the chosen one and is removed from the battle enemy list.
        if (playerCore._damage.IsDeath() == true)
        {
            (useUnitCore as EnemyCore)._damage.DoDeath();
        }
        else
        {
            EnemyAriaMoveProgress.MoveAriaStrontgEnemy(enemyCore, playerCore._playerAriaNode, moveAriaNode);
            BattleUnitManager.instance.RemoveBattleEnemy(enemyCore);
        }


        // Queued on both paths, using the targets passed in; for enemy use these hold the user's
        // own index.
        list.Add(new DirectionDeathData(3, targets_id));

        SneakingDirectionPlayController.instance.AddDirectionPlayData(list);

        // The turn-end direction is added after the list, so it comes behind the message and death
        // steps.
        DirectionPlayDataBase directionPlayDataBase = new DirectionTurnEndData(false, 15);
        SneakingDirectionPlayController.instance.AddDirectionPlayData(directionPlayDataBase);
    }

}
