/*
 * Stage progress for the tutorial, where one strong enemy is moved between two fixed areas
 * according to the tutorial step instead of moving on its own. SetTutorialState must be called
 * before EnemyMove, which reads the state's progress type. On the first EnemyMove, the enemy is
 * found as the first strong enemy of the first area that has one, then cached. The other hooks are
 * empty, GetSaveDataParams returns null, and encounters use the shared gauge logic.
 */
using System.Linq;
using UnityEngine;

public class StageProgress_Tutorial : IStageProgress
{
    // =============================================
    private TutorialProgressState _tutorialProgressState;
    /// <summary>
    /// Cached after the first lookup, so later moves keep handling the same enemy.
    /// </summary>
    private EnemyCore _strongEnemyCore;
    // =============================================

    // =============================================
    public StageProgress_Tutorial(int encount_gauge)
    {
        _encount_gauge     = encount_gauge == 0 ? 0 : encount_gauge;
    }

    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }
    // =============================================

    // =============================================
    public int _encount_gauge { get; set; }

    public void CheckClear()
    {
        
    }

    public void PrepareBoss()
    {
        
    }

    public void DoEventAria()
    {
        
    }

    public void DoStageAria()
    {
        
    }
    
    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        AriaNode[] ariaNodes = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes;
        // The lookup runs only while nothing is cached. If no area holds a strong enemy, the field
        // stays null and the search repeats on the next call.
        if(_strongEnemyCore == null)
        {
            for(int ariaIndex = 0; ariaIndex < ariaNodes.Length; ++ariaIndex)
            {
                AriaNode ariaNode = ariaNodes[ariaIndex];
                if(ariaNode.strongEnemies.Count > 0)
                {
                    _strongEnemyCore = ariaNode.strongEnemies[0];
                    break;
                }
            }
        }

        AriaNode _removeAriaNode = null;
        AriaNode _addAriaNode = null;
        AriaNode _rat1 = ariaNodes.Where(x => x._aria_id == 88).FirstOrDefault();
        AriaNode _rat2 = ariaNodes.Where(x => x._aria_id == 74).FirstOrDefault();
        // SELECT_MOVE_0 moves the enemy from area 88 to area 74, and SELECT_MOVE_2 moves it back.
        // Any other step returns before touching the areas.
        switch(_tutorialProgressState._tutorialProgressType)
        {
            case TutorialProgressState.eTutorialProgressType.SELECT_MOVE_0:
                _removeAriaNode = _rat1;
                _addAriaNode = _rat2;
                break;
            case TutorialProgressState.eTutorialProgressType.SELECT_MOVE_2:
                _removeAriaNode = _rat2;
                _addAriaNode = _rat1;
                break;
            default:
                return;
        }
        _removeAriaNode.RemoveStrongEnemy(_strongEnemyCore);
        _addAriaNode.AddStrongEnemy(_strongEnemyCore);
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {

    }

    public void ChangeSecondFormBoss()
    {

    }

    public int[] GetSaveDataParams()
    {
        return null;
    }
    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)this).GenericIsEncount(hide_gauge);
    }
    // =============================================
}
