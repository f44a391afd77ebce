using UnityEngine;

/// <summary>
/// RectTransformの拡張メソッド
/// </summary>
public static class RectTransformExtensions
{
    /// <summary>
    /// 位置を維持しながらピボットを変更する
    /// </summary>
    public static void SetPivotWithKeepingPosition(this RectTransform rectTransform, Vector2 targetPivot)
    {
        // Moving the pivot shifts the rect by its actual size times the pivot change. Width 200 going
        // from pivot 0 to 0.5 adds 100 to x. The actual size is used because sizeDelta differs from
        // it when the anchors do not coincide.
        var deltaPivot = targetPivot - rectTransform.pivot;
        rectTransform.pivot = targetPivot;

        // サイズ分ずらす
        var deltaPos = new Vector2(rectTransform.rect.width * deltaPivot.x, rectTransform.rect.height * deltaPivot.y);
        rectTransform.anchoredPosition += deltaPos;
    }

    /// <summary>
    /// 位置を維持しながらピボットを変更する
    /// </summary>
    public static void SetPivotWithKeepingPosition(this RectTransform rectTransform, float x, float y)
    {
        rectTransform.SetPivotWithKeepingPosition(new Vector2(x, y));
    }

    /// <summary>
    /// 位置を維持しながらアンカーを変更する
    /// </summary>
    public static void SetAnchorWithKeepingPosition(this RectTransform rectTransform, Vector2 targetAnchor)
    {
        SetAnchorWithKeepingPosition(rectTransform, targetAnchor, targetAnchor);
    }

    /// <summary>
    /// 位置を維持しながらアンカーを変更する
    /// </summary>
    public static void SetAnchorWithKeepingPosition(this RectTransform rectTransform, float x, float y)
    {
        rectTransform.SetAnchorWithKeepingPosition(new Vector2(x, y));
    }

    /// <summary>
    /// 位置を維持しながらアンカーを変更する
    /// </summary>
    public static void SetAnchorWithKeepingPosition(this RectTransform rectTransform, Vector2 targetMinAnchor, Vector2 targetMaxAnchor)
    {
        var parentTrans = rectTransform.parent as RectTransform;
        // With no RectTransform parent, the anchors are left unchanged.
        if (parentTrans == null)
        {
            Debug.LogError("Parent cannot find.");
            return;
        }

        var deltaMinAnchor = targetMinAnchor - rectTransform.anchorMin;
        var deltaMaxAnchor = targetMaxAnchor - rectTransform.anchorMax;

        rectTransform.anchorMin = targetMinAnchor;
        rectTransform.anchorMax = targetMaxAnchor;

        var deltaMinPosX = parentTrans.rect.width * deltaMinAnchor.x;
        var deltaMaxPosX = parentTrans.rect.width * deltaMaxAnchor.x;
        var deltaMinPosY = parentTrans.rect.height * deltaMinAnchor.y;
        var deltaMaxPosY = parentTrans.rect.height * deltaMaxAnchor.y;
        // sizeDelta is the size minus the anchor span. With a parent 1000 wide, moving anchorMin.x
        // from 0 to 0.2 narrows the span by 200, so sizeDelta.x gains 200 to keep the width.
        rectTransform.sizeDelta += new Vector2(deltaMinPosX - deltaMaxPosX, deltaMinPosY - deltaMaxPosY);

        var pivot = rectTransform.pivot;
        // anchoredPosition is measured from the pivot's point between the anchors, so it shifts by
        // the pivot-weighted anchor moves. In the example above with pivot.x 0.5, x drops by 100.
        rectTransform.anchoredPosition -= new Vector2(deltaMinPosX * (1 - pivot.x) + deltaMaxPosX * pivot.x, deltaMinPosY * (1 - pivot.y) + deltaMaxPosY * pivot.y);
    }

    /// <summary>
    /// 位置を維持しながらアンカーを変更する
    /// </summary>
    public static void SetAnchorWithKeepingPosition(this RectTransform rectTransform, float minX, float minY, float maxX, float maxY)
    {
        rectTransform.SetAnchorWithKeepingPosition(new Vector2(minX, minY), new Vector2(maxX, maxY));
    }
}
