using UnityEngine;

/// <summary>
/// The main menu's choice between single player and multiplayer. It is static, so the choice
/// carries into the game.
/// </summary>
public class SingleOrMultiSelect : MonoBehaviour
{
    public static string SingleOrMulti = "Singleplayer";

    public void SelectSingleplayer()
    {
        SingleOrMulti = "Singleplayer";
    }

    public void SelectMultiplayer()
    {
        SingleOrMulti = "Multiplayer";
    }
}
