using UnityEngine;

/// <summary>
/// Base of the views a menu holds in its _viewList; each is handed to the presenter at the same
/// index when the menu opens.
/// </summary>
public class ViewBase : MonoBehaviour
{
}
