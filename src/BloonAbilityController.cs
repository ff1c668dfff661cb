using UnityEngine;

/// <summary>
/// Uses the abilities bought in the shop, each once a round, when its button goes down. Speed boost
/// and regrow amp last abilityDuration seconds; fortification fills the shield at once. The
/// used-this-round flags are cleared by PlayerHealth on death.
/// </summary>
public class BloonAbilityController : MonoBehaviour
{
    public static bool speedBoostPurchased = false;
    public static bool regenAmpPurchased = false;
    public static bool fortificationPurchased = false;
    /// <summary>
    /// Stored as the extra above 1, so 0 is no bonus. The other multipliers are stored whole.
    /// </summary>
    public static float speedBoostMultiplier = 0f;
    public static float regenBoostMultiplier = 1f;
    public static float fortificationMultiplier = 1f;
    public static bool speedBoostUsedThisRound = false;
    public static bool regenAmpUsedThisRound = false;
    public static bool fortificationUsedThisRound = false;
    public static bool empUsedThisRound = false;
    public static bool isSpeedBoostActive = false;
    public bool isRegenBoostActive = false;
    public float abilityDuration = 10f;
    private float speedBoostEndTime;
    private float regenBoostEndTime;

    void Update()
    {
        if (isSpeedBoostActive && Time.time >= speedBoostEndTime)
        {
            isSpeedBoostActive = false;
        }
        if (isRegenBoostActive && Time.time >= regenBoostEndTime)
        {
            isRegenBoostActive = false;
        }

        if (Input.GetButtonDown("SpeedBoost") && speedBoostPurchased && !speedBoostUsedThisRound)
        {
            speedBoostUsedThisRound = true;
            isSpeedBoostActive = true;
            speedBoostEndTime = Time.time + abilityDuration;
        }
        if (Input.GetButtonDown("RegrowAmp") && regenAmpPurchased && !regenAmpUsedThisRound)
        {
            regenAmpUsedThisRound = true;
            isRegenBoostActive = true;
            regenBoostEndTime = Time.time + abilityDuration;
        }
        if (Input.GetButtonDown("Fortification") && fortificationPurchased && !fortificationUsedThisRound)
        {
            fortificationUsedThisRound = true;
            PlayerHealth.FortificationHealth = Mathf.RoundToInt(PlayerHealth.PlayerMaxHealth * fortificationMultiplier);
        }
    }
}
