// The host's scene: the objects that the scripts look up by name or take in their public fields,
// as the editor's scene and Inspector would hold them. The example and the tests both use it.
using System;
using System.Reflection;
using Photon.Chat.Demo;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public static class DemoScene
{
    public const float FrameTime = 1f / 50f;

    /// <summary>Empties the scene, builds it anew and runs its first frame, as a scene load does.</summary>
    public static GameObject Build()
    {
        Engine.Clear();
        GameObject player = Make("Player", null, typeof(CharacterController), typeof(PlayerMove), typeof(PlayerHealth),
            typeof(BloonAbilityController), typeof(MultiplayerRoundController), typeof(PhotonView));
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Make("StartPoint").transform.position = new Vector3(0, 0, -10);
        Make("3rdPersonCm");
        Make("Pop Sound", null, typeof(AudioSource));
        Make("Button Press", null, typeof(AudioSource));

        PlayerHealth health = player.GetComponent<PlayerHealth>();
        health.balloonPop = Make("BalloonPop", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        health.GlueOverlay = Make("glueBloonOverlay");
        health.HeartGlueOverlay = Make("glueHeartBloonOverlay");
        FillInspector(health);

        GameObject shop = Make("Shop", null, typeof(UpgradeShop));
        foreach (string text in new[] { "SpeedStatDescription", "HealthStatDescription", "RegrowStatDescription", "MOABStatDescription",
            "SpeedButtonPriceText", "HealthButtonPriceText", "RegrowButtonPriceText", "MOABButtonPriceText",
            "SpeedBoostQuantity", "FortificationQuantity", "RegrowAmpQuantity", "EMPQuantity",
            "SuperSpeedUpgradeButtonText", "FortificationUpgradeButtonText", "RegrowAmpUpgradeButtonText", "EMPUpgradeButtonText" })
        {
            Make(text, shop.transform, typeof(Text));
        }
        Make("Menu", null, typeof(SingleOrMultiSelect));
        Make("RoundController", null, typeof(RoundController));

        GameObject chat = Make("ChatPanel", null, typeof(ChatGui), typeof(ChatAppIdCheckerUI));
        chat.GetComponent<ChatGui>().CurrentChannelText = Make("CurrentChannelText", chat.transform, typeof(Text)).GetComponent<Text>();
        chat.GetComponent<ChatAppIdCheckerUI>().Description = Make("Description", chat.transform, typeof(Text)).GetComponent<Text>();
        foreach (string channel in new[] { "Channel1", "Channel2" })
        {
            Make(channel + "Text", Make(channel, chat.transform, typeof(ChannelSelector)).transform, typeof(Text));
        }

        Engine.Frame(FrameTime);
        return player;
    }

    /// <summary>
    /// Adds another player's copy, as PUN does when that player joins the room; its scripts wake
    /// on the next frame, and its Awake finds its own overlays while the Player's are hidden.
    /// </summary>
    public static GameObject Join()
    {
        GameObject copy = Make("Player(Clone)", null, typeof(CharacterController), typeof(PlayerHealth), typeof(BloonAbilityController), typeof(PhotonView));
        copy.GetComponent<PhotonView>().IsMine = false;
        PlayerHealth health = copy.GetComponent<PlayerHealth>();
        health.GlueOverlay = Make("glueBloonOverlay", copy.transform);
        health.HeartGlueOverlay = Make("glueHeartBloonOverlay", copy.transform);
        FillInspector(health);
        return copy;
    }

    /// <summary>The Inspector's fields: each material is a blank placeholder named after its field.</summary>
    private static void FillInspector(PlayerHealth health)
    {
        foreach (FieldInfo field in typeof(PlayerHealth).GetFields())
        {
            if (field.FieldType == typeof(Material))
            {
                field.SetValue(health, new Material(field.Name));
            }
            else if (field.FieldType == typeof(GameObject) && field.GetValue(health) == null)
            {
                field.SetValue(health, Make(field.Name, health.transform, typeof(MeshRenderer)));
            }
        }
        health.bloon.AddComponent<CapsuleCollider>();
    }

    /// <summary>Runs frames at 50 a second for that long.</summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    private static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        foreach (Type component in components)
        {
            gameObject.AddComponent(component);
        }
        return gameObject;
    }
}
