using UnityEngine;

/// <summary>
/// Holds how and whether the game has ended. PlayerHealth ends it with "loss" once the lives run
/// out.
/// </summary>
public class RoundController : MonoBehaviour
{
    public static string reasonForEnd;
    public static bool GameFinished;
}
