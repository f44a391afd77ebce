/*
 * Holds immutable data for a talk direction that places a character sprite; the display target and
 * character id are fixed at construction.
 */
using UnityEngine;

/* [ DirectionSetCharacterSpriteData.cs ]
* 
* 会話イベントディレクションのデータ管理クラス
*/

public class DirectionSetCharacterSpriteData : DirectionPlayDataBase
{
    /// <summary> キャラクタ画像差し替えディレクション. </summary>
    public DirectionSetCharacterSpriteData(int directionType, int target_id, int character_id) : base(directionType)
    {
        _target_id = target_id;
        _character_id = character_id;
    }

    public int _target_id { get; private set; }
    public int _character_id { get; private set; }

}
