// Stand-in for Ultimate Mobile's ads service (SA.CrossPlatform.Advertisement): one local client per platform
// that loads at once, records what it showed and answers with results tests can set; no ad network.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;

namespace SA.CrossPlatform.Advertisement
{
    public enum UM_AdPlatform { Unity }
    public enum UM_RewardedAdsResult { Finished, Skipped, Failed }

    public static class UM_AdvertisementService
    {
        static readonly Dictionary<UM_AdPlatform, UM_AdsClient> clients = new Dictionary<UM_AdPlatform, UM_AdsClient>();

        /// <summary>The same client for a platform until Reset.</summary>
        public static UM_iAdsClient GetClient(UM_AdPlatform platform)
        {
            if (!clients.ContainsKey(platform)) clients[platform] = new UM_AdsClient();
            return clients[platform];
        }

        /// <summary>Test entry: forget every client (GetClient then gives fresh ones).</summary>
        public static void Reset() { clients.Clear(); }
    }

    public interface UM_iAdsClient
    {
        bool IsInitialized { get; }
        void Initialize(Action<SA_Result> callback);
        UM_BannerAds Banner { get; }
        UM_RewardedAds RewardedAds { get; }
        UM_NonRewardedAds NonRewardedAds { get; }
    }

    public class UM_AdsClient : UM_iAdsClient
    {
        /// <summary>Setting: what Initialize answers (default success).</summary>
        public SA_Result InitializeResult = new SA_Result();
        public int InitializeCalls;

        public bool IsInitialized { get; private set; }
        public UM_BannerAds Banner { get; private set; }
        public UM_RewardedAds RewardedAds { get; private set; }
        public UM_NonRewardedAds NonRewardedAds { get; private set; }

        public UM_AdsClient()
        {
            Banner = new UM_BannerAds { client = this };
            RewardedAds = new UM_RewardedAds { client = this };
            NonRewardedAds = new UM_NonRewardedAds { client = this };
        }

        public void Initialize(Action<SA_Result> callback)
        {
            InitializeCalls++;
            if (InitializeResult.IsSucceeded) IsInitialized = true;
            if (callback != null) callback(InitializeResult);
        }
    }

    /// <summary>
    /// What the three ad kinds share: Load answers LoadResult at once (an error while the client is not
    /// initialized) and a success makes the ad ready.
    /// </summary>
    public abstract class UM_AdsUnit
    {
        internal UM_AdsClient client;
        /// <summary>Setting: what Load answers (default success).</summary>
        public SA_Result LoadResult = new SA_Result();
        public int LoadCalls, ShowCalls;

        public bool IsReady { get; protected set; }

        public void Load(Action<SA_Result> callback)
        {
            LoadCalls++;
            SA_Result result = client.IsInitialized ? LoadResult : new SA_Result(new SA_Error(1, "Ads client is not initialized"));
            if (result.IsSucceeded) IsReady = true;
            if (callback != null) callback(result);
        }
    }

    /// <summary>A banner stays loaded (IsReady) while shown and after Hide, so it can be shown again.</summary>
    public class UM_BannerAds : UM_AdsUnit
    {
        public bool IsShowing;
        public int HideCalls;

        public void Show(Action callback)
        {
            ShowCalls++;
            IsShowing = true;
            if (callback != null) callback();
        }

        public void Hide()
        {
            HideCalls++;
            IsShowing = false;
        }
    }

    public class UM_RewardedAds : UM_AdsUnit
    {
        /// <summary>Setting: how the player ends the ad (default Finished).</summary>
        public UM_RewardedAdsResult Result = UM_RewardedAdsResult.Finished;

        public void Show(Action<UM_RewardedAdsResult> callback)
        {
            ShowCalls++;
            IsReady = false;
            if (callback != null) callback(Result);
        }
    }

    public class UM_NonRewardedAds : UM_AdsUnit
    {
        public void Show(Action callback)
        {
            ShowCalls++;
            IsReady = false;
            if (callback != null) callback();
        }
    }
}
