/*
 * Represents one clickable map region. It forwards button clicks to a registered callback, shows a
 * fort sprite for a level, and tints its territory image. Selection is a fixed colour offset on
 * top of the base colour, tweened in by SetSelect and applied directly by SetColor while selected.
 */
using DG.Tweening;
using Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Behaviours.Map
{
    [RequireComponent(typeof(ClickHelper), typeof(Image), typeof(Button))]    
    public class RegionInformer : MonoBehaviour
    {
        /// <summary>
        /// Alpha is 0, so adding or subtracting this offset shifts each RGB channel by about 20/255
        /// without touching transparency.
        /// </summary>
        private readonly Color _selectionFade = new Color(.07843138f, .07843138f, .07843138f, 0);

        private bool _isSelected;

        public int Id;
        public int[] Links;
        public Sprite[] FortSprites;
        public Image FortImage;
        public Image TerritoryImage;

        public void RegisterCallback(System.Action callback)
        {
            GetComponent<Button>().onClick.AddListener(callback.Invoke);
        }

        public void SetFortLevel(int level)
        {
            // A negative level hides the fort; a level past the last sprite keeps the image
            // visible with its previous sprite.
            FortImage.gameObject.SetActive(level >= 0);

            if (level < 0 || level >= FortSprites.Length)
            {
                return;
            }
            FortImage.sprite = FortSprites[level];
        }

        public void SetColor(Color newColor)
        {
            // While selected, the offset is added to the new colour so a recolour keeps the
            // highlight.
            TerritoryImage.color = _isSelected ? newColor + _selectionFade : newColor;
        }

        public void SetSelect(bool isSelected)
        {
            // Returning on an unchanged state stops the offset from being added or removed twice.
            if (_isSelected == isSelected)
            {
                return;
            }
            _isSelected = isSelected;
            // A running highlight tween ends first, so the offset applies to the true colour.
            TerritoryImage.DOKill(true);
            if (_isSelected)
            {
                TerritoryImage.DOColor(TerritoryImage.color + _selectionFade, .25f).SetEase(Ease.OutBack);
            }
            else
            {
                TerritoryImage.DOColor(TerritoryImage.color - _selectionFade, .25f).SetEase(Ease.InBack);
            }
        }
    }
}
