// Stand-in for the Admob plug-in, an ad service: no ad network is reached; load requests are kept and the host delivers the answers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdmobAd {
    public enum BannerAdType {
        Banner,
        SmartBanner
    }

    public enum AdLayout {
        Top,
        Bottom
    }

    private static AdmobAd _instance;

    /// <summary>
    /// Each load request asked, as "Banner SmartBanner Bottom True" or "Interstitial True".
    /// </summary>
    public readonly List<string> Requests = new List<string>();

    public static AdmobAd Instance()
    {
        if (_instance == null) {
            _instance = new AdmobAd();
        }
        return _instance;
    }

    public void LoadBannerAd(BannerAdType adType, AdLayout layout, bool show)
    {
        Requests.Add("Banner " + adType + " " + layout + " " + show);
    }

    public void LoadInterstitialAd(bool show)
    {
        Requests.Add("Interstitial " + show);
    }
}

/// <summary>
/// The plug-in's answers, raised by the host through one call each.
/// </summary>
public static class AdmobAdAgent {
    public static event Action         OnReceiveAd;
    public static event Action<string> OnFailedToReceiveAd;
    public static event Action         OnPresentScreen;
    public static event Action         OnDismissScreen;
    public static event Action         OnLeaveApplication;
    public static event Action         OnReceiveAdInterstitial;
    public static event Action<string> OnFailedToReceiveAdInterstitial;
    public static event Action         OnPresentScreenInterstitial;
    public static event Action         OnDismissScreenInterstitial;
    public static event Action         OnLeaveApplicationInterstitial;
    public static event Action         OnAdShown;
    public static event Action         OnAdHidden;

    public static void ReceiveAd()
    {
        if (OnReceiveAd != null) OnReceiveAd();
    }

    public static void FailToReceiveAd(string error)
    {
        if (OnFailedToReceiveAd != null) OnFailedToReceiveAd(error);
    }

    public static void PresentScreen()
    {
        if (OnPresentScreen != null) OnPresentScreen();
    }

    public static void DismissScreen()
    {
        if (OnDismissScreen != null) OnDismissScreen();
    }

    public static void LeaveApplication()
    {
        if (OnLeaveApplication != null) OnLeaveApplication();
    }

    public static void ReceiveAdInterstitial()
    {
        if (OnReceiveAdInterstitial != null) OnReceiveAdInterstitial();
    }

    public static void FailToReceiveAdInterstitial(string error)
    {
        if (OnFailedToReceiveAdInterstitial != null) OnFailedToReceiveAdInterstitial(error);
    }

    public static void PresentScreenInterstitial()
    {
        if (OnPresentScreenInterstitial != null) OnPresentScreenInterstitial();
    }

    public static void DismissScreenInterstitial()
    {
        if (OnDismissScreenInterstitial != null) OnDismissScreenInterstitial();
    }

    public static void LeaveApplicationInterstitial()
    {
        if (OnLeaveApplicationInterstitial != null) OnLeaveApplicationInterstitial();
    }

    public static void AdShown()
    {
        if (OnAdShown != null) OnAdShown();
    }

    public static void AdHidden()
    {
        if (OnAdHidden != null) OnAdHidden();
    }


    /// <summary>
    /// The first call keeps go across scene loads and sets found; a later one destroys its go.
    /// </summary>
    public static void RetainGameObject(ref bool found, GameObject go)
    {
        if (found) {
            UnityEngine.Object.Destroy(go);
            return;
        }
        found = true;
        UnityEngine.Object.DontDestroyOnLoad(go);
    }
}
