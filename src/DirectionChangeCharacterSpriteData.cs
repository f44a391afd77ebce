/*
 * Holds immutable data for a talk direction that swaps the face sprite of one shown character; the
 * target and face ids are fixed in the constructor and read by the matching player.
 */
using UnityEngine;

/* [ DirectionChangeCharacterSpriteData.cs ]
* 
* 会話イベントディレクションのデータ管理クラス
*/

public class DirectionChangeCharacterSpriteData : DirectionPlayDataBase
{
    /// <summary> キャラクタ画像差し替えディレクション. </summary>
    public DirectionChangeCharacterSpriteData(int directionType, int target_id, int face_id) : base(directionType)
    {
        _target_id = target_id;
        _face_id = face_id;
    }

    public int _target_id { get; private set; }
    public int _face_id { get; private set; }

}
