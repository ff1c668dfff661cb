// The start: plays the engine's part for the game's scripts. It builds the scene, runs it at 50
// frames a second and reads one command a line from standard input (see README.md), standing in
// for the keyboard, the Inspector, the UI's clicks and the network's deliveries, and prints a
// status line after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Photon.Chat;
using Photon.Chat.Demo;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// How many of the player's sent RPCs have already been printed; Status lists only those after
    /// this count, then moves it to the end of the list.
    /// </summary>
    private static int rpcsShown;

    public static void Main()
    {
        // Makes float.Parse and the F2 and 0.## formats in the status use a dot as the decimal
        // separator whatever the machine's locale, so "axis 0.5 1" reads the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameObject player = DemoScene.Build();
        Console.WriteLine(Status(player));
        string line;
        // Reads until standard input ends; a blank or all-space line is skipped without running
        // anything or printing a status.
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                string error = Run(words, player);
                if (error != null)
                {
                    Console.WriteLine(error);
                }
            }
            catch (Exception e)
            {
                // A missing word (IndexOutOfRangeException), a bad number (FormatException) or a
                // failure inside a method called by reflection, which Invoke wraps, all land here;
                // GetBaseException reaches the innermost cause, and the status line after it still
                // prints.
                Console.WriteLine("could not run '" + line + "': " + e.GetBaseException().Message);
            }
            Console.WriteLine(Status(player));
        }
    }

    /// <summary>Runs one command and returns what went wrong, or null.</summary>
    private static string Run(string[] words, GameObject player)
    {
        switch (words[0])
        {
            case "axis":
                // Both axes stay at these values for every later frame until the next axis
                // command.
                Input.SetAxis("Horizontal", float.Parse(words[1]));
                Input.SetAxis("Vertical", float.Parse(words[2]));
                return null;
            case "press":
                // With the stub's Input, the button reads as down only during the next frame that
                // runs.
                Input.Press(words[1]);
                return null;
            case "wait":
                DemoScene.Wait(float.Parse(words[1]));
                return null;
            case "click":
            case "point":
                // Only active objects are found, so a hidden panel or button answers with the
                // error below.
                GameObject target = GameObject.Find(words[1]);
                if (target == null)
                {
                    return "no active object " + words[1];
                }
                if (words[0] == "point")
                {
                    // point goes through the first component that takes pointer clicks, as a UI
                    // click would; the event data it passes carries nothing.
                    IPointerClickHandler handler = target.GetComponent<IPointerClickHandler>();
                    handler?.OnPointerClick(new PointerEventData());
                    return handler == null ? words[1] + " takes no pointer click" : null;
                }
                // click works by reflection. The words after the method name are passed as
                // strings, and the first MonoBehaviour in the order its components were added
                // wins, if it has a public method of that name taking exactly that many string
                // parameters; "click Shop BuySpeedConsumable" calls the no-argument purchase on
                // the Shop's UpgradeShop.
                object[] args = words.Skip(3).ToArray<object>();
                foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = component.GetType().GetMethod(words[2], args.Select(a => typeof(string)).ToArray());
                    if (method != null)
                    {
                        method.Invoke(component, args);
                        return null;
                    }
                }
                return "no method " + words[2] + " on " + words[1];
            case "spawn":
                // The tag makes the object count as a slowing tower, and it stands at height 0;
                // the tests name such objects MonkeyGlue(Clone) or IceMonkeyLv2(Clone) to get glue
                // or ice.
                GameObject tower = new GameObject(words[1]) { tag = "SlowingObject" };
                tower.transform.position = new Vector3(float.Parse(words[2]), 0, float.Parse(words[3]));
                return null;
            case "set":
                // "set PlayerHealth.Health 5" becomes the path [PlayerHealth, Health] and the
                // value "5".
                return Set(words[1].Split('.'), words[2]);
            case "join":
                DemoScene.Join();
                return null;
            case "rpc":
                // It arrives at the sender's copy once one has joined.
                (GameObject.Find("Player(Clone)") ?? player).GetComponent<PhotonView>().Receive(words[1], words.Skip(2).ToArray<object>());
                return null;
            case "show":
                // Goes over every object in the scene, hidden ones too, since Engine.Objects is
                // not filtered by activity; newlines are escaped so each label stays on one output
                // line.
                foreach (GameObject gameObject in Engine.Objects.Where(o => o.GetComponent<Text>() != null))
                {
                    Console.WriteLine(gameObject.name + ": " + gameObject.GetComponent<Text>().text.Replace("\n", "\\n"));
                }
                // What a chat client would connect with, from the server settings.
                ChatAppSettings chat = PhotonNetwork.PhotonServerSettings.AppSettings.GetChatSettings();
                // Lists every public field of ChatAppSettings by reflection, so a field added to
                // it shows without changing this line.
                Console.WriteLine("chat settings: " + string.Join(" ", typeof(ChatAppSettings).GetFields().Select(f => f.Name + "=" + f.GetValue(chat))));
                return null;
            default:
                return "unknown command " + words[0];
        }
    }

    /// <summary>
    /// Edits a public static field, or a path of fields and properties from one or from a
    /// component (OBJECT.COMPONENT.FIELD), as the Inspector would.
    /// </summary>
    private static string Set(string[] path, string value)
    {
        // The first segment is tried as a class's simple name, first in the game scripts' assembly
        // and then in PhotonView's; the first type found wins, so an object sharing a class's name
        // is never reached.
        Type type = new[] { typeof(PlayerHealth).Assembly, typeof(PhotonView).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == path[0]);
        object owner = null;
        int first = 1;
        // Only a path of three or more segments can name an object and one of its components; that
        // component becomes the owner, and the field walk starts at segment 2.
        if (type == null && path.Length > 2)
        {
            owner = GameObject.Find(path[0])?.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == path[1]);
            type = owner?.GetType();
            first = 2;
        }
        if (type == null)
        {
            return "no class or component " + string.Join(".", path.Take(2));
        }
        // For a class path owner stays null, so the first GetValue or SetValue works on a static
        // member; each segment before the last replaces owner with the value it reads, and type
        // follows the member's declared type.
        for (int i = first; i < path.Length; i++)
        {
            FieldInfo field = type.GetField(path[i]);
            PropertyInfo property = type.GetProperty(path[i]);
            if (field == null && property == null)
            {
                return "no field " + path[i] + " in " + type.Name;
            }
            type = field?.FieldType ?? property.PropertyType;
            if (i < path.Length - 1)
            {
                owner = field != null ? field.GetValue(owner) : property.GetValue(owner);
                continue;
            }
            // Enums are parsed by member name; anything else is converted with the invariant
            // culture, so "set PlayerHealth.Health 5" stores the int 5 and a non-number throws
            // into Main's catch.
            object converted = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (field != null)
            {
                field.SetValue(owner, converted);
            }
            else
            {
                property.SetValue(owner, converted);
            }
        }
        return null;
    }

    private static string Status(GameObject player)
    {
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        GameObject copy = GameObject.Find("Player(Clone)");
        ParticleSystem pop = health.balloonPop.GetComponent<ParticleSystem>();
        AudioSource sound = GameObject.Find("Pop Sound").GetComponent<AudioSource>();
        PhotonView view = player.GetComponent<PhotonView>();
        // Only RPCs sent since the previous status line, each written as name(arg,arg).
        string rpcs = string.Join(" ", view.Sent.Skip(rpcsShown).Select(r => r.methodName + "(" + string.Join(",", r.parameters) + ")"));
        string status = $"t={Time.time:F2} pos={player.transform.position} speed={PlayerMove.playerSpeed:F2}"
            + $" Health={PlayerHealth.Health} MOABHealth={PlayerHealth.MOABHealth} FortificationHealth={PlayerHealth.FortificationHealth}"
            + $" lives={PlayerHealth.PlayerLives} regrow={PlayerHealth.RegrowRatePerSec:F2} dollars={UpgradeShop.dollars:0.##} slowed={PlayerMove.slowingReason}"
            + $" material={health.bloon.GetComponent<MeshRenderer>().material} shows={Shows(health)}"
            + $" overlay={Active(health.GlueOverlay, health.HeartGlueOverlay)}"
            + $" shield={Active(health.NormalBloonFortification, health.HeartBloonFortification, health.MOABFortification, health.BFBFortification, health.ZOMGFortification)}"
            + $" pop={pop.isPlaying} sound={sound.isPlaying} finished={RoundController.GameFinished}({RoundController.reasonForEnd}) sent=[{rpcs}]"
            + (copy == null ? "" : $" copy shows={Shows(copy.GetComponent<PlayerHealth>())}");
        // Stopping the pop effect and the sound after reporting makes pop= and sound= in the next
        // line true only if something played them again since this one.
        pop.Stop();
        sound.Stop();
        rpcsShown = view.Sent.Count;
        return status;
    }

    private static string Shows(PlayerHealth health)
    {
        // The plain and heart balloons count as shown by their renderer and the three MOAB models
        // by being active; when nothing is shown, shows= stays empty.
        return string.Join("+", new[] { health.bloon, health.heartBloon }.Where(o => o.GetComponent<MeshRenderer>().enabled)
            .Concat(new[] { health.moab, health.bfb, health.zomg }.Where(o => o.activeSelf))
            .Select(o => o.name + "(" + o.GetComponent<MeshRenderer>().material + ")"));
    }

    private static string Active(params GameObject[] objects)
    {
        // Names the active objects joined by +, or none when no object is active.
        return string.Join("+", objects.Where(o => o.activeSelf).Select(o => o.name).DefaultIfEmpty("none"));
    }
}
