using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of a prefab for reuse: the constructor makes count inactive copies under parent,
/// GetGameObject hands one out active (making a new copy when none is left), and ReturnGameObject
/// hides it and keeps it for the next request. T is the component handed out (RectTransform for the
/// help page icons).
/// </summary>
public class ObjectPool<T> where T : Component
{
    private GameObject _prefab;
    private Transform _parent;
    private Queue<T> _pool = new Queue<T>();

    public ObjectPool(GameObject prefab, int count, Transform parent)
    {
        _prefab = prefab;
        _parent = parent;

        for (int i = 0; i < count; i++)
        {
            T t = Create();
            t.gameObject.SetActive(false);
            _pool.Enqueue(t);
        }
    }

    /// <summary>
    /// 貸し出し(アクティブにして返す)
    /// </summary>
    public T GetGameObject()
    {
        T t = _pool.Count > 0 ? _pool.Dequeue() : Create();
        t.gameObject.SetActive(true);
        return t;
    }

    /// <summary>
    /// 返却(非アクティブにして保持する)
    /// </summary>
    public void ReturnGameObject(T t)
    {
        if (t == null) return;
        t.gameObject.SetActive(false);
        // A second return of the same object would hand it out twice later.
        if (_pool.Contains(t)) return;
        _pool.Enqueue(t);
    }

    private T Create()
    {
        GameObject obj = Object.Instantiate(_prefab, _parent);
        T t = obj.GetComponent<T>();
        if (t == null)
        {
            t = obj.AddComponent<T>();
        }
        return t;
    }
}
