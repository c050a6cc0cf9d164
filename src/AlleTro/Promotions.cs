/*
 * Holds loaded promotions as one mixed list of icon and carousel items plus string options. The
 * generic helpers filter that list by subtype, so IsValidPromotion<CarouselPromotion> is true only
 * when at least one carousel item was read. GetOptionsDictionary returns the options field itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlleTro
{
    public class Promotions
    {
        public List<PromotionItem> items = new List<PromotionItem>();
        public Dictionary<string, string> options = new Dictionary<string, string>();

        public bool IsValidPromotion<T>() where T : PromotionItem
        {
            return items.OfType<T>().Any();
        }

        public List<T> GetPromotionList<T>() where T : PromotionItem
        {
            return items.OfType<T>().ToList();
        }

        public Dictionary<string, string> GetOptionsDictionary()
        {
            return options;
        }
    }

    public class PromotionItem
    {
        public string bundleId;
        public int order;
        public string url;
        public string title;
    }

    public class IconPromotion : PromotionItem
    {
        public Texture2D icon;
    }

    public class CarouselPromotion : PromotionItem
    {
        public Texture2D icon;
        public Texture2D image;
    }
}
