/*
 * Runs the upgrade and consumable shop. Static fields hold the player's dollars, the current
 * prices and the step sizes of the boosts, so they are shared by every instance and kept across
 * scene loads. Awake finds the shop's Text objects by scene name, and Update redraws stats and
 * prices each frame from PlayerMove, PlayerHealth and BloonAbilityController. Each public purchase
 * method checks dollars against its current price, deducts it, plays the "Button Press" sound and
 * raises the price; all but BuyEMPConsumable then change static values in those other classes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeShop : MonoBehaviour
{
    //booster amounts
    public static float SpeedBoostUpgrade = 0.4f; //three variable code is to create a geometric sequence
    public static float RegrowAmpUpgrade = 1f;
    public static float FortificationUpgrade = 1f;
    public static float SpeedUpgradeAmount = 1f;

    /// <summary>
    /// Shared balance that the purchase methods compare against and subtract from.
    /// </summary>
    public static float dollars = 0;
    //cost variables
    public static float SpeedUpgradeCost = 0;
    /// <summary>
    /// Purchases compare with &gt;=, so a price of 0 lets the first purchase succeed even with no
    /// dollars.
    /// </summary>
    public static float HealthUpgradeCost = 0;
    public static float RegrowUpgradeCost = 1000;
    public static float MOABHealthUpgradeCost = 9999999;
    public static float SuperSpeedConsumableCost = 100000000;
    public static float RegrowAmpConsumableCost = 0;
    public static float FortificationConsumableCost = 999999;
    public static float EMPConsumableCost = 10000000000f;

    //upgrade shop ui elements
    public GameObject SpeedStatReadout;
    public GameObject HealthStatReadout;
    public GameObject RegrowStatReadout;
    public GameObject MOABHealthStatReadout;

    public GameObject SpeedStatButtonText;
    public GameObject HealthStatButtonText;
    public GameObject RegrowStatButtonText;
    public GameObject MOABHealthStatButtonText;

    //consumable shop ui elements
    public GameObject SpeedBoostQuantityReadout;
    public GameObject FortificationQuantityReadout;
    public GameObject RegrowAmpQuantityReadout;
    public GameObject EMPQuantityReadout;

    public GameObject SpeedBoostButtonText;
    public GameObject FortificationButtonText;
    public GameObject RegrowAmpButtonText;
    public GameObject EMPButtonText;

    
    /// <summary>
    /// Lookups use exact scene object names and replace any Inspector assignment; a renamed or
    /// missing object leaves its field null, and Update then throws on that field.
    /// </summary>
    void Awake()
    {
        SpeedStatReadout = GameObject.Find("SpeedStatDescription");
        HealthStatReadout = GameObject.Find("HealthStatDescription");
        RegrowStatReadout = GameObject.Find("RegrowStatDescription");
        MOABHealthStatReadout = GameObject.Find("MOABStatDescription");
        SpeedStatButtonText = GameObject.Find("SpeedButtonPriceText");
        HealthStatButtonText = GameObject.Find("HealthButtonPriceText");
        RegrowStatButtonText = GameObject.Find("RegrowButtonPriceText");
        MOABHealthStatButtonText = GameObject.Find("MOABButtonPriceText");

        SpeedBoostQuantityReadout = GameObject.Find("SpeedBoostQuantity");
        FortificationQuantityReadout = GameObject.Find("FortificationQuantity");
        RegrowAmpQuantityReadout = GameObject.Find("RegrowAmpQuantity");
        EMPQuantityReadout = GameObject.Find("EMPQuantity");
        SpeedBoostButtonText = GameObject.Find("SuperSpeedUpgradeButtonText");
        FortificationButtonText = GameObject.Find("FortificationUpgradeButtonText");
        RegrowAmpButtonText = GameObject.Find("RegrowAmpUpgradeButtonText");
        EMPButtonText = GameObject.Find("EMPUpgradeButtonText");
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Rewrites all sixteen Text readouts each frame, so the shop follows values that other classes
    /// change.
    /// </summary>
    void Update()
    {
        //set next upgrade stats
        SpeedStatReadout.GetComponent<Text>().text = PlayerMove.playerMaxSpeed.ToString("F2");
        HealthStatReadout.GetComponent<Text>().text = PlayerHealth.PlayerMaxHealth.ToString();
        RegrowStatReadout.GetComponent<Text>().text = PlayerHealth.RegrowRatePerSec.ToString("F2") + " Per Sec";
        MOABHealthStatReadout.GetComponent<Text>().text = PlayerHealth.MOABMaxHealth.ToString();
        //set next upgrade cost
        SpeedStatButtonText.GetComponent<Text>().text = Mathf.RoundToInt(SpeedUpgradeCost).ToString() + "$";
        HealthStatButtonText.GetComponent<Text>().text = Mathf.RoundToInt(HealthUpgradeCost).ToString() + "$";
        RegrowStatButtonText.GetComponent<Text>().text = Mathf.RoundToInt(RegrowUpgradeCost).ToString() + "$";
        MOABHealthStatButtonText.GetComponent<Text>().text = MOABHealthUpgradeCost.ToString("F0") + "$";

        if (BloonAbilityController.speedBoostPurchased)
        {
            // The stored speed multiplier is shown plus 1, so a stored 0.4 reads "Multiplier:
            // 1.40", while the regrow and fortification multipliers are printed as stored.
            SpeedBoostQuantityReadout.GetComponent<Text>().text = "Multiplier: " + (1 + BloonAbilityController.speedBoostMultiplier).ToString("F2");
        }
        else
        {
            SpeedBoostQuantityReadout.GetComponent<Text>().text = "Not Purchased";
        }

        if (BloonAbilityController.regenAmpPurchased)
        {
            RegrowAmpQuantityReadout.GetComponent<Text>().text = "Multiplier: " + BloonAbilityController.regenBoostMultiplier.ToString("F2");
        }
        else
        {
            RegrowAmpQuantityReadout.GetComponent<Text>().text = "Not Purchased";
        }

        if (BloonAbilityController.fortificationPurchased)
        {
            FortificationQuantityReadout.GetComponent<Text>().text = "Multiplier: " + BloonAbilityController.fortificationMultiplier.ToString("F2");
        }
        else
        {
            FortificationQuantityReadout.GetComponent<Text>().text = "Not Purchased";
        }
        // The EMP readout is always blank.
        EMPQuantityReadout.GetComponent<Text>().text = "";

        SpeedBoostButtonText.GetComponent<Text>().text = Mathf.RoundToInt(SuperSpeedConsumableCost).ToString() + "$";
        FortificationButtonText.GetComponent<Text>().text = Mathf.RoundToInt(FortificationConsumableCost).ToString() + "$";
        RegrowAmpButtonText.GetComponent<Text>().text = Mathf.RoundToInt(RegrowAmpConsumableCost).ToString() + "$";
        EMPButtonText.GetComponent<Text>().text = EMPConsumableCost.ToString("F0") + "$";
    }

    /// <summary>
    /// Raising both max and current health by 1 also heals one point per purchase; prices run 0,
    /// 50, 100 and so on.
    /// </summary>
    public void UpgradeHealth()
    {
        //cost increased by 50 each purchase
        if (dollars >= HealthUpgradeCost)
        {
            // The sound plays only after the money check passes; a scene without a "Button Press"
            // object makes this line throw.
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();
            dollars = dollars - HealthUpgradeCost;
            PlayerHealth.PlayerMaxHealth++;
            PlayerHealth.Health++;
            HealthUpgradeCost = HealthUpgradeCost + 50;
        }
    }

    /// <summary>
    /// Adds the current step to both max and current speed.
    /// </summary>
    public void UpgradeSpeed()
    {
        //cost increased by 50 each purchase, reduced speed upgrade amount near end to counter end scaling of leg movement
        if (dollars >= SpeedUpgradeCost)
        {
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();
            dollars = dollars - SpeedUpgradeCost;
            PlayerMove.playerMaxSpeed = (PlayerMove.playerMaxSpeed + SpeedUpgradeAmount);
            PlayerMove.playerSpeed = (PlayerMove.playerSpeed + SpeedUpgradeAmount);
            SpeedUpgradeCost = (SpeedUpgradeCost + 50);

            // The check runs after adding, so once max speed exceeds 15 each later step is 10%
            // smaller: 1, then 0.9, then 0.81.
            if (PlayerMove.playerMaxSpeed > 15)
            {
                SpeedUpgradeAmount = SpeedUpgradeAmount * 0.9f;
            }
        }
    }

    /// <summary>
    /// Adds 1 per second to the regrow rate; its price rises by only 1 per purchase, 1000 to 1001.
    /// </summary>
    public void UpgradeRegrow()
    {
        if (dollars >= RegrowUpgradeCost)
        {
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();
            PlayerHealth.RegrowRatePerSec = PlayerHealth.RegrowRatePerSec + 1;
            dollars = dollars - RegrowUpgradeCost;
            RegrowUpgradeCost = RegrowUpgradeCost + 1;
        }
    }

    /// <summary>
    /// Adds 25 to both MOAB health and its maximum, so a purchase also fills the added amount.
    /// </summary>
    public void UpgradeMOAB()
    {
        if (dollars >= MOABHealthUpgradeCost)
        {
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();
            dollars = dollars - MOABHealthUpgradeCost;
            PlayerHealth.MOABHealth = PlayerHealth.MOABHealth + 25;
            PlayerHealth.MOABMaxHealth = PlayerHealth.MOABMaxHealth + 25;
            MOABHealthUpgradeCost = MOABHealthUpgradeCost + 1000000000000f;
        }
    }

    public void BuySpeedConsumable()
    {
        //cost increased by 200, boost step halved each purchase
        if (dollars >= SuperSpeedConsumableCost)
        {
            // The flag switches the Update readout from "Not Purchased" to the multiplier.
            BloonAbilityController.speedBoostPurchased = true;
            dollars = dollars - SuperSpeedConsumableCost;
            SuperSpeedConsumableCost = SuperSpeedConsumableCost + 200;
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();

            // Successive purchases add 0.4, 0.2, 0.1 and so on, so all purchases together add less
            // than 0.8.
            BloonAbilityController.speedBoostMultiplier += SpeedBoostUpgrade;
            SpeedBoostUpgrade *= 0.5f;
        }
    }

    public void BuyRegrowAmpConsumable()
    {
        if (dollars >= RegrowAmpConsumableCost)
        {
            BloonAbilityController.regenAmpPurchased = true;
            dollars = dollars - RegrowAmpConsumableCost;
            // The first regrow amp costs 0, later ones 200, 400 and so on.
            RegrowAmpConsumableCost = RegrowAmpConsumableCost + 200;
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();

            // Adds 1, 0.6, 0.36 and so on, a series whose total stays below 2.5.
            BloonAbilityController.regenBoostMultiplier += RegrowAmpUpgrade;
            RegrowAmpUpgrade *= 0.6f;
        }
    }

    public void BuyFortificationConsumable()
    {
        if (dollars >= FortificationConsumableCost)
        {
            BloonAbilityController.fortificationPurchased = true;
            dollars = dollars - FortificationConsumableCost;
            FortificationConsumableCost = FortificationConsumableCost + 200;
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();

            // Same shrinking series as the regrow amp: 1, 0.6, 0.36, with a total below 2.5.
            BloonAbilityController.fortificationMultiplier += FortificationUpgrade;
            FortificationUpgrade *= 0.6f;
        }
    }

    /// <summary>
    /// Unlike the other consumables, this sets no purchased flag and no multiplier.
    /// </summary>
    public void BuyEMPConsumable()
    {
        if (dollars >= EMPConsumableCost)
        {
            dollars = dollars - EMPConsumableCost;
            EMPConsumableCost = EMPConsumableCost + 200;
            GameObject.Find("Button Press").GetComponent<AudioSource>().Play();
        }
    }
}
