/*
 * Debug panel for firing any skill from master data. Rows 0 and 1 choose the user and the target,
 * row 2 chooses the skill index and row 3 runs it. For user and target, 0 means the player core
 * and 1–7 map to battleEnemies[x - 1]. Each choice is stored as x - 1, so -1 stands for the
 * player.
 */
using System.Collections.Generic;

public class SneakingUseSkillDebug : DebugBase
{
    int _skill_id;

    /// <summary>
    /// -1 selects the player until another user is applied from row 0.
    /// </summary>
    private int _use_index = -1;
    private int _target_index = -1;

    public override void Initialize()
    {
        _menu_name = "SneakingUseSkill";
        _scroll_index = 4;
        // スクロールの初期化
        base.Initialize();
    }

    public override void InitializeButton()
    {
        // ボタンを初期化していない場合
        if (_is_initialize_button) return;

        _debugButtons = new DebugButton[_scroll_index];

        // The user is stored only when the label is clicked; moving the arrows alone leaves
        // _use_index unchanged.
        _debugButtons[0] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 使用者を選択
            _use_index = x - 1;
        }, 8, (x) =>
        {
            string name = "";

            if (x == 0)
            {
                name = "サーシャ";
            }
            else
            {
                // The Count >= x check keeps x - 1 a valid index: with two enemies, x of 1 or 2
                // shows a name and 3 shows なし.
                List<EnemyCore> enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;

                // 敵エンカウント数より大きくないかチェック
                if (enemies.Count >= x)
                {
                    name = enemies[x - 1]._character_name;
                }
                else
                {
                    name = "なし";
                }
            }
            return "使用者：" + name;
        });

        _debugButtons[1] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 対象を選択
            _target_index = x - 1;
        }, 8, (x) =>
        {
            string name = "";

            if (x == 0)
            {
                name = "サーシャ";
            }
            else
            {
                List<EnemyCore> enemies = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;

                // 敵エンカウント数より大きくないかチェック
                if ( enemies.Count >= x)
                {
                    name = enemies[x - 1]._character_name;
                }
                else
                {
                    name = "なし";
                }
            }
            return "対象：" + name;
        });

        _debugButtons[2] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // スキルを選択
            _skill_id = x;
        }, 110, (x) =>
        {
            // Skill indexes run 0–109. Any index at or past the master data length shows a
            // placeholder instead of a name.
            if (SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().datas.Length <= x ) return "スキルデータなし";

            return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().datas[x]._skill_name;
        });

        _debugButtons[3] = new DebugButton(DebugButton.eDebugButtonType.BUTTON, "スキル実行", (x) =>
        {
            // _skill_id stays 0 until a skill is applied from row 2.
            var data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().datas[_skill_id];
            var skill = SingletonMonobehaviour<SkillManager>.instance.GetSkill(data._skillEffectType);

            // The target is a single index, -1 for the player or an index into battleEnemies.
            int[] target = new int[] { _target_index };

            UnitCoreBase useUnit = null;

            // Skill ids below 10000 get their effect prefab loaded through DebugLoadPrefab before
            // the skill runs.
            if (data._id < 10000)
            {
                SingletonMonobehaviour<BattleEffectManager>.instance.DebugLoadPrefab(data._skill_effect_id);
            }

            // サーシャが使用者
            if (_use_index == -1)
            {           
                useUnit = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
                skill.DoSkill(target, useUnit, data);
            }
            else
            {
                // Maps the stored user back to battleEnemies with the offset already applied by
                // row 0.
                useUnit = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies[_use_index];
                skill.DoSkill(target, useUnit, data);
            }
        });
    }
}
