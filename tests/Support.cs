// Shared set-up: every test starts from a clean engine, fresh stand-ins and the host's scene builders.
using System;
using System.IO;
using Facebook.Unity;
using Firebase.Messaging;
using SA.CrossPlatform.Advertisement;
using SA.CrossPlatform.Social;
using SocketIO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    static EngineTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "playerprefs-tests-" + Environment.ProcessId + ".json"));
    }

    protected EngineTest()
    {
        Engine.Reset();
        FB.Reset();
        OneSignal.Reset();
        FirebaseMessaging.Reset();
        UM_AdvertisementService.Reset();
        UM_SocialService.Reset();
        AdgydeManager.Reset();
        GameServer.Current = new GameServer();
        PlayerPrefs.DeleteAll();
        Gizmos.Spheres.Clear();
        MyAdManager.IsInit = false;
        Scenes.Choose(0);
        Scenes.Register();
    }

    /// <summary>Steps frames until the condition holds or the game time runs out; returns whether it held.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }
}
