/*
 * Shows one card's details (art, frame, skill type, cost and name sprites plus effect text), or
 * hides the whole display when given no card. SetCardData refills every part from the sprite,
 * language and player-data singletons on each call. ClearCardData hides the display the same way a
 * null card does. When the player's possession count at the card's sprite id is zero, the art and
 * frame are tinted with the configured color.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;

public class CardText_Menu : MenuBase
{
    [SerializeField] private Image _cardImage;
    [SerializeField] private Image _cardFrameImage;

    [SerializeField] private Image _skillTypeImage;
    [SerializeField] private Image _cardCostImage;
    [SerializeField] private TextMeshProUGUI _cardText;
    [SerializeField] private Image _cardNameImage;

    /// <summary>
    /// Tint for the art and frame of a card whose possession count is zero.
    /// </summary>
    [SerializeField] private Color _noPossessionColor;

    public void SetCardData(Card card)
    {
        if (card == null)
        {
            // Deactivating the card image's parent hides it along with everything under that
            // parent; the text is cleared separately because it is not hidden by this.
            _cardImage.gameObject.transform.parent.gameObject.SetActive(false);
            _cardText.text = "";
        }
        else
        {
            if (!_cardImage.gameObject.transform.parent.gameObject.activeSelf && card != null)
                _cardImage.gameObject.transform.parent.gameObject.SetActive(true);

            // Art and name sprites are both keyed by the card's sprite id, the frame by job type,
            // the icon by skill type and the cost image by the cost value.
            Sprite card_image_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD);
            Sprite cardjob_image_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._cardJobType, PrefabLoader.eSpriteAssetType.CARD_FRAME);
            Sprite skilltype_image_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)card._skillIconType, PrefabLoader.eSpriteAssetType.CARD_SKILL_TYPE);
            Sprite cardcost_image_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_cost, PrefabLoader.eSpriteAssetType.CARD_COST);
            Sprite card_name_image_sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(card._card_sprite_id, PrefabLoader.eSpriteAssetType.CARD_NAME);

            _cardImage.sprite = card_image_sprite;
            _cardFrameImage.sprite = cardjob_image_sprite;
            _skillTypeImage.sprite = skilltype_image_sprite;
            _cardCostImage.sprite = cardcost_image_sprite;
            _cardNameImage.sprite = card_name_image_sprite;

            //テキストを表示
            string text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.CARD_EFFECT_TEXT, card._card_sprite_id);
            text = TextChanger.ChangeTag(text);
            _cardText.text = text;

            //所持数0であればグレーアウト
            if(SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData._possession_cards[card._card_sprite_id] == 0)
            {
                _cardImage.color = _noPossessionColor;
                _cardFrameImage.color = _noPossessionColor;
            }
            else
            {
                // The Image components are reused for every card shown, so owned cards reset to
                // white or an earlier tint would carry over. Only the art and frame change color;
                // the skill, cost and name images are left as they are.
                _cardImage.color = Color.white;
                _cardFrameImage.color = Color.white;
            }
        }
    }

    public void ClearCardData()
    {
        _cardImage.gameObject.transform.parent.gameObject.SetActive(false);
        _cardText.text = "";
    }
}
