/*
 * Wraps Ultimate Mobile's Unity Ads client behind a singleton that is created on first access and
 * survives scene loads. Init must run first: it creates the client that every load, show and hide
 * method dereferences, and it reads the persisted ad-removal flag. Load methods record their
 * success in flags. Show methods check the client's own readiness first, and a finished rewarded
 * ad is passed on through OnRewardAdFinish.
 */
using SA.CrossPlatform.App;
using SA.CrossPlatform.Advertisement;
using SA.Foundation.Events;
using SA.Foundation.Templates;
using System;
using UnityEngine;

public class MyAdManager : MonoBehaviour
{
    public static MyAdManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MyAdManager");
                instance = go.AddComponent<MyAdManager>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    /// <summary>
    /// Starts with an empty handler, so invoking it never fails when there are no subscribers.
    /// </summary>
    public event Action<UM_RewardedAdsResult> OnRewardAdFinish = (x) => { };
    public bool ISRewardAdLoaded;
    private static MyAdManager instance;
    public static int bannerid;
    public static bool IsInit;
    public bool IsBannerLoaded;

    public bool isBannerVisibal;

    public UM_iAdsClient m_adsClient;
    public static bool IsAdRemoved;

    void Start()
    {
    }

    /// <summary>
    /// IsInit becomes true only in the successful callback, so calling Init again before that
    /// callback runs fetches the client again. A stored IsAdRemove value of 1 marks ads as removed,
    /// and the value defaults to 0.
    /// </summary>
    public void Init()
    {
        if (!IsInit)
        {

            m_adsClient = UM_AdvertisementService.GetClient(UM_AdPlatform.Unity);

            if (!m_adsClient.IsInitialized)
            {
                m_adsClient.Initialize((obj) =>
                {
                    if (obj.IsSucceeded)
                    {
                        Debug.Log("add is instialized");

                        IsInit = true;
                    }
                    Debug.Log(obj.Error);
                });
            }

            if (PlayerPrefs.GetInt("IsAdRemove", 0) == 1)
            {
                IsAdRemoved = true;
                return;
            }
            IsAdRemoved = false;
        }

    }
    public void LoadBanner()
    {
        m_adsClient.Banner.Load((obj) => {
            if (obj.IsSucceeded)
            {
                IsBannerLoaded = true;
            }
            else
            {
                IsBannerLoaded = false;
            }

            Debug.Log("Banner Load" + obj.Error);
        });
    }

    /// <summary>
    /// Saves right away so the removal is kept even if the app closes before PlayerPrefs would
    /// otherwise be written.
    /// </summary>
    public void SetISAdRemoved()
    {
        PlayerPrefs.SetInt("IsAdRemove", 1);
        PlayerPrefs.Save();
        IsAdRemoved = true;
    }

    /// <summary>
    /// The reward event fires only on a Finished result, not on skip or failure. The loaded flag is
    /// cleared even when nothing was ready, so a new LoadRewarded is needed.
    /// </summary>
    public void ShowRewarded()
    {
        Debug.Log("Show Butten click");
        if (m_adsClient.RewardedAds.IsReady)
        {
            m_adsClient.RewardedAds.Show((rewardedResult) => {
                if (rewardedResult == UM_RewardedAdsResult.Finished)
                {
                    Debug.Log("RewardedAds Finsh");

                    OnRewardAdFinish(rewardedResult);

                }
            });
        }
        ISRewardAdLoaded = false;
    }

    public void LoadRewarded()
    {
        Debug.Log("Load Butten click");
        m_adsClient.RewardedAds.Load((obj) => {
            if (obj.IsSucceeded)
            {
                ISRewardAdLoaded = true;
            }
            else
            {
                ISRewardAdLoaded = false;
            }
        });
    }


    public void LoadInterstitial()
    {
        m_adsClient.NonRewardedAds.Load((obj) => {
            if (obj.IsSucceeded)
            {
                Debug.Log("Load Interstitial");
            }
        });
    }

    public void ShowInterstitial()
    {
        if (m_adsClient.NonRewardedAds.IsReady)
        {
            m_adsClient.NonRewardedAds.Show(() => {
                Debug.Log("ShowInterstitial");
            });
        }
    }

    void OnEnable()
    {

    }
    void OnDisable()
    {
    }

    /// <summary>
    /// isBannerVisibal records the wanted state even when the banner is not yet ready to show.
    /// </summary>
    public void ShowBanner()
    {
        if (!IsAdRemoved)
        {
            isBannerVisibal = true;
        }
        
        if (m_adsClient.Banner.IsReady && !IsAdRemoved)
        {
            m_adsClient.Banner.Show(() => {
                Debug.Log("Banner Show");
            });
        }
    }

    /// <summary>
    /// Clears the wanted state, but calls Hide on the client only when the banner is ready.
    /// </summary>
    public void HideBanner()
    {
        isBannerVisibal = false;
        if (m_adsClient.Banner.IsReady)
        {
            m_adsClient.Banner.Hide();
        }
    }
}
