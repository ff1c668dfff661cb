/*
 * Checks the networked player in the demo scene: the owner stays still until the round starts,
 * then sends its health, glue, death and fortification changes only to the other clients, while
 * RPCs received on a joined copy change that copy and the shared round state but not the local
 * player's statics.
 */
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
        // Before StartGame, full forward input moves nothing; afterwards half a second reaches a z
        // of 3, matching the starting maximum speed of 6, and movement alone sends no RPC.
        Input.SetAxis("Vertical", 1);
        Wait(0.5f);
        Assert.Equal(0f, position.z);
        player.GetComponent<MultiplayerRoundController>().StartGame();
        Wait(0.5f);
        Assert.Equal(3f, position.z, 2);
        Assert.Empty(view.Sent);

        // Health 1 must yield exactly one health broadcast and a positive slow time exactly one
        // glue broadcast with true, all aimed at the other clients.
        PlayerHealth.Health = 1;
        PlayerMove.playerSlowedTimeRemaining = 1;
        Wait(0.1f);
        Assert.Equal(new object[] { 1, 0, 0f, 0 }, Assert.Single(view.Sent, r => r.methodName == "BroadcastHealthChange").parameters);
        Assert.Equal(new object[] { true }, Assert.Single(view.Sent, r => r.methodName == "BroadcastGlueChange").parameters);
        Assert.All(view.Sent, r => Assert.Equal(RpcTarget.Others, r.target));

        // Dying in round 2 with 5 seconds left pays out to 400 dollars, resets the bloon timer to
        // 60, broadcasts the death with 0 and rebroadcasts health at 2.
        MultiplayerRoundController.MultiplayerRoundCounter = 2;
        MultiplayerRoundController.bloonTimeRemaining = 5;
        PlayerHealth.Health = 0;
        Wait(0.02f);
        Assert.Equal(400f, UpgradeShop.dollars);
        Assert.Equal(60f, MultiplayerRoundController.bloonTimeRemaining);
        Assert.Equal(new object[] { 0 }, Assert.Single(view.Sent, r => r.methodName == "BroadcastDeath").parameters);
        Assert.Equal(new object[] { 2, 0, 0f, 0 }, view.Sent.Last(r => r.methodName == "BroadcastHealthChange").parameters);

        // The shield is filled by a script whose Update runs after PlayerHealth's.
        UpgradeShop.dollars = UpgradeShop.FortificationConsumableCost;
        GameObject.Find("Shop").GetComponent<UpgradeShop>().BuyFortificationConsumable();
        Press("Fortification");
        Wait(0.02f);
        Assert.Equal(new object[] { 2, 0, 0f, 4 }, view.Sent.Last(r => r.methodName == "BroadcastHealthChange").parameters);
    }

    [Fact]
    public void UpdatesFromTheOthersSetTheirCopysValuesAndLeaveThePlayersOwn()
    {
        GameObject.Find("Menu").GetComponent<SingleOrMultiSelect>().SelectMultiplayer();
        PlayerHealth copy = DemoScene.Join().GetComponent<PlayerHealth>();
        PhotonView copyView = copy.GetComponent<PhotonView>();
        Wait(0.02f);
        ParticleSystem pop = health.balloonPop.GetComponent<ParticleSystem>();
        // A drop from 3 to 1 plays the balloon pop; once it is stopped, a rise to 2 and a repeat
        // of 2 leave it stopped.
        copyView.Receive("BroadcastHealthChange", 3, 0, 0f, 0);
        copyView.Receive("BroadcastHealthChange", 1, 150, 0.5f, 3);
        Assert.True(pop.isPlaying);
        pop.Stop();
        copyView.Receive("BroadcastHealthChange", 2, 150, 0.5f, 3);
        copyView.Receive("BroadcastHealthChange", 2, 150, 0.5f, 3);
        Assert.False(pop.isPlaying);

        copyView.Receive("BroadcastGlueChange", true);
        Wait(0.02f);
        // Only the copy takes the received values: the player's statics keep their starting
        // values, its bfb and glue overlay stay hidden, and neither view sends anything.
        Assert.Equal((2, 0, 0f, 0), (PlayerHealth.Health, PlayerHealth.MOABHealth, PlayerHealth.RegrowRatePerSec, PlayerHealth.FortificationHealth));
        Assert.Equal("BlueBloonMat", MaterialOf(health.bloon));
        Assert.Equal("bfbDmg3mat", MaterialOf(copy.bfb));
        Assert.True(copy.bfb.activeSelf && copy.BFBFortification.activeSelf && copy.HeartGlueOverlay.activeSelf);
        Assert.False(health.bfb.activeSelf || health.HeartGlueOverlay.activeSelf);
        Assert.Empty(view.Sent);
        Assert.Empty(copyView.Sent);

        MultiplayerRoundController.MultiplayerRoundCounter = 3;
        MultiplayerRoundController.bloonTimeRemaining = 5;
        // A death received in round 3 gives 150 dollars, resets the timer to 60 and leaves 4
        // lives.
        copyView.Receive("BroadcastDeath", 4);
        Assert.Equal(150f, UpgradeShop.dollars);
        Assert.Equal(60f, MultiplayerRoundController.bloonTimeRemaining);
        Assert.Equal(4, PlayerHealth.PlayerLives);
    }
}
