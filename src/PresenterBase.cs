using UniRx;
using UnityEngine;

/// <summary>
/// Base of the presenters a menu holds: MenuBase.Open hands each one its view (the entry of
/// _viewList at the same index), and MenuBase.Terminate disposes it. Subscriptions go into
/// _disposables; Dispose ends them but keeps the collection usable, so the menu can open again.
/// </summary>
public class PresenterBase : MonoBehaviour
{
    /// <summary>
    /// Subscriptions made in Initialize; ended by Dispose.
    /// </summary>
    protected CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// ビューとの紐づけ
    /// </summary>
    public virtual void Initialize(ViewBase view)
    {
    }

    /// <summary>
    /// 購読の解除
    /// </summary>
    public virtual void Dispose()
    {
        // Clear, not Dispose: a disposed collection would dispose every later Add at once, and
        // Initialize runs again on the next Open.
        _disposables.Clear();
    }
}
