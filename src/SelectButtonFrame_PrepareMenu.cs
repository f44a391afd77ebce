/*
 * Lets the prepare-part cursor be moved under a given object or back under the buttons object.
 * Both calls do the same SetParent.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

/*
 * 準備パート用SelectButtonFrame
 */
public class SelectButtonFrame_PrepareMenu : SelectButtonFrame
{
    public void SetParentTr(GameObject parentObj)
    {
        transform.SetParent(parentObj.transform);
    }

    public void SetDefaultParent(GameObject buttonsObj)
    {
        transform.SetParent(buttonsObj.transform);
    }
}
