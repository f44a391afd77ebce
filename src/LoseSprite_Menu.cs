/*
 * Holds seven image layers for the defeat screen, taken from the first seven children of this
 * object. Each layer has an Image and a CanvasGroup. A layer is shown by setting its sprite and
 * raising its alpha, and hidden by clearing both. Open moves every layer back to the centre, and
 * Terminate hides and empties them all.
 */
using UnityEngine.UI;
using UnityEngine;
#pragma warning disable 1998

/// <summary>
/// 敗北時の画像出力メニュー
/// </summary>
public class LoseSprite_Menu : MenuBase
{
    public RectTransform _moveImageTr;
    
    /// <summary>
    /// Array sizes fix the count at seven, so the object needs at least seven children, each with
    /// an Image and a CanvasGroup.
    /// </summary>
    private Image[] _images = new Image[7];
    private CanvasGroup[]  _imageCanvasGroups = new CanvasGroup[7];


    private const float _fade_time = 0.3f;

    public override void Initialize()
    {

        base.Initialize();

        for (int i = 0; i < _images.Length; i++)
        {
            Transform childTr = transform.GetChild(i);
            _images[i] = childTr.GetComponent<Image>();
            _imageCanvasGroups[i] = childTr.GetComponent<CanvasGroup>();
            _imageCanvasGroups[i].alpha = 0.0f;

            if(i==4)
            {
                // The fifth child is exposed as the movable image.
                _moveImageTr= childTr.GetComponent<RectTransform>();
            }
        }

    }
    

    public override async Cysharp.Threading.Tasks.UniTask Open(bool is_wait_open = true)
    {
        //位置をリセット
        for (int i = 0; i < _images.Length; i++)
        {
             // Positions are reset on every Open because layers may have been moved while the menu
             // was last shown.
             _images[i].rectTransform.localPosition = Vector3.zero;
        }

        await base.Open(is_wait_open);

    }




    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        //中身のリセット
        for (int i = 0; i < _images.Length; i++)
        {
            _imageCanvasGroups[i].alpha = 0.0f;
            _images[i].sprite = null;
        }


        await base.Terminate();
    }

    /// <summary>
    /// sprite_type_index must be 0 to 6. A null sprite clears and hides the layer. Otherwise the
    /// layer is shown and given the sprite.
    /// </summary>
    public void ChangeSprite(int sprite_type_index,Sprite sprite)
    {
        if(sprite== null)
        {
            _images[sprite_type_index].sprite = null;
            _imageCanvasGroups[sprite_type_index].alpha = 0.0f;
            return;
        }

        //初期が透明
        if(_imageCanvasGroups[sprite_type_index].alpha == 0.0f)
        {
            _imageCanvasGroups[sprite_type_index].alpha = 1.0f;
        }

        _images[sprite_type_index].sprite = sprite;

    }


}
