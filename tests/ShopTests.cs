/*
 * Tests the upgrade shop through the demo scene: the readouts after one frame, what stat upgrades
 * and consumables cost and change, the shrinking speed step, and that every purchase is refused
 * without enough dollars.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    private UpgradeShop shop => GameObject.Find("Shop").GetComponent<UpgradeShop>();
    private static bool buttonSounded => GameObject.Find("Button Press").GetComponent<AudioSource>().isPlaying;
    private static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void ReadoutsShowTheStatsAndPricesEveryFrame()
    {
        PlayerHealth.RegrowRatePerSec = 1.5f;
        Wait(0.02f);
        string[] readouts = { "SpeedStatDescription", "HealthStatDescription", "RegrowStatDescription", "MOABStatDescription",
            "SpeedButtonPriceText", "HealthButtonPriceText", "RegrowButtonPriceText", "MOABButtonPriceText",
            "SpeedBoostQuantity", "FortificationQuantity", "RegrowAmpQuantity", "EMPQuantity",
            "SuperSpeedUpgradeButtonText", "FortificationUpgradeButtonText", "RegrowAmpUpgradeButtonText", "EMPUpgradeButtonText" };
        // These starting prices are what the later tests' sums rely on.
        Assert.Equal(new[] { "6.00", "2", "1.50 Per Sec", "0", "0$", "0$", "1000$", "9999999$", "Not Purchased", "Not Purchased", "Not Purchased", "",
            "100000000$", "999999$", "0$", "10000000000$" }, readouts.Select(Text));
    }

    [Fact]
    public void StatUpgradesPayRaiseTheStatAndThePrice()
    {
        // The four starting prices are 0, 0, 1000 and 9999999, summing to 10000999, so 10001000
        // dollars leaves exactly 1.
        UpgradeShop.dollars = 10001000;
        shop.UpgradeHealth();
        Assert.True(buttonSounded);
        shop.UpgradeSpeed();
        shop.UpgradeRegrow();
        shop.UpgradeMOAB();
        Assert.Equal(1f, UpgradeShop.dollars);
        // One step each: health 2 to 3, speed 6 to 7, regrow 0 to 1 and MOAB 0 to 25.
        Assert.Equal((3, 3, 7f, 1f, 25, 25), (PlayerHealth.PlayerMaxHealth, PlayerHealth.Health, PlayerMove.playerMaxSpeed, PlayerHealth.RegrowRatePerSec, PlayerHealth.MOABHealth, PlayerHealth.MOABMaxHealth));
        Assert.Equal((50f, 50f, 1001f, 9999999f + 1e12f), (UpgradeShop.HealthUpgradeCost, UpgradeShop.SpeedUpgradeCost, UpgradeShop.RegrowUpgradeCost, UpgradeShop.MOABHealthUpgradeCost));
    }

    [Fact]
    public void TheSpeedStepShrinksOnlyOnceMaxSpeedPassesFifteen()
    {
        // Each step is added before it shrinks: 14 plus 1 is 15 and the step stays 1, 15 plus 1 is
        // 16 and the step becomes 0.9, then 16 plus 0.9 is 16.9 and the step becomes 0.81.
        UpgradeShop.dollars = 1000;
        PlayerMove.playerMaxSpeed = 14;
        shop.UpgradeSpeed();
        Assert.Equal(1f, UpgradeShop.SpeedUpgradeAmount);
        shop.UpgradeSpeed();
        shop.UpgradeSpeed();
        Assert.Equal(16.9, PlayerMove.playerMaxSpeed, 4);
        Assert.Equal(0.81, UpgradeShop.SpeedUpgradeAmount, 4);
    }

    [Fact]
    public void APurchaseWithTooFewDollarsChangesNothing()
    {
        // Every public cost is set to 100 against 99 dollars and every public Upgrade or Buy
        // method is called by reflection, so new purchases are covered; the count of 8 catches
        // added cost fields.
        FieldInfo[] costs = typeof(UpgradeShop).GetFields().Where(f => f.Name.EndsWith("Cost")).ToArray();
        foreach (FieldInfo cost in costs)
        {
            cost.SetValue(null, 100f);
        }
        UpgradeShop.dollars = 99;
        foreach (MethodInfo purchase in typeof(UpgradeShop).GetMethods().Where(m => m.Name.StartsWith("Upgrade") || m.Name.StartsWith("Buy")))
        {
            purchase.Invoke(shop, null);
        }
        Assert.Equal(8, costs.Length);
        Assert.All(costs, cost => Assert.Equal(100f, cost.GetValue(null)));
        Assert.Equal((99f, 2, 2, 6f, 0f, 0), (UpgradeShop.dollars, PlayerHealth.PlayerMaxHealth, PlayerHealth.Health, PlayerMove.playerMaxSpeed, PlayerHealth.RegrowRatePerSec, PlayerHealth.MOABHealth));
        Assert.False(BloonAbilityController.speedBoostPurchased || BloonAbilityController.regenAmpPurchased || BloonAbilityController.fortificationPurchased || buttonSounded);
        Assert.Equal((0f, 1f, 1f), (BloonAbilityController.speedBoostMultiplier, BloonAbilityController.regenBoostMultiplier, BloonAbilityController.fortificationMultiplier));
    }

    [Fact]
    public void ConsumablesPayAndAddAShrinkingStepToTheirMultiplier()
    {
        // Each purchase raises its price by 200: speed pays 100, 300 and 500, regrow amp 0 and
        // 200, fortification 100 and 300, EMP 100, which spends 1600 of 2000 and leaves the next
        // prices at 700, 400, 500 and 300.
        UpgradeShop.SuperSpeedConsumableCost = UpgradeShop.FortificationConsumableCost = UpgradeShop.EMPConsumableCost = 100;
        UpgradeShop.dollars = 2000;
        shop.BuySpeedConsumable();
        shop.BuySpeedConsumable();
        shop.BuySpeedConsumable();
        shop.BuyRegrowAmpConsumable();
        shop.BuyRegrowAmpConsumable();
        shop.BuyFortificationConsumable();
        shop.BuyFortificationConsumable();
        shop.BuyEMPConsumable();
        Assert.Equal(400f, UpgradeShop.dollars);
        // The wait lets a frame refresh the texts; speed's multiplier goes from 0 to 1.70 over
        // three buys, and regrow and fortification go from 1 to 2.60 over two.
        Wait(0.02f);
        Assert.Equal(new[] { "Multiplier: 1.70", "Multiplier: 2.60", "Multiplier: 2.60", "700$", "400$", "500$", "300$" },
            new[] { "SpeedBoostQuantity", "RegrowAmpQuantity", "FortificationQuantity",
                "SuperSpeedUpgradeButtonText", "RegrowAmpUpgradeButtonText", "FortificationUpgradeButtonText", "EMPUpgradeButtonText" }.Select(Text));
    }
}
