/*
 * Holds named x and y offsets read from a JSON array called entries; its narrowing hooks do
 * nothing, so GetDatas returns every loaded entry.
 */
using System;
using Cysharp.Threading.Tasks;

[Serializable]
public class PlayerSpriteTrimOffset_MasterData : MasterData_Base
{
    public PlayerSpriteTrimOffsetData[] entries;

    public PlayerSpriteTrimOffsetData[] GetDatas()
    {
        return entries; 
    }

    public override void NarrowDataSneakingPart(int stage_id) { }
    public override void NarrowDataPreparePart(int scenario_id) { }
    public override void NarrowDataDeckEdit() { }

    [Serializable]
    public class PlayerSpriteTrimOffsetData
    {
        public string name;
        public float x;
        public float y;
    }
}
