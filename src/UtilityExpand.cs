using UnityEngine;

/// <summary>
/// Instantiate helpers for code that is not a MonoBehaviour (PrefabLoader) or wants one call shape.
/// </summary>
public static class UtilityExpand
{
    /// <summary> A copy of the prefab under parent (a RectTransform parent works too). </summary>
    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        return Object.Instantiate(prefab, parent);
    }

    /// <summary> A copy of the prefab at the scene root. </summary>
    public static GameObject Instantiate(GameObject prefab)
    {
        return Object.Instantiate(prefab);
    }
}
