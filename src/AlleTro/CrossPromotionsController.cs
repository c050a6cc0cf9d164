/*
 * Loads the promotions for a tag through Parse. It reads every Promotion row for the tag into icon
 * or carousel items, then every PromotionOption row into key/value options. Any exception clears
 * the items, and the callback gets null whenever no item was read, so callers take null to mean no
 * promotions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

namespace AlleTro
{
    public class CrossPromotionsController
    {
        /// <summary>
        /// Because the method is async void, the callback may run after GetPromotions has returned,
        /// and exceptions from the queries are handled only by the catch below.
        /// </summary>
        public static async void GetPromotions(string tag, Action<Promotions> callback)
        {
            Promotions promotions = new Promotions();
            try
            {
                foreach (ParseObject item in await ParseObject.GetQuery("Promotion").WhereEqualTo("tag", tag).FindAsync())
                {
                    promotions.items.Add(ReadPromotion(item));
                }
                foreach (ParseObject option in await ParseObject.GetQuery("PromotionOption").WhereEqualTo("tag", tag).FindAsync())
                {
                    // For duplicate keys the later row overwrites the earlier value.
                    promotions.options[option.Get<string>("key")] = option.Get<string>("value");
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Cross promotions not loaded: " + e.Message);
                // Options read before the failure stay in place, but with no items the callback
                // still receives null.
                promotions.items.Clear();
            }
            callback(promotions.items.Count > 0 ? promotions : null);
        }

        static PromotionItem ReadPromotion(ParseObject data)
        {
            PromotionItem item;
            // Any type value other than "carousel" produces an icon promotion.
            if (data.Get<string>("type") == "carousel")
            {
                item = new CarouselPromotion { icon = LoadTexture(data.Get<ParseFile>("icon")), image = LoadTexture(data.Get<ParseFile>("image")) };
            }
            else
            {
                item = new IconPromotion { icon = LoadTexture(data.Get<ParseFile>("icon")) };
            }
            item.bundleId = data.Get<string>("bundleId");
            item.order = data.Get<int>("order");
            item.url = data.Get<string>("url");
            item.title = data.Get<string>("title");
            return item;
        }

        static Texture2D LoadTexture(ParseFile file)
        {
            // Builds a 2x2 texture that carries only the file's name; LookCarousel prints this
            // name as the panel's image.
            Texture2D texture = new Texture2D(2, 2);
            texture.name = file.Name;
            return texture;
        }
    }
}
