using UnityEngine;

/// <summary>
/// The online round: its number, which multiplies death rewards, the bloon timer, and whether the
/// start button has been pressed. Players cannot move until it has.
/// </summary>
public class MultiplayerRoundController : MonoBehaviour
{
    public static int MultiplayerRoundCounter = 1;
    public static float bloonTimePerRound = 60f;
    public static float bloonTimeRemaining = bloonTimePerRound;
    public bool isGameStarted = false;

    public void StartGame()
    {
        isGameStarted = true;
    }
}
