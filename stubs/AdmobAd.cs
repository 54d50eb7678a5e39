// Stand-in for the AdMob ad plugin: an ad service is not rebuilt here. It prints that an
// interstitial was loaded or shown, and nothing more.
using System;

public class AdmobAd
{
    static AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance() { return instance; }

    public void LoadInterstitialAd(bool show) { Console.WriteLine("ad: interstitial loaded"); }

    public void ShowInterstitialAd() { Console.WriteLine("ad: interstitial shown"); }
}
