/*
 * Base MonoBehaviour that, on Start, runs the initialization hook and then requests promotions for
 * promotionTag, with the loaded-promotions hook as callback.
 */
using UnityEngine;

namespace AlleTro
{
    public class CrossPromotionsViewController : MonoBehaviour
    {
        public string promotionTag;

        void Start()
        {
            NotifyInitialized();

            CrossPromotionsController.GetPromotions(promotionTag, NotifyLoadedPromotions);
        }

        protected virtual void NotifyLoadedPromotions(Promotions promotions)
        {            
        }

        protected virtual void NotifyInitialized()
        {            
        }
    }
}
