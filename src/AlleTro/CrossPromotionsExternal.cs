/*
 * Forwards carousel actions to Bridge. Opening and closing are logged as analytics events. Opening
 * a promotion logs its title and order, shows the store view for its url, and calls onClosed when
 * that view is dismissed.
 */
using System;

namespace AlleTro
{
    public static class CrossPromotionsExternal
    {
        public static void OpenCarousel(bool showingOnStart)
        {
            Bridge.logEventGoogleAnalytics("CarouselPromotion", showingOnStart ? "ShowOnStart" : "Open", "_");
        }

        public static void CloseCarousel()
        {
            Bridge.logEventGoogleAnalytics("CarouselPromotion", "Close", "_");
        }

        public static void OpenCarouselPromotionGame(string title, int order, string url, Action onClosed)
        {
            // The delegate is declared first so it can unsubscribe itself; it removes itself on
            // the first dismissal, so each call runs onClosed once.
            Action dismissed = null;
            dismissed = delegate
            {
                Bridge.OnProductViewDismissed -= dismissed;
                onClosed();
            };
            Bridge.OnProductViewDismissed += dismissed;
            Bridge.logEventGoogleAnalytics("CarouselPromotion", title, order.ToString());
            Bridge.viewStoreProduct(url);
        }
    }
}
