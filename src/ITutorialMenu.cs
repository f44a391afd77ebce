/// <summary>
/// Shared tutorial checks for menus: a state counts as present when it is non-null, and an
/// operation is allowed only for the matching menu type and button while the tutorial is not
/// updating.
/// </summary>
public interface ITutorialMenu
{
    public bool IsTutorial(TutorialProgressState tutorialProgressState)
    {
        return tutorialProgressState != null ? true : false;
    }

    public bool IsTutorialOperate(TutorialProgressState tutorialProgressState,TutorialProgressState.eOperatableMenuType operatableMenuType, int select_button_id)
    {
        // Needs a non-null state; check IsTutorial first.
        return (tutorialProgressState._operatableMenuType == operatableMenuType &&
                    tutorialProgressState._operatable_button_id == select_button_id &&
                    Tutorial_Part._is_update_state == false);
    }

    public void SetTutorialState(TutorialProgressState tutorialProgressState);
    public void ClearTutorialState();
}
