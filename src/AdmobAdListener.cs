/*
 * Logs each ad event raised by the static AdmobAdAgent events and requests a new ad after some of
 * them. Awake hands this component's game object to AdmobAdAgent together with a static flag
 * shared by all instances, then calls AdmobAd.Instance(). OnEnable subscribes twelve handlers and
 * OnDisable removes the same twelve, so the handlers run only while the component is enabled. A
 * failed banner request, a failed interstitial request and a dismissed interstitial each start a
 * fresh load.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdmobAdListener : MonoBehaviour
{

    /// <summary>
    /// When false, the handlers write nothing to the log but still perform their reloads, because
    /// the reload calls sit outside the debug checks.
    /// </summary>
    public bool debug = true;

    /// <summary>
    /// Static, so one flag is shared by every AdmobAdListener and keeps its value across scene
    /// loads; it is passed by reference, so AdmobAdAgent can change it.
    /// </summary>
    private static bool _instanceFound = false;

    // Use this for initialization
    void Awake()
    {
        AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);
        // The returned instance is discarded; only the call itself matters here.
        AdmobAd.Instance();
    }

    // Register AdmobAdAgent delegates
    void OnEnable()
    {
        // These events are static, so without the matching removals in OnDisable they would keep a
        // reference to this component and still call it after it is disabled or destroyed.
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen += OnPresentScreen;
        AdmobAdAgent.OnDismissScreen += OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;
    }

    // Unregister AdmobAdAgent delegates
    void OnDisable()
    {
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen -= OnPresentScreen;
        AdmobAdAgent.OnDismissScreen -= OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;
    }

    void OnReceiveAd()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnReceiveAd() Fired.");
        }
    }

    void OnFailedToReceiveAd(string err)
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnFailedToReceiveAd() Fired. Error: " + err);
        }

        // Requests another bottom smart banner at once, with no delay or retry count, so each
        // failure leads straight to a new request.
        AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom, true);
    }

    void OnPresentScreen()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnPresentScreen() Fired.");
        }
    }

    void OnDismissScreen()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnDismissScreen() Fired.");
        }
    }

    void OnLeaveApplication()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnLeaveApplication() Fired.");
        }
    }

    void OnReceiveAdInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnReceiveAdInterstitial() Fired.");
        }
    }

    void OnFailedToReceiveAdInterstitial(string err)
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
        }

        // Interstitials are reloaded in the same way, at once and with no delay or count.
        AdmobAd.Instance().LoadInterstitialAd(true);
    }

    void OnPresentScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnPresentScreenInterstitial() Fired.");
        }
    }

    void OnDismissScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnDismissScreenInterstitial() Fired.");
        }
        // A new interstitial is requested each time the previous one closes.
        AdmobAd.Instance().LoadInterstitialAd(true);
    }

    void OnLeaveApplicationInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnLeaveApplicationInterstitial() Fired.");
        }
    }

    void OnAdShown()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnAdShown() Fired.");
        }
    }

    void OnAdHidden()
    {
        if (debug)
        {
            Debug.Log(GetType() + " - OnAdHidden() Fired.");
        }
    }
}
