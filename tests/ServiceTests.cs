// Sign-in, ads, sharing, push, analytics and payment, run through their stand-ins as the scenes start them.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Firebase.Messaging;
using SA.CrossPlatform.Advertisement;
using SA.CrossPlatform.Social;
using SA.Foundation.Templates;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : EngineTest, System.IDisposable
{
    /// <summary>
    /// Collects every Debug log line of one test. The constructor subscribes and Dispose
    /// unsubscribes, so a later test's lines never land in this list.
    /// </summary>
    readonly List<string> log = new List<string>();

    public ServiceTests() { Debug.Logged += log.Add; }

    public void Dispose() { Debug.Logged -= log.Add; }

    /// <summary>
    /// Loads build index 1 and steps once, so the scene's objects have started before the FBTest
    /// panel is looked up.
    /// </summary>
    static FBTest Lobby()
    {
        SceneManager.LoadScene(1);
        Engine.Step();
        return Object.FindObjectOfType<FBTest>();
    }

    /// <summary>
    /// Loads build index 0 and steps twice, so the boot scene's start-up, including push and
    /// analytics set-up, has run before the test reads its results.
    /// </summary>
    static void Boot()
    {
        SceneManager.LoadScene(0);
        Engine.Step();
        Engine.Step();
        // Splash turns the log off, as in a release build; the tests read it.
        Debug.unityLogger.logEnabled = true;
    }

    /// <summary>
    /// Finds the child by its slash path under root and fires the Button's click handlers directly,
    /// without any input events.
    /// </summary>
    static void Tap(Component root, string path) => root.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Counts the "wallet" requests the server has received. Tests compare the count before and
    /// after an action to prove exactly one refresh.
    /// </summary>
    static int WalletAsks() => GameServer.Current.Received.Count(e => e.name == "wallet");

    [Fact]
    public void FacebookLoginFillsTheProfileAndMenuThenSharesRanksScoresAndLogsOut()
    {
        FBTest panel = Lobby();
        FaceBookManager fb = FaceBookManager.Instance;
        Tap(panel, "LoggedOut/Login");
        // After a successful login the manager's id, access token and granted permissions all come
        // from the FB state.
        Assert.Equal(FB.UserId, fb.MyId);
        Assert.Equal("stand-in-token-" + FB.UserId, fb.FBLOG.access_token);
        Assert.Equal(new[] { "public_profile" }, fb.FBLOG.granted_permissions);
        Assert.Equal(("Test User", "Test", "User"), (fb.UserName, fb.FirstName, fb.LastName));
        // The profile picture is a 128-wide texture, and the title screen shows that same texture
        // object.
        Assert.Equal(128, fb.UserPic.texture.width);
        Assert.Same(fb.UserPic.texture, TitleScreen.Instance.FBPic.texture);
        Assert.True(panel.LoggedInObject.activeSelf);
        Assert.False(panel.LoggedOutObject.activeSelf);
        // Hiding Unity for a dialog pauses the game by setting the time scale to 0, and showing it
        // again resumes at 1.
        FB.DeliverHideUnity(false);
        Assert.Equal(0, Time.timeScale);
        FB.DeliverHideUnity(true);
        Assert.Equal(1, Time.timeScale);

        Tap(panel, "Share");
        Assert.Contains("FeedShare https://example.com/app Crazy Colors", FB.Calls);
        Assert.Contains("Share Success", log);
        panel.LbButton.onClick.Invoke();
        // The leaderboard fills ScoreList with friend dictionaries in the order the API returned
        // them; only their first_name values are compared.
        Assert.Equal(new object[] { "Ann", "Ravi" }, fb.ScoreList.Select(f => ((Dictionary<string, object>)f)["first_name"]));
        panel.SetScore();
        // The submitted score is random. The regex takes it out of the last recorded API call, and
        // only its range of 10 to 199 is checked.
        Match score = Regex.Match(FB.Calls.Last(), @"^API POST me/scores score=(\d+)$");
        Assert.InRange(int.Parse(score.Groups[1].Value), 10, 199);
        Assert.Contains("Score Submit", log);
        fb.GetEmail();
        Assert.Contains(log, l => l.StartsWith("Login EMail:-") && l.Contains(FB.UserId));
        fb.LogOut();
        Assert.False(FB.IsLoggedIn);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACancelledOrFailedLoginHidesTheHudAndTellsNoSubscriber()
    {
        FBTest panel = Lobby();
        foreach (FBOutcome outcome in new[] { FBOutcome.Cancelled, FBOutcome.Error })
        {
            // The HUD is shown before each failing login, so finding it hidden afterwards proves
            // the cancel and error paths both close it.
            FB.LoginOutcome = outcome;
            OBTATIAHud.Instance.ShowHud("Login", false);
            Tap(panel, "LoggedOut/Login");
            Assert.False(OBTATIAHud.Instance.Hud.activeSelf);
            Assert.Null(FaceBookManager.Instance.MyId);
            Assert.True(panel.LoggedOutObject.activeSelf);
            Assert.False(panel.LoggedInObject.activeSelf);
        }
        // No "FaceBook Is" line means no listener was told about a login state for either failure.
        Assert.DoesNotContain(log, l => l.StartsWith("FaceBook Is"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheLeaderboardWhileLoggedOutStartsALoginInstead()
    {
        FBTest panel = Lobby();
        // While logged out, the leaderboard button starts a read-permission login instead of the
        // friends request and leaves ScoreList null. That login succeeds, so the panel still
        // switches to its logged-in view.
        panel.LbButton.onClick.Invoke();
        Assert.Contains("LogInWithReadPermissions public_profile", FB.Calls);
        Assert.DoesNotContain(FB.Calls, c => c.Contains("me/friends"));
        Assert.Null(FaceBookManager.Instance.ScoreList);
        Assert.True(panel.LoggedInObject.activeSelf);
    }

    [Fact]
    public void ARestoredSessionShowsThePictureOnTheLobbyAndRefreshShowsTheWallet()
    {
        // Marking the session as logged in before the lobby loads makes the lobby fetch the
        // profile and picture with no login tap.
        FB.IsLoggedIn = true;
        Lobby();
        Assert.Equal("Test User", FaceBookManager.Instance.UserName);
        Texture2D pic = (Texture2D)TitleScreen.Instance.FBPic.texture;
        Assert.Same(FaceBookManager.Instance.UserPic.texture, pic);
        Assert.Equal(128, pic.width);

        // The user is stored under AUTH_KEY, so the wallet answer carries 250. RefreshData sends
        // that key as "token", and the reply arrives over later frames, so the text is polled for
        // up to one second.
        GameServer.Current.Users[GameDefaults.AUTH_KEY] = new GameServer.User { id = "7", name = "Pat", wallet = 250 };
        TitleScreen.Instance.RefreshData();
        Assert.True(RunUntil(() => TitleScreen.Instance.txtWallet.text == "250", 1f));
        Assert.Equal(GameDefaults.AUTH_KEY, GameServer.Current.Received.Last(e => e.name == "wallet").data.GetField("token").ToString().Trim('"'));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FirstLoadStartsTheAdsAndOpensTheLobbyAndTheAdsLoadAndShow()
    {
        // The client is fetched before the scene starts, so the initialise and show counters it
        // keeps can be read afterwards.
        UM_AdsClient client = (UM_AdsClient)UM_AdvertisementService.GetClient(UM_AdPlatform.Unity);
        Scenes.Choose(0, "firstload");
        SceneManager.LoadScene(0);
        Engine.Step();
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<Splash>());
        Assert.True(MyAdManager.IsInit);
        Assert.True(client.NonRewardedAds.IsReady);
        // The lobby opens about one second after the first load: it is not active at 0.9 s but is
        // active by 1.1 s.
        Engine.Run(0.9f);
        Assert.NotEqual(1, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        MyAdManager ads = MyAdManager.Instance;
        // A second Init after the scene has already initialised does not initialise the client
        // again, so InitializeCalls stays at 1.
        ads.Init();
        Assert.Equal(1, client.InitializeCalls);
        ads.ShowInterstitial();
        Assert.Equal(1, client.NonRewardedAds.ShowCalls);
        ads.LoadBanner();
        ads.ShowBanner();
        Assert.True(ads.IsBannerLoaded && ads.isBannerVisibal && client.Banner.IsShowing);
        ads.HideBanner();
        Assert.False(ads.isBannerVisibal || client.Banner.IsShowing);

        int rewards = 0;
        // Every finished rewarded ad raises OnRewardAdFinish once. The counter proves a single
        // reward for a single completed show.
        ads.OnRewardAdFinish += r => rewards++;
        ads.LoadRewarded();
        Assert.True(ads.ISRewardAdLoaded);
        ads.ShowRewarded();
        Assert.Equal(1, rewards);
        // Showing uses up the loaded rewarded ad, so its flag clears until LoadRewarded is called
        // again.
        Assert.False(ads.ISRewardAdLoaded);

        // Ads removed: kept in the prefs, read by the next start's Init, and the banner stays hidden.
        ads.SetISAdRemoved();
        // Both static flags are cleared to act like a fresh start. The Init that follows must read
        // the removed-ads choice back from PlayerPrefs.
        MyAdManager.IsInit = MyAdManager.IsAdRemoved = false;
        ads.Init();
        Assert.True(MyAdManager.IsAdRemoved);
        ads.ShowBanner();
        Assert.False(ads.isBannerVisibal);
        // ShowCalls stays at the 1 from the earlier show, so the banner request after removal
        // never reached the client.
        Assert.Equal(1, client.Banner.ShowCalls);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARewardedAdNotFinishedGivesNoReward()
    {
        MyAdManager ads = MyAdManager.Instance;
        ads.Init();
        UM_AdsClient client = (UM_AdsClient)ads.m_adsClient;
        int rewards = 0;
        ads.OnRewardAdFinish += r => rewards++;
        // A skipped result still counts as a show, but it must not raise OnRewardAdFinish.
        client.RewardedAds.Result = UM_RewardedAdsResult.Skipped;
        ads.LoadRewarded();
        ads.ShowRewarded();
        Assert.Equal(1, client.RewardedAds.ShowCalls);
        // Nothing loaded now: nothing is shown, and the flag stays clear.
        ads.ShowRewarded();
        Assert.Equal(1, client.RewardedAds.ShowCalls);
        Assert.Equal(0, rewards);
        Assert.False(ads.ISRewardAdLoaded);
    }

    [Fact]
    public void ShareBuildsTheMailDialogAndTheShareSheet()
    {
        // Dialogs records every built dialog in order: index 0 is the mail, 1 the share without an
        // image, and 2 the share with the image.
        UM_NativeSharingClient client = (UM_NativeSharingClient)UM_SocialService.SharingClient;
        MyShare.Instance.ShareToEmail("Join me", "Play now", "https://example.com/app", "friend@example.com");
        UM_EmailDialogBuilder mail = Assert.IsType<UM_EmailDialogBuilder>(client.Dialogs[0]);
        Assert.Equal(("Join me", "Play now", "https://example.com/app"), (mail.Subject, mail.Text, mail.Url));
        Assert.Equal(new[] { "friend@example.com" }, mail.Recipients);

        Texture2D image = new Texture2D(4, 4);
        MyShare.Instance.ShareData("Title", "https://example.com/app");
        MyShare.Instance.ShareData("Title", "https://example.com/app", image);
        Assert.Equal(("Title", "https://example.com/app"), (client.Dialogs[1].Text, client.Dialogs[1].Url));
        Assert.Empty(client.Dialogs[1].Images);
        Assert.Same(image, Assert.Single(client.Dialogs[2].Images));
        // Each of the three shares logs its completion line once.
        Assert.Equal(3, log.Count(l => l == "Sharing Completed."));
    }

    [Fact]
    public void AFailedShareIsLoggedAsAFailure()
    {
        UM_NativeSharingClient client = (UM_NativeSharingClient)UM_SocialService.SharingClient;
        // A failed result is logged as the error's code and message joined by "::", here code 2.
        client.Result = new SA_Result(new SA_Error(2, "no app"));
        MyShare.Instance.ShareData("Title", "https://example.com/app");
        Assert.Contains("Failed to share: 2::no app", log);

        FBTest panel = Lobby();
        // The Facebook share is set to fail, so the panel logs the error text and neither success
        // line appears.
        FB.ShareOutcome = FBOutcome.Error;
        Tap(panel, "Share");
        Assert.Contains("Share Error.......Share failed", log);
        Assert.DoesNotContain("Share Success", log);
        Assert.DoesNotContain("Sharing Completed.", log);
    }

    [Fact]
    public void PushStartsAtBootAndAnOpenedJoinShowsTheRoom()
    {
        // PUSHID is emptied first, so the equality below proves that boot wrote the subscription
        // id into it.
        GameDefaults.PUSHID = "";
        Boot();
        Assert.Equal(OneSignal.SubscriptionId, GameDefaults.PUSHID);
        Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
        // Clearing the shown notifications is the last push call made during boot.
        Assert.Equal("ClearOneSignalNotifications", OneSignal.Calls.Last());

        var data = new Dictionary<string, object> { { "method", "join" }, { "room", "4321" } };
        // On receipt the handler only logs the message and its data; the room is opened only from
        // the opened notification below.
        Assert.True(OneSignal.DeliverNotificationReceived("Come and play", data));
        Assert.Contains(log, l => l.Contains("message Come and play") && l.Contains("\"room\":\"4321\""));
        // LastMessage is reset before each button, so each check proves a fresh toast. Both
        // "allow" and "deny" open room 4321.
        foreach (string button in new[] { "allow", "deny" })
        {
            ToastMessage.Instance.LastMessage = null;
            Assert.True(OneSignal.DeliverNotificationOpened("Come and play", data, button));
            Assert.Equal("4321", ToastMessage.Instance.LastMessage);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANotificationWithoutDataIsOnlyLogged()
    {
        Boot();
        // Neither handler goes further than its log line when the notification has no additional
        // data, so no toast appears.
        OneSignal.DeliverNotificationReceived("Hello");
        OneSignal.DeliverNotificationOpened("Hello", null, "allow");
        Assert.Contains("[HandleNotificationReceived] Additional Data == null", log);
        Assert.Contains("[HandleNotificationOpened] Additional Data == null", log);
        Assert.Null(ToastMessage.Instance.LastMessage);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnalyticsStartsAtBootForwardsTheTokenAfterTwentySecondsAndSendsEvents()
    {
        Boot();
        // The boot scene loaded again brings its manager once more.
        Object.Instantiate(AdgydeEventManager.instance.gameObject);
        Engine.Step();
        AdgydeManager sdk = AdgydeManager.SharedInstance;
        Assert.Equal(new[] { "Adgyde_Init host-app-key Organic", "setCurrentScreen Lobby_Screen", "OnImeiPermission True", "CallOnStart", "InitialiseFirebase" }, sdk.Calls);
        // A token delivered before 20 s have passed is not forwarded, so Token stays null.
        FirebaseMessaging.DeliverToken("early");
        Assert.Null(sdk.Token);
        Engine.Run(20.5f, 0.1f);
        FirebaseMessaging.DeliverToken("fcm-1");
        Assert.Equal("fcm-1", sdk.Token);
        Assert.Equal("onFcmTokenRecieved fcm-1", sdk.Calls.Last());
        // The user id is asked for once, between 65 s (20.5 + 44.5) and 66 s after boot, and not
        // before.
        Engine.Run(44.5f, 0.1f);
        Assert.DoesNotContain("getUserID", sdk.Calls);
        Engine.Run(1f, 0.1f);
        Assert.Single(sdk.Calls, "getUserID");
        FirebaseMessaging.DeliverMessage("sender-42");
        Assert.Contains("Recieved a new message from : sender-42", log);

        AdgydeEventManager events = AdgydeEventManager.instance;
        events.RegisterationEvent(true);
        events.RegisterationEvent(false);
        events.LoginEvent(LoginType.Facebook);
        events.DepositEvent(DepositType.UPI, "100");
        // Each event method records one event, in call order, with its parameters.
        Assert.Equal(new[] { "registration", "registration", "login", "deposit" }, sdk.Events.Select(e => e.Name));
        Assert.Equal("success", sdk.Events[0].Parameters["registration_status"]);
        Assert.Equal("failed", sdk.Events[1].Parameters["registration_status"]);
        Assert.Equal("Facebook", sdk.Events[2].Parameters["login_type"]);
        // A deposit carries its type and also the amount keyed by the type's name, here "UPI" =
        // "100". It is recorded as a computing event.
        Assert.Equal(new Dictionary<string, string> { { "deposit_type", "UPI" }, { "UPI", "100" } }, sdk.Events[3].Parameters);
        Assert.Equal("ComputingEvent", sdk.Events[3].Kind);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AddCashOpensThePageAndItsUnpaidAnswerHidesItAndRefreshesTheWallet()
    {
        // A user with wallet 40 is stored under the token that the scene choice passes in.
        GameServer.Current.Users["asha"] = new GameServer.User { id = "77", name = "Asha", wallet = 40 };
        Scenes.StartScene(1, "token=asha");
        Tap(Object.FindObjectOfType<PaytmController>(), "AddCash");
        UniWebView view = Object.FindObjectOfType<UniWebView>();
        // The payment page address ends with the user id 77 from the server record, not with the
        // token.
        Assert.Equal("https://newapi.payments.example/testtxn/77", view.Url);
        Assert.True(view.Shown);
        // The page answers "failed" by itself. That answer hides the page and triggers one wallet
        // request, and its reply sets the lobby's wallet text to 40.
        Assert.True(RunUntil(() => TitleScreen.Instance.txtWallet.text == "40", 1f));
        Assert.Equal(new[] { "failed" }, view.MessagesSent);
        Assert.False(view.Shown);
        Assert.Equal(1, WalletAsks());
        Assert.Equal("asha", GameServer.Current.Received.Last(e => e.name == "wallet").data.GetField("token").ToString().Trim('"'));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APaymentCancelledOrPaidAlsoHidesThePageAndRefreshes()
    {
        Lobby();
        PaytmController paytm = Object.FindObjectOfType<PaytmController>();
        // Each answer string is delivered exactly as given. Every one of them hides the page and
        // adds exactly one wallet request.
        foreach (string answer in new[] { "cancel", "sucess" })
        {
            int asked = WalletAsks();
            Tap(paytm, "AddCash");
            UniWebView view = Object.FindObjectOfType<UniWebView>();
            view.DeliverMessage(answer);
            Assert.False(view.Shown);
            Assert.True(RunUntil(() => WalletAsks() == asked + 1, 1f));
            Assert.Equal(new[] { answer }, view.MessagesSent);
            // The used page is destroyed and a frame stepped, so the next tap's FindObjectOfType
            // finds the new page and not the old one.
            Object.Destroy(view.gameObject);
            Engine.Step();
        }
        Assert.Empty(Engine.Exceptions);
    }
}
