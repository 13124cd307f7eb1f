/*
 * Lists kinds of ad event, each tagged with a Description attribute that carries its Chinese
 * display label.
 */
using System.ComponentModel;

namespace GoogleAnalysis.Shared
{
    public enum AdsEnum
    {
        [Description("广告点击")]
        ClickLink,

        [Description("广告刷新")]
        ReFresh,

        [Description("插屏广告")]
        BannerAds,

        [Description("全屏广告")]
        InterstitialAd
    }
}
