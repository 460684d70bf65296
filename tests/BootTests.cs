/*
 * Boots the game from scene build index 0 and checks the hand-off to the lobby at index 1. The
 * splash's loader image must fill before the lobby appears, and afterwards the splash is gone
 * while the title screen, the sound, HUD and push singletons, the event manager and the socket
 * component are all present. A LoadNewLevel component must reach the lobby within two frames.
 * CallBackDelay's LateCall must fire only once its delay has passed, and must still work after a
 * scene load.
 */
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : EngineTest
{
    [Fact]
    public void BootFillsTheLoaderThenOpensTheLobbyKeepingTheManagers()
    {
        SceneManager.LoadScene(0);
        Engine.Step();
        Image loader = Object.FindObjectOfType<Splash>().Loader;
        float fill = 0;
        Assert.True(RunUntil(() =>
        {
            // Read even once destroyed: the last frame of boot fills the loader, then the lobby replaces it.
            fill = loader.fillAmount;
            return SceneManager.GetActiveScene().buildIndex == 1;
        }, 5f));
        // The loader must have reached at least 0.99 by the last frame before index 1 became
        // active, so the fill is not cut short by the switch.
        Assert.True(fill >= 0.99f, "loader filled before the lobby: " + fill);
        Assert.Null(Object.FindObjectOfType<Splash>());
        Assert.NotNull(TitleScreen.Instance);
        Assert.NotNull(SoundManager.Instance);
        Assert.NotNull(OBTATIAHud.Instance);
        Assert.NotNull(PushManager.Instance);
        Assert.NotNull(Object.FindObjectOfType<AdgydeEventManager>());
        Assert.NotNull(Object.FindObjectOfType<SocketIOComponent>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LoadNewLevelLoadsTheLobby()
    {
        new GameObject("loader").AddComponent<LoadNewLevel>();
        Engine.Step();
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(TitleScreen.Instance);
    }

    [Fact]
    public void LateCallRunsItsActionAfterTheDelayAndNotBefore()
    {
        int calls = 0;
        CallBackDelay.Instace.LateCall(1.5f, () => calls++);
        // At 1.4 s the action is still short of its 1.5 s delay; the next 0.2 s crosses it, so
        // calls goes from 0 to exactly 1.
        Engine.Run(1.4f);
        Assert.Equal(0, calls);
        Engine.Run(0.2f);
        Assert.Equal(1, calls);
        // The helper lives on across scene loads.
        SceneManager.LoadScene(1);
        CallBackDelay.Instace.LateCall(0.1f, () => calls++);
        Engine.Run(0.2f);
        Assert.Equal(2, calls);
    }
}
