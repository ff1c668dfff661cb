/*
 * Gives each test a clean start: every writable static in the game's assembly is put back to its
 * captured value, the Photon server settings are replaced and the demo scene is rebuilt, with
 * parallel runs disabled because tests share this state.
 */
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the game's starting statics and a freshly loaded example scene.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// Captured once when the class is initialized, so these are the game's values before any test
    /// changes them; consts and readonly fields are left out.
    /// </summary>
    private static readonly (FieldInfo field, object value)[] startingStatics = typeof(PlayerHealth).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    protected readonly GameObject player;

    protected SceneTest()
    {
        foreach ((FieldInfo field, object value) in startingStatics)
        {
            field.SetValue(null, value);
        }
        PhotonNetwork.PhotonServerSettings = new ServerSettings();
        player = DemoScene.Build();
    }

    protected PlayerHealth health => player.GetComponent<PlayerHealth>();
    protected Vector3 position => player.transform.position;

    protected static void Wait(float seconds) { DemoScene.Wait(seconds); }

    /// <summary>The button is down for one frame.</summary>
    protected static void Press(string button)
    {
        Input.Press(button);
        Wait(DemoScene.FrameTime);
    }

    protected static string MaterialOf(GameObject gameObject) { return gameObject.GetComponent<MeshRenderer>().material.name; }
}
