using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class MultiplayerTests : SceneTest
{
    private PhotonView view => player.GetComponent<PhotonView>();

    [Fact]
    public void OnlineThePlayerWaitsForTheStartAndTheOwnerBroadcastsItsChanges()
    {
        GameObject.Find("Menu").GetComponent<SingleOrMultiSelect>().SelectMultiplayer();
        Input.SetAxis("Vertical", 1);
        Wait(0.5f);
        Assert.Equal(0f, position.z);
        player.GetComponent<MultiplayerRoundController>().StartGame();
        Wait(0.5f);
        Assert.Equal(3f, position.z, 2);
        Assert.Empty(view.Sent);

        PlayerHealth.Health = 1;
        PlayerMove.playerSlowedTimeRemaining = 1;
        Wait(0.1f);
        Assert.Equal(new object[] { 1, 0, 0f, 0 }, Assert.Single(view.Sent, r => r.methodName == "BroadcastHealthChange").parameters);
        Assert.Equal(new object[] { true }, Assert.Single(view.Sent, r => r.methodName == "BroadcastGlueChange").parameters);
        Assert.All(view.Sent, r => Assert.Equal(RpcTarget.Others, r.target));

        MultiplayerRoundController.MultiplayerRoundCounter = 2;
        MultiplayerRoundController.bloonTimeRemaining = 5;
        PlayerHealth.Health = 0;
        Wait(0.02f);
        Assert.Equal(400f, UpgradeShop.dollars);
        Assert.Equal(60f, MultiplayerRoundController.bloonTimeRemaining);
        Assert.Equal(new object[] { 0 }, Assert.Single(view.Sent, r => r.methodName == "BroadcastDeath").parameters);
        Assert.Equal(new object[] { 2, 0, 0f, 0 }, view.Sent.Last(r => r.methodName == "BroadcastHealthChange").parameters);
    }

    [Fact]
    public void UpdatesFromTheOthersSetTheSyncedValues()
    {
        GameObject.Find("Menu").GetComponent<SingleOrMultiSelect>().SelectMultiplayer();
        view.IsMine = false;
        ParticleSystem pop = health.balloonPop.GetComponent<ParticleSystem>();
        view.Receive("BroadcastHealthChange", 1, 50, 0.5f, 3);
        Assert.Equal((1, 50, 0.5f, 3), (PlayerHealth.Health, PlayerHealth.MOABHealth, PlayerHealth.RegrowRatePerSec, PlayerHealth.FortificationHealth));
        Assert.True(pop.isPlaying);
        pop.Stop();
        view.Receive("BroadcastHealthChange", 2, 50, 0.5f, 3);
        view.Receive("BroadcastHealthChange", 2, 50, 0.5f, 3);
        Assert.False(pop.isPlaying);

        view.Receive("BroadcastGlueChange", true);
        Wait(0.02f);
        Assert.True(health.HeartGlueOverlay.activeSelf);
        Assert.Empty(view.Sent);

        MultiplayerRoundController.MultiplayerRoundCounter = 3;
        MultiplayerRoundController.bloonTimeRemaining = 5;
        view.Receive("BroadcastDeath", 4);
        Assert.Equal(150f, UpgradeShop.dollars);
        Assert.Equal(60f, MultiplayerRoundController.bloonTimeRemaining);
        Assert.Equal(4, PlayerHealth.PlayerLives);
    }
}
