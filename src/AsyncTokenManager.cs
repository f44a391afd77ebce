/*
 * Keeps every CancellationTokenSource it issues in a list per token type, so async work can be
 * cancelled one type at a time or all at once. GetNewToken creates and registers a source. A
 * caller that finishes normally hands it back through RemoveToken, which drops and disposes it.
 * The cancel methods cancel, dispose and forget every source still registered.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// 非同期のキャンセル管理
/// </summary>
public class AsyncTokenManager : SingletonMonobehaviour<AsyncTokenManager>
{
    // トークンタイプ
    public enum eTokenType
    {
        OTHER ,             // その他
        MAX ,
    }

    // トークン用データ
    private Dictionary<eTokenType, List<CancellationTokenSource>> _tokenSources = new Dictionary<eTokenType, List<CancellationTokenSource>>();

    /// <summary>
    /// CancellationTokenSourceを新規に発行する
    /// </summary>
    /// <param name="tokenType">トークンタイプ</param>
    /// <returns>発行したトークンタイプ</returns>
    public CancellationTokenSource GetNewToken( eTokenType tokenType )
	{
        // The list for a type is created on first use, so a type that never issued a token has no
        // dictionary entry.
        if (!_tokenSources.ContainsKey(tokenType))
        {
            _tokenSources.Add(tokenType, new List<CancellationTokenSource>());
        }

        var cts = new CancellationTokenSource();
        _tokenSources[tokenType].Add(cts);

        return cts;
    }

    /// <summary>
    /// タイプ単位でのトークンキャンセル
    /// </summary>
    /// <param name="tokenType">トークンタイプ</param>
    public void CancelEachTokens(eTokenType tokenType)
    {
        // A type with no entry is ignored. The entry itself stays after Clear, so the type keeps
        // an empty list.
        if (_tokenSources.TryGetValue(tokenType, out var tokens))
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i] != null)
                {
                    tokens[i].Cancel();
                    tokens[i].Dispose(); // メモリリーク防止のためにDispose
                }
            }
            tokens.Clear();
        }
    }

    /// <summary>
    /// すべてのトークンキャンセル
    /// </summary>
    public void CancelAllTokens()
    {
        // Loops over every enum value except MAX, then clears the whole dictionary, so afterwards
        // no type has a list.
        foreach (eTokenType tokenType in Enum.GetValues(typeof(eTokenType)))
        {
            if ( tokenType == eTokenType.MAX )
			{
                continue;
			}

            CancelEachTokens(tokenType);
        }

        _tokenSources.Clear();
    }

    /// <summary>
    /// トークンの削除（終了した非同期を削除する用）
    /// </summary>
    /// <param name="tokenType">削除したいトークンタイプ</param>
    /// <param name="cts">削除したいトークン</param>
    public void RemoveToken(eTokenType tokenType, CancellationTokenSource cts)
    {
        if (_tokenSources.TryGetValue(tokenType, out var tokens))
        {
            // Dispose runs only when the source was found in that type's list; an unknown source
            // or a wrong type leaves it untouched.
            if (tokens.Remove(cts))
            {
                cts.Dispose(); // メモリリーク防止
            }
        }
    }
}
