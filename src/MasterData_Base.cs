/*
 * Base for each parsed master data table, with per-part hooks for narrowing loaded entries.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class MasterData_Base
{
    public abstract void NarrowDataSneakingPart(int stage_id);
    public abstract void NarrowDataPreparePart(int scenario_id);
    public abstract void NarrowDataDeckEdit();
}
