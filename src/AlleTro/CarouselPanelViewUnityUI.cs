/*
 * Holds one carousel panel's data. A click asks the parent carousel controller to open this
 * promotion, unless that controller reports a drag in progress, so swipes are not taken as clicks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlleTro
{
    public class CarouselPanelViewUnityUI : MonoBehaviour
    {
        public RawImage icon;
        public RawImage image;
        public int order;
        public string url;
        public string title;

        public void OnClick()
        {
            CarouselPromotionsViewControllerUnityUI carousel = GetComponentInParent<CarouselPromotionsViewControllerUnityUI>();
            if (!carousel.isDragging)
            {
                carousel.ShowPromotionGame(title, order, url);
            }
        }
    }
}
