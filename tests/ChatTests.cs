/*
 * Checks the chat side of the scene. Chat settings built from the app settings keep every field as
 * given, including a null region and server; a channel button shows its channel and, when clicked,
 * makes that channel the chat window's selected one; and the app id warning clears a frame after a
 * chat app id is set.
 */
using Photon.Chat;
using Photon.Chat.Demo;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ChatTests : SceneTest
{
    [Theory]
    [InlineData(null, null)]
    [InlineData("eu", "ns.local")]
    public void ChatSettingsCopyTheAppSettingsWithoutABestRegionOrDefaultServer(string region, string server)
    {
        AppSettings settings = new AppSettings { AppIdChat = "chat", AppVersion = "1.0", FixedRegion = region, NetworkLogging = DebugLevel.All,
            Protocol = ConnectionProtocol.Tcp, EnableProtocolFallback = false, Server = server, Port = 5058, ProxyServer = "proxy" };
        ChatAppSettings chat = settings.GetChatSettings();
        Assert.Equal(("chat", "1.0", region, DebugLevel.All, ConnectionProtocol.Tcp, false, server, (ushort)5058, "proxy"),
            (chat.AppIdChat, chat.AppVersion, chat.FixedRegion, chat.NetworkLogging, chat.Protocol, chat.EnableProtocolFallback, chat.Server, chat.Port, chat.ProxyServer));
    }

    [Fact]
    public void AChannelButtonIsLabelledAndShowsItsChannelWhenClicked()
    {
        ChannelSelector button = GameObject.Find("Channel2").GetComponent<ChannelSelector>();
        // SetChannel labels the button's text, and the click then selects that channel and shows
        // it as the current one.
        button.SetChannel("Lobby");
        Assert.Equal("Lobby", GameObject.Find("Channel2Text").GetComponent<Text>().text);
        button.OnPointerClick(new PointerEventData());
        Assert.Equal("Lobby", Object.FindObjectOfType<ChatGui>().selectedChannelName);
        Assert.Equal("Lobby", GameObject.Find("CurrentChannelText").GetComponent<Text>().text);
    }

    [Fact]
    public void TheChatAppIdWarningShowsUntilAnAppIdIsSet()
    {
        Text description = GameObject.Find("Description").GetComponent<Text>();
        Assert.StartsWith("<Color=Red>WARNING:</Color>", description.text);
        // The warning is rechecked only when a frame runs, so it stays until the next frame.
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "abc";
        Wait(0.02f);
        Assert.Equal("", description.text);
    }
}
