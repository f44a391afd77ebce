/*
 * Feeds card text from an observable into a CardInfoView: SetRxClass stores the stream, Initialize
 * subscribes and sends each value to the view, and Dispose blanks the text before the base
 * cleanup.
 */
using System;
using UniRx;

public class CardInfoPresenter : PresenterBase
{
    private CardInfoView _cardInfoView;
    private IObservable<string> _cardTextObservable;

    /// <summary>
    /// リアクティブクラスの受け渡し。
    /// </summary>
    public void SetRxClass(IObservable<string> cardTextObservable)
    {
        // Must run before Initialize, which subscribes to this stream.
        _cardTextObservable = cardTextObservable;
    }

    public override void Initialize(ViewBase view)
    {
        _cardInfoView = view as CardInfoView;
        _disposables.Add(_cardTextObservable.Subscribe(
            x =>
                {
                    // A null value marks the info as invalid instead of showing text.
                    if(x != null)
                    {
                        _cardInfoView.SetCardInfoText(x);
                    }
                    else
                    {
                        _cardInfoView.InvalidCardInfoText();
                    }
                }));
    }

    public override void Dispose()
    {
        _cardInfoView.SetCardInfoText("");
        base.Dispose();
    }
}
