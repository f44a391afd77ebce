/*
 * Runs IEnumerator-based routines by hand, with one list per engine update phase. Begin registers
 * an enumerator under a phase. Each Update, FixedUpdate or LateUpdate call then calls MoveNext
 * once on every enumerator in that phase's list, and End drops any that report completion. Yielded
 * values are never interpreted, so every yield lasts exactly one call of its phase. The lists are
 * static and only created in Start, so Begin, End and IsRun need Start to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class Coroutine : SingletonMonobehaviour<Coroutine>
{
    public enum eCoroutineType
    {
        Update,         // Update時に更新
        Fixed,          // FixedUpdate時に更新
        Late,           // LateUpdate時に更新
        Max,
    };

    /// <summary>
    /// One list per eCoroutineType, indexed by the enum's int value; Max supplies the array length
    /// of 3.
    /// </summary>
    static List<IEnumerator>[] _coroutine;

    /// <summary>
	/// インスタンス生成
	/// </summary>
    void Start()
    {
        _coroutine = new List<IEnumerator>[(int)eCoroutineType.Max];

        for (int i = 0; i < _coroutine.Length; i++)
        {
            _coroutine[i] = new List<IEnumerator>();
        }
    }

    /// <summary>
    /// コルーチンの更新処理(Update)
    /// </summary>
    void Update()
    {
        // Returning early on an empty list also keeps the logging below from reading element 0 of
        // an empty list.
        if (_coroutine[(int)eCoroutineType.Update].Count == 0)
        {
            return;
        }

        Debug.Log(_coroutine[(int)eCoroutineType.Update][0].Current + "CCCCC");
        // foreachだとListの操作ができないためコピーして走査
        var coroutineCopy = new List<IEnumerator>(_coroutine[(int)eCoroutineType.Update]);

        Debug.Log(_coroutine[(int)eCoroutineType.Update][0].Current + "DDDDD");
        Debug.Log(coroutineCopy[0].Current + "EEEEE");

        // Stepping runs over a snapshot. A routine added by Begin during this pass first runs on
        // the next call, and one removed by End mid-pass is still stepped once from the snapshot.
        for (int i = 0; i < coroutineCopy.Count; i++)
        {
            Debug.Log("ZZZ" + i);
            // MoveNext returning false means the enumerator has run to its end, so it is removed
            // from the live list.
            if (!coroutineCopy[i].MoveNext())
            {
                Debug.Log("XXX");
                //今回のコルーチンは終了
                End(coroutineCopy[i], eCoroutineType.Update);
            }
        }
    }

    /// <summary>
    /// コルーチンの更新処理(LateUpdate)
    /// </summary>
    void LateUpdate()
    {
        // foreachだとListの操作ができないためコピーして走査
        var coroutineCopy = new List<IEnumerator>(_coroutine[(int)eCoroutineType.Late]);

        for (int i = 0; i < coroutineCopy.Count; i++)
        {
            if (!coroutineCopy[i].MoveNext())
            {
                //今回のコルーチンは終了
                End(coroutineCopy[i], eCoroutineType.Late);
            }
        }
    }

    /// <summary>
    /// コルーチンの更新処理(FixedUpdate)
    /// </summary>
    void FixedUpdate()
    {
        // foreachだとListの操作ができないためコピーして走査
        var coroutineCopy = new List<IEnumerator>(_coroutine[(int)eCoroutineType.Fixed]);

        for (int i = 0; i < coroutineCopy.Count; i++)
        {
            if (!coroutineCopy[i].MoveNext())
            {
                //今回のコルーチンは終了
                End(coroutineCopy[i], eCoroutineType.Fixed);
            }
        }
    }

    /// <summary>
    /// コルーチン開始
    /// </summary>
    /// <param name="coroutine">コルーチン</param>
    /// <param name="coroutine_type">タイプ</param>
    public static void Begin(IEnumerator coroutine, eCoroutineType coroutine_type = eCoroutineType.Update)
    {
        // Duplicates are allowed: adding the same enumerator twice steps it twice per call, and
        // End then removes only one copy.
        _coroutine[(int)coroutine_type].Add(coroutine);
    }

    /// <summary>
    /// コルーチン終了
    /// </summary>
    /// <param name="coroutine">コルーチン</param>
    public static void End( IEnumerator coroutine, eCoroutineType coroutine_type = eCoroutineType.Update)
    {
        // The phase must match the one given to Begin, otherwise nothing is removed. Removing an
        // absent enumerator does nothing.
        _coroutine[(int)coroutine_type].Remove(coroutine);
    }

    /// <summary>
    /// コルーチン処理実行中か
    /// </summary>
    /// <param name="coroutine">コルーチンワーク</param>
    public static bool IsRun( IEnumerator coroutine, eCoroutineType coroutine_type = eCoroutineType.Update)
    {
        return _coroutine[(int)coroutine_type].Contains(coroutine);
    }
}
