/*
 * Gas-device stage whose gas level, from 0 to 5, rises or falls every stage turn and drives a
 * damage skill on the player side. Outside a boss battle, PrepareBoss plays the before-boss event,
 * marks eight event arias as EVENT_ARIA, sets the remaining device count to 4 and spawns fixed
 * strong enemies. Stopping on one of the four gas arias in DoEventAria lowers that count.
 * DoStageAria turns the count into experience that levels the gas up or down. The stage clears
 * when the boss core is dead, and level, experience, remaining count and boss heal count are saved
 * in that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageProgress_4 : IStageProgress
{
    /// <summary>
    /// Every id here is marked EVENT_ARIA by LaunchGasDevice; only the subset in _gas_aria_ids
    /// counts as a gas device.
    /// </summary>
    int[] _event_aria_ids = { 45,51,75,77,89,91,93,115 };
    int[] _gas_aria_ids = { 45,77,93,115 };
    /// <summary>
    /// Gas devices not yet visited since LaunchGasDevice; it stays 0 in a new stage until the
    /// launch sets it to 4.
    /// </summary>
    int _gas_aria_remain_count;
    int _zp_gas_level;
    int _zp_gas_experience;

    readonly int _need_zp_gas_experience;
    readonly int _aquaire_zp_gas_experience;
    readonly int _max_gas_level;

    /// <summary>
    /// Raised through SetBossHealCountUp and persisted through GetSaveDataParams; this class does
    /// not otherwise use it.
    /// </summary>
    public int _boss_heal_counter;

    private Dictionary<int, int[]> _spawn_strong_enemies;

    public StageProgress_4(int[] param,int encount_gauge)
    {
        _need_zp_gas_experience = 100;
        _aquaire_zp_gas_experience = 20;
        _max_gas_level = 5;
        _spawn_strong_enemies = new()
        {
            {46, new[]{ 19 } },
            {78, new[]{ 19} },
            {146, new[]{ 18} },
            {117, new[]{ 19} },
            {119, new[]{ 19} },
        };
        // param follows the GetSaveDataParams order: level, experience, remaining gas arias, boss
        // heal count.
        if(param != null)
        {
            _zp_gas_level = param[0];
            _zp_gas_experience = param[1];
            _gas_aria_remain_count = param[2];
            _boss_heal_counter = param[3];
        }
        else
        {
            _zp_gas_level = 0;
            _zp_gas_experience = 0;
            _gas_aria_remain_count = 0;
            _boss_heal_counter = 0;
        }
        _encount_gauge = (encount_gauge == 0) ? 0 : encount_gauge;
    }

    public int _encount_gauge { get; set; }

    public int zp_gas_level { get { return _zp_gas_level; } }

    public void SetBossHealCountUp()
    {
        _boss_heal_counter++;
    }

    public void CheckClear()
    {
        if (!SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore._damage.IsDeath())
        {
            return;
        }
        
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
    }

    public void PrepareBoss()
    {
        //ステージ変化
        void CreateStrongEnemies()
        {
            foreach (KeyValuePair<int, int[]> pair in _spawn_strong_enemies)
            {
                int aria_id = pair.Key;
                int[] enemy_ids = pair.Value;

                for (int i = 0; i < enemy_ids.Length; i++)
                {
                    SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria_id, enemy_ids[i], EnemyCore.eEnemyType.STRONG);
                }
            }
        }

        // The local CreateStrongEnemies is declared above this guard but only called after it, so
        // nothing spawns during a boss battle.
        if (SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            return;
        }
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.BEFORE_BOSS);

        //ガス噴射装置を起動する
        LaunchGasDevice();

        //固定配置の強敵配置
        CreateStrongEnemies();
    }

    private void LaunchGasDevice()
    {
        AriaNode[] ariaNodes = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes;
        //目標地点を設定
        for (int i = 0; i < _event_aria_ids.Length; i++)
        {
            ariaNodes.Where(x => x._aria_id == _event_aria_ids[i]).FirstOrDefault()
                .ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.EVENT_ARIA);
        }
        // Each call restarts the count at the number of gas aria ids, which is 4.
        _gas_aria_remain_count = _gas_aria_ids.Length;
    }

    public void DoEventAria()
    {
        //ガス噴射制御アリアに止まっていない
        if (!_gas_aria_ids.Contains(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id))
        {
            int message_index = 374;
            SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(message_index);
            return;
        }
        _gas_aria_remain_count--;

        // With 4 devices, the first stop leaves 3 and plays talk 370; the later stops play 371,
        // 372 and, for the last device, 373.
        int index = 373 - _gas_aria_remain_count;
        SingletonMonobehaviour<TalkEventManager>.instance.PlayTalkEvent(index);
    }

    public void DoStageAria()
    {
        void DirectionChangeGasLevel(bool is_level_up)
        {
            //背景の変更
            int background_id = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._background_id;
            Sprite background = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(background_id, PrefabLoader.eSpriteAssetType.SNEAKING_BACKGROUND);
            SneakingBackground_Menu sneakingBackgroundMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SneakingBackground_Menu>();
            List<DirectionPlayDataBase> directionData = new()
            {
                new DirectionOtherData(
                    () => {SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.MIST);sneakingBackgroundMenu.SetBackgroundSprite(background); }
                    ,17)
            };

            string message = "";
            if(is_level_up)
            {
                message = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(210000);
            }
            else
            {
                message = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(210001);
            }

            directionData.Add(new DirectionMessageData(1, new[] { message }, false));

            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionData);
        }

        //1週間目の生贄情報を見逃していた
        bool is_pass_gas_level_one = _zp_gas_level == 0 && _gas_aria_remain_count == _gas_aria_ids.Length;

        //全部起動したとき以外は弱くならないようにしておく
        if (_gas_aria_remain_count == 0 && _zp_gas_level == 0)
        {
            // With every device visited at level 0 there is nothing left to lower, so the turn
            // ends here and no damage is dealt.
            return;
        }

        //ガスの減少程度が進んだ数値から減る経験値を割り出す
        int decrease_exp_value = _aquaire_zp_gas_experience * (_gas_aria_remain_count - _gas_aria_ids.Length / 2);
        decrease_exp_value = (decrease_exp_value == 0) ? -5 : decrease_exp_value;
        _zp_gas_experience += decrease_exp_value;

        //1度も見ていなかった場合レベルアップ
        if (is_pass_gas_level_one)
        {
            // This overwrites rather than adds: experience becomes exactly 100, so the level-up
            // branch runs and leaves level 1 with 0 experience.
            _zp_gas_experience = _need_zp_gas_experience;
        }

        //レベルアップ、ダウン処理
        if (_zp_gas_experience >= _need_zp_gas_experience)
        {
            //レベルアップ
            if (_zp_gas_level < _max_gas_level)
            {
                // Surplus carries over, so 120 experience at level 2 becomes level 3 with 20.
                _zp_gas_experience -= _need_zp_gas_experience;
                _zp_gas_level++;

                DirectionChangeGasLevel(true);            
            }
            else
            {
                // At level 5 any overflow is discarded.
                _zp_gas_experience = 0;
            }

        }
        else if (_zp_gas_experience < 0)
        {
            //最初からガスレベルが弱い場合
            if (_zp_gas_level <= 0)
            {
                _zp_gas_experience = 0;
            }
            else
            {
                //レベルダウン
                _zp_gas_level--;
                //経験値をレベルダウンした場合そのまま引き継ぐように設定
                _zp_gas_experience += _need_zp_gas_experience;

                DirectionChangeGasLevel(false);            
            }
        }

        //ガスが最大値で経験値が減っている場合は元の値に戻す。
        if (zp_gas_level == _max_gas_level)
        {
            // At the top level experience is capped at 0, so only a negative balance builds up
            // there and can lead to a level down.
            if(_zp_gas_experience > 0)
            {
                _zp_gas_experience = 0;
            }
        }

        //ダメージが0ということは意味がないため行わない
        if (_zp_gas_level == 0)
        {
            return;
        }

        //ダメージを与える処理
        ISkill skill = SingletonMonobehaviour<SkillManager>.instance.GetSkill(SkillManager.eSkillEffectType.SINGLE_ATTACK);

        //ダメージ演出はスロットリスト作るのがめんどくさいので手動でやる
        int skill_id = 10000 + SingletonMonobehaviour<StageManager>.instance.stage_id * 100 + (_zp_gas_level + 2);
        Skill_MasterData.SkillData skill_data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
        skill.DoSkill(new[] { -1 }, null, skill_data);

    }

    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        ((IStageProgress)this).GenericStrongEnemyMove(moveProgress);
        ((IStageProgress)this).GenericBossMove(moveProgress);
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {
    }

    public void ChangeSecondFormBoss()
    {
    }

    public int[] GetSaveDataParams()
    {
        // The order must match how the constructor reads param.
        return new[] { _zp_gas_level, _zp_gas_experience,_gas_aria_remain_count,_boss_heal_counter};
    }

    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)this).GenericIsEncount(hide_gauge);
    }
}
