/*
 * Takes a snapshot, at construction, of what an enemy-display direction needs, read from
 * BattleUnitManager. For each target it stores the sprite, sorted into boss, strong and weak
 * arrays, plus the current and max HP. It also keeps optional display positions and a warp flag.
 * Enemy changes made after construction do not reach this data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DirectionDisplayEnemyData : DirectionPlayDataBase
{
    public DirectionDisplayEnemyData( int directionType , int[] targets_id , int[] select_display_pos_index = null , bool is_warp = false) : base( directionType )
    {
        _is_warp = is_warp;
        _displayCurrentHP = new int[targets_id.Length];
        _displayMaxHP = new int[targets_id.Length] ;
        List<Sprite> bossSprites = new List<Sprite>();
        List<Sprite> strongSprites = new List<Sprite>();
        List<Sprite> weakSprites = new List<Sprite>();
        for( int i = 0 ; i < targets_id.Length ; i++ )
        {
            // Each id is used directly as a key into battleEnemies, so it must refer to an enemy
            // that exists when the data is built.
            EnemyCore enemyCore = BattleUnitManager.instance.battleEnemies[targets_id[i]];
            Sprite sprite = SpriteManager.instance.GetSprite( enemyCore._enemy_id , PrefabLoader.eSpriteAssetType.ENEMY );
            // Any type other than STRONG or WEAK goes to the boss list. The sprite arrays keep
            // target order within each type, while the HP arrays keep the full target order. For
            // example, types {WEAK,BOSS,WEAK} give two weak sprites, one boss sprite and three HP
            // entries.
            if( enemyCore._enemyType == EnemyCore.eEnemyType.STRONG )
            {
                strongSprites.Add( sprite );
            }
            else if( enemyCore._enemyType == EnemyCore.eEnemyType.WEAK )
            {
                weakSprites.Add( sprite );
            }
            else
            {
                bossSprites.Add( sprite );
            }

            _displayCurrentHP[i] = enemyCore._damage.GetCurrentHP();
            _displayMaxHP[i] = enemyCore._damage.GetMaxHP() ;
        }

        // With no positions given, one -1 is stored per target, so the array always matches
        // targets_id in length.
        if( select_display_pos_index == null )
        {
            _selectDisplayPosIndex = new int[targets_id.Length];
            System.Array.Fill( _selectDisplayPosIndex , -1 );
        }
        else
        {
            _selectDisplayPosIndex = select_display_pos_index ;
        }

        // The caller's array is stored as given, not copied.
        _display_targets_id = targets_id ;
        _displayStrongEnemySprites = strongSprites.ToArray();
        _displayWeakEnemySprites = weakSprites.ToArray();
        _displaybossSprites = bossSprites.ToArray();
    }

    public int[] _display_targets_id { get; private set; }
    public Sprite[] _displaybossSprites { get; private set; }
    public Sprite[] _displayStrongEnemySprites { get; private set; }
    public Sprite[] _displayWeakEnemySprites { get; private set; }
    public int[] _displayCurrentHP { get; private set; }
    public int[] _displayMaxHP { get; private set; }
    public int[] _selectDisplayPosIndex { get; private set; }
    public bool _is_warp { get; private set; }
}
