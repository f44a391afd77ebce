/*
 * Passes a string observable to each presenter whose exact runtime type is CardInfoPresenter;
 * subclasses fail the type equality and are skipped.
 */
using UnityEngine;

public class Sneaking_Menu : MenuBase
{
    public void SetRxClass(System.IObservable<string> cardObservable)
    {
        for (int i = 0; i < _presenterList.Count; i++)
        {
            System.Type type = _presenterList[i].GetType();

            if (typeof(CardInfoPresenter) == type)
            {
                (_presenterList[i] as CardInfoPresenter).SetRxClass(cardObservable);
            }
        }
    }
}
