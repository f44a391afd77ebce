/*
 * Keeps the list of enemies in the current battle. The list is null until Initialize, which
 * StageManager.StartUpStage calls before building the map; IsBattle is true while any enemy
 * remains.
 */
using UnityEngine;

using System.Collections.Generic;

public class BattleUnitManager : SingletonMonobehaviour<BattleUnitManager>
{
    private List<EnemyCore> _battleEnemies;
    
    /// <summary>現在のフィールドにいる敵</summary>
    public List<EnemyCore> battleEnemies
    {
        get { return _battleEnemies; }
    }


    public void Initialize()
    {
        _battleEnemies = new List<EnemyCore>();
    }

    public void AddBattleEnemy(EnemyCore enemyCore)
    {
        _battleEnemies.Add(enemyCore);
    }

    public void RemoveBattleEnemy(EnemyCore enemyCore)
    {
        _battleEnemies.Remove(enemyCore);
    }

    public void ClearBattleEnemy()
    {
        _battleEnemies.Clear();
    }

    public bool IsBattle()
    {
        return _battleEnemies.Count > 0;
    }
}
