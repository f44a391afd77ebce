/*
 * Tracks a barrier on the boss of one stage. The constructor restores the barrier value from saved
 * params, and DeployBarrier sets that value and queues directions that update the enemy menu's
 * sprite and VP display. BarrierReduce absorbs damage into the barrier and raises
 * _is_destroy_barrier once it reaches zero; DestroyBarrier consumes that flag to queue the sprite
 * swap for the break. GetSaveDataParams writes the value back as a one-element array that matches
 * the constructor's param[0] read. Encounter and movement rules go to the IStageProgress generic
 * helpers, and the clear and pre-boss checks fire stage events through TalkEventManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class StageProgress_7 : IStageProgress
{
    /// <summary>バリア破壊時・最後の遭遇の直前で破壊して発動しなくするためフラグを使用 </summary>
    public bool _is_destroy_barrier;
    //===========================================================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="param">パラメータ</param>
    /// <param name="encount_gauge">遭遇ゲージ</param>
    public StageProgress_7(int[] param, int encount_gauge)
    {
        _encount_gauge = encount_gauge == 0 ? 0 : encount_gauge;
        if (param != null)
        {
            _yulia_vp = param[0];
        }
    }
    public int _encount_gauge { get; set; }
    /// <summary>
    /// Remaining barrier value, where 0 means no barrier; this is the only value saved and restored
    /// for this stage.
    /// </summary>
    public int _yulia_vp { get; set; }
    /// <summary>
    /// バリアの処理
    /// </summary>
    /// <param name="damage"></param>
    /// <returns>バリアが消えて与えられるダメージ量</returns>
    public int BarrierReduce(int damage)
    {
        if (_yulia_vp <= 0) { return damage; }
        //ユリアのバリア・怯むことはできても倒すことはできない
        _yulia_vp -= damage;
        if (_yulia_vp <= 0)
        {
            //与えた分のダメージを明示
            int result = -_yulia_vp;
            // Clamping to 0 makes later calls take the early return, so all further damage passes
            // through in full.
            _yulia_vp = 0;
            _is_destroy_barrier = true;
            return result;
        }
        return 0;
    }
    /// <summary>バリア展開</summary>
    public void DeployBarrier(EnemyCore[] encountEnemyCores, bool is_load = false)
    {
        if (encountEnemyCores == null) { return; }
        EnemyCore bossEnemy = encountEnemyCores.Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).FirstOrDefault();
        if (bossEnemy == null) { return; }
        if (!is_load)_yulia_vp = 10;
        //ボスのスプライトをバリア展開状態に差し替える
        int target_id = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(bossEnemy);
        DirectionOtherData directionOtherData = new DirectionOtherData(() => {
            BattleEnemy_Menu battleEnemyMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>();
            battleEnemyMenu.SetEnemyVPValue(target_id, _yulia_vp);
            battleEnemyMenu.ChangeEnemySprite(36, target_id);
        }, 17);
        List<DirectionPlayDataBase> directionPlayDatas = new List<DirectionPlayDataBase>()
        {
            directionOtherData,
        };
        string[] messages = new string[]
        {
            SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200017),
        };
        // Added to the same list after the sprite change, so the message plays after the barrier
        // appears.
        directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }
    /// <summary>
    /// バリア破壊
    /// </summary>
    public void DestroyBarrier()
    {
        // Does nothing unless BarrierReduce has just broken the barrier; clearing the flag first
        // means repeated calls queue the sprite change at most once per break.
        if (!_is_destroy_barrier)
        {
            return;
        }
        //フラグ初期化
        _is_destroy_barrier = false;
        //専用演出を作製
        EnemyCore bossEnemy = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore;
        int target_id = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(bossEnemy);
        DirectionOtherData directionOtherData = new DirectionOtherData(() => {
            SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>().ChangeEnemySprite(35, target_id);
        }, 17);
        List<DirectionPlayDataBase> directionPlayDatas = new List<DirectionPlayDataBase>()
        {
            directionOtherData,
        };
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }
    /// <summary>
    /// ゲームクリア
    /// </summary>
    public void CheckClear()
    {
        // The clear event fires only once the boss core's damage reports death; before that, calls
        // have no effect.
        if (!SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore._damage.IsDeath())
        {
            return;
        }
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
    }
    /// <summary>
    /// ボス戦台詞読み込み
    /// </summary>
    public void PrepareBoss()
    {
        // The pre-boss talk is skipped while a boss battle is already running.
        if (SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            //ボス戦中ならば再生しない
            return;
        }
        //ボス前プロット再生
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.BEFORE_BOSS);
    }
    public void DoEventAria()
    {
    }
    public void DoStageAria()
    {
    }
    /// <summary>
    /// Strong-enemy movement is resolved before boss movement.
    /// </summary>
    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        ((IStageProgress)this).GenericStrongEnemyMove(moveProgress);
        ((IStageProgress)this).GenericBossMove(moveProgress);
    }
    /// <summary>
    /// 先制攻撃をする強敵の処理
    /// </summary>
    /// <param name="encountEnemyCores">遭遇している敵</param>
    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {
        // Acts only when the encounter holds at least one STRONG enemy and hide_param is below 60,
        // for example 59 acts and 60 does nothing; only the first STRONG enemy attacks.
        if (encountEnemyCores == null)
        {
            return;
        }
        int strongCount = encountEnemyCores.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();
        if (strongCount <= 0)
        {
            return;
        }
        if (hide_param < 60)
        {
            //先制攻撃をしてくる強敵の取得
            EnemyCore strongEnemy = encountEnemyCores.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).FirstOrDefault();
            if (strongEnemy == null)
            {
                return;
            }
            string[] messages = new string[]
            {
                SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200018),
            };
            DirectionMessageData directionMessageData = new DirectionMessageData(1, messages, false);
            // The warning message is queued before DoAction is called.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionMessageData);
            //先制攻撃を行い、ゲージを減らさせた後に行動予定スキルを更新
            strongEnemy.DoAction();

            // The next-skill bubble is queued only if the enemy is still among battleEnemies after
            // its action; DecideSkill and the sprite index lookup run inside the lambda, at
            // playback time.
            if (SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Contains(strongEnemy))
            {
                DirectionOtherData directionOtherData = new DirectionOtherData(() => {
                    Skill_MasterData.SkillData skillData = strongEnemy.DecideSkill();
                    int targetSpriteNumber = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(strongEnemy);
                    SingletonMonobehaviour<MenuManager>.instance.GetMenu<BattleEnemy_Menu>().SetActionBubble(targetSpriteNumber, skillData);
                }, 17);
                SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
            }
        }
    }
    /// <summary>
    /// 第2形態への強化
    /// </summary>
    public void ChangeSecondFormBoss()
    {
        /* 強化なし */
    }
    /// <summary>
    /// One element, read back as param[0] by the constructor.
    /// </summary>
    public int[] GetSaveDataParams()
    {
        return new int[] { _yulia_vp };
    }
    /// <summary>
    /// 敵に遭遇するか否か
    /// </summary>
    /// <param name="hide_gauge">隠密ゲージパラメータ</param>
    /// <returns>true : 遭遇する、false : 遭遇しない</returns>
    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)this).GenericIsEncount(hide_gauge);
    }
}
