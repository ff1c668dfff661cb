/*
 * Drives the player balloon through the demo scene a frame at a time and checks its rules for
 * movement, slowing, abilities, acid, regrowth, shields, death, and the models and materials that
 * show its health. Each test sets axes, buttons or the game's static values, lets game time pass
 * with Wait or Press, and then asserts static values and which objects or renderers are on.
 * Because the scripts react only when a frame runs, every change is followed by at least one 0.02
 * s frame before it is checked, and expected numbers are traced from whole frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BalloonTests : SceneTest
{
    [Fact]
    public void WalkMovesAlongTheCameraCappedDiagonallyAndSlowerAsAMOAB()
    {
        // Both axes at 1 make a diagonal of length √2 that is capped to 1, so one second at speed
        // 6 moves each axis 6/√2 ≈ 4.243.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Wait(1);
        Assert.Equal(6f, PlayerMove.playerSpeed);
        Assert.Equal(4.243, position.x, 2);
        Assert.Equal(4.243, position.z, 2);

        Input.SetAxis("Vertical", 0);
        // A MOAB form moves at 0.65 of the speed: 6 × 0.65 = 3.9 along x in the next second.
        PlayerHealth.MOABHealth = 50;
        Wait(1);
        Assert.Equal(4.243 + 3.9, position.x, 2);
    }

    [Fact]
    public void JumpLiftsThePlayerAndGravityBringsItBack()
    {
        Press("Jump");
        // This is one frame after the press: the upward speed 5.425, less one frame of gravity
        // (9.81 × 0.02), times the 0.02 s frame gives about 0.105.
        Assert.Equal((5.425 - 9.81 * 0.02) * 0.02, position.y, 3);
        Wait(0.5f);
        Assert.True(position.y > 0.5f);
        Wait(1);
        // Once the jump lands, the controller clamps the height to exactly 0 on the flat ground.
        Assert.Equal(0f, position.y);
    }

    [Fact]
    public void GlueAndTheSlowTimerHalveTheSpeedAndShowTheGlueOverlay()
    {
        // Glue slows within 4 units: at 3.9 away the speed halves from 6 to 3, and moving the glue
        // out to 4.1 lifts the slow on the next frame.
        GameObject glue = new GameObject("MonkeyGlue(Clone)") { tag = "SlowingObject" };
        glue.transform.position = new Vector3(0, 0, 3.9f);
        Wait(0.02f);
        Assert.Equal(3f, PlayerMove.playerSpeed);
        Assert.Equal("glue", PlayerMove.slowingReason);
        Assert.True(health.GlueOverlay.activeSelf);

        glue.transform.position = new Vector3(0, 0, 4.1f);
        Wait(0.02f);
        Assert.Equal(6f, PlayerMove.playerSpeed);
        Assert.False(health.GlueOverlay.activeSelf);

        // A slow timer of 0.5 s still holds the speed at 3 after 0.4 s and has run out by 0.6 s;
        // with a regrow rate above 0, the heart glue overlay shows in place of the plain one.
        PlayerHealth.RegrowRatePerSec = 1;
        PlayerMove.playerSlowedTimeRemaining = 0.5f;
        Wait(0.4f);
        Assert.Equal(3f, PlayerMove.playerSpeed);
        Assert.True(health.HeartGlueOverlay.activeSelf);
        Assert.False(health.GlueOverlay.activeSelf);
        Wait(0.2f);
        Assert.Equal(6f, PlayerMove.playerSpeed);
    }

    /// <summary>
    /// Rows: ice at 7.9 slows a health-2 balloon and at 8.1 is out of reach, while health 7, or a
    /// MOAB form with MOABHealth 50, is not slowed even at distance 1.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 7.9f, 3f, "ice")]
    [InlineData(2, 0, 8.1f, 6f, "nothing")]
    [InlineData(7, 0, 1f, 6f, "nothing")]
    [InlineData(2, 50, 1f, 6f, "nothing")]
    public void IceSlowsWithinEightButNotAtHealthSevenNorAMOAB(int healthPoints, int moabHealth, float distance, float speed, string reason)
    {
        PlayerHealth.Health = healthPoints;
        PlayerHealth.MOABHealth = moabHealth;
        new GameObject("IceMonkeyLv2(Clone)") { tag = "SlowingObject" }.transform.position = new Vector3(distance, 0, 0);
        Wait(0.02f);
        Assert.Equal(speed, PlayerMove.playerSpeed);
        Assert.Equal(reason, PlayerMove.slowingReason);
    }

    [Fact]
    public void SpeedBoostMultipliesTheSpeedForItsDurationAndAThirdOfTheBonusForAMOAB()
    {
        // dollars is set to exactly the price, so the purchase goes through; the boost then moves
        // the player 1.4 × 6 = 8.4 units along z in the first second.
        UpgradeShop.dollars = UpgradeShop.SuperSpeedConsumableCost;
        GameObject.Find("Shop").GetComponent<UpgradeShop>().BuySpeedConsumable();
        Press("SpeedBoost");
        Input.SetAxis("Vertical", 1);
        Wait(1);
        Assert.Equal(6 * 1.4, position.z, 2);

        PlayerHealth.MOABHealth = 50;
        Wait(1);
        // As a MOAB the boost bonus is a third as large (1 + 0.4/3), and the 0.65 MOAB factor
        // applies on top: 6 × 1.133 × 0.65 ≈ 4.42 more in the second second.
        Assert.Equal(6 * 1.4 + 6 * (1 + 0.4 / 3) * 0.65, position.z, 2);

        PlayerHealth.MOABHealth = 0;
        // Eight more seconds outlast the boost's duration.
        Wait(8);
        Assert.False(BloonAbilityController.isSpeedBoostActive);
    }

    [Theory]
    [InlineData("SpeedBoost", "BuySpeedConsumable")]
    [InlineData("RegrowAmp", "BuyRegrowAmpConsumable")]
    [InlineData("Fortification", "BuyFortificationConsumable")]
    public void AbilitiesWorkOnlyWhenBoughtAndOnceARound(string button, string buy)
    {
        BloonAbilityController abilities = player.GetComponent<BloonAbilityController>();
        // One check covers all three abilities, since each row turns on only one of them.
        bool Active() => BloonAbilityController.isSpeedBoostActive || abilities.isRegenBoostActive || PlayerHealth.FortificationHealth > 0;
        Press(button);
        Assert.False(Active());

        // With money to spare the purchase succeeds, and the same press that did nothing before
        // now works.
        UpgradeShop.dollars = 1e9f;
        typeof(UpgradeShop).GetMethod(buy).Invoke(GameObject.Find("Shop").GetComponent<UpgradeShop>(), null);
        Press(button);
        Assert.True(Active());

        // The shield is zeroed by hand so the Fortification row reads inactive after the duration,
        // like the timed abilities; the press after it shows that each ability works only once a
        // round.
        PlayerHealth.FortificationHealth = 0;
        Wait(abilities.abilityDuration);
        Assert.False(Active());
        Press(button);
        Assert.False(Active());

        // A death starts the abilities over, so one frame later the same press works again without
        // a new purchase.
        PlayerHealth.Health = 0;
        Wait(0.02f);
        Press(button);
        Assert.True(Active());
    }

    [Fact]
    public void AcidCostsOnePointEveryHalfSecondWithThePop()
    {
        // With health 5 and 2 s of acid, a point goes on the first frame together with the pop
        // effect and sound, none more by 0.42 s, and then one every half second; that makes four
        // hits in all, leaving 1.
        Wait(1);
        PlayerHealth.Health = 5;
        PlayerHealth.playerCorrosiveTimeRemaining = 2;
        Wait(0.02f);
        Assert.Equal(4, PlayerHealth.Health);
        Assert.True(health.balloonPop.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(GameObject.Find("Pop Sound").GetComponent<AudioSource>().isPlaying);
        Wait(0.4f);
        Assert.Equal(4, PlayerHealth.Health);
        Wait(2);
        Assert.Equal(1, PlayerHealth.Health);
    }

    [Fact]
    public void TheShieldTakesAcidBeforeHealth()
    {
        // The first acid hit takes the shield's single point instead of health and plays no pop;
        // the next hit, half a second later, costs health.
        Wait(1);
        PlayerHealth.FortificationHealth = 1;
        PlayerHealth.playerCorrosiveTimeRemaining = 1;
        Wait(0.02f);
        Assert.Equal(0, PlayerHealth.FortificationHealth);
        Assert.Equal(2, PlayerHealth.Health);
        Assert.False(health.balloonPop.GetComponent<ParticleSystem>().isPlaying);
        Wait(0.6f);
        Assert.Equal(1, PlayerHealth.Health);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void RegrowthAddsAPointEachOneOverRateSecondsFasterWithTheAmpUpToTheMaximum(bool amp, int healthAfterSixTenths)
    {
        // With the amp at multiplier 2 a point comes every 0.5 s instead of every 1 s at rate 1,
        // so 0.6 s gives 2 with it and 1 without; by 1.2 s both reach 2, and 3 s more show health
        // stays there.
        if (amp)
        {
            BloonAbilityController.regenAmpPurchased = true;
            BloonAbilityController.regenBoostMultiplier = 2;
            Press("RegrowAmp");
        }
        PlayerHealth.Health = 1;
        PlayerHealth.RegrowRatePerSec = 1;
        Wait(0.6f);
        Assert.Equal(healthAfterSixTenths, PlayerHealth.Health);
        Wait(0.6f);
        Assert.Equal(2, PlayerHealth.Health);
        Wait(3);
        Assert.Equal(2, PlayerHealth.Health);
    }

    [Fact]
    public void FortificationFillsTheShieldWhichGoesWhenUsedUp()
    {
        // The purchased fortification fills a 4-point shield at once; 2 s of acid, four hits at
        // half-second steps, use all of it without touching health, and the shield model then
        // hides.
        Wait(1);
        UpgradeShop.dollars = UpgradeShop.FortificationConsumableCost;
        GameObject.Find("Shop").GetComponent<UpgradeShop>().BuyFortificationConsumable();
        Press("Fortification");
        Assert.Equal(4, PlayerHealth.FortificationHealth);
        Wait(0.02f);
        Assert.True(health.NormalBloonFortification.activeSelf);

        PlayerHealth.playerCorrosiveTimeRemaining = 2;
        Wait(2);
        Assert.Equal(0, PlayerHealth.FortificationHealth);
        Assert.Equal(2, PlayerHealth.Health);
        Assert.False(health.NormalBloonFortification.activeSelf);
    }

    /// <summary>
    /// Thresholds: MOABHealth up to 100 shows the MOAB shield, 101 to 225 the BFB's and 226 or more
    /// the ZOMG's; with no MOAB health, a regrow rate above 0 picks the heart balloon's shield.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "NormalBloonFortification")]
    [InlineData(0, 1, "HeartBloonFortification")]
    [InlineData(100, 0, "MOABFortification")]
    [InlineData(101, 0, "BFBFortification")]
    [InlineData(226, 0, "ZOMGFortification")]
    public void TheShieldMatchesTheForm(int moabHealth, float regrowRate, string shield)
    {
        PlayerHealth.FortificationHealth = 1;
        PlayerHealth.MOABHealth = moabHealth;
        PlayerHealth.RegrowRatePerSec = regrowRate;
        Wait(0.02f);
        GameObject[] shields = { health.NormalBloonFortification, health.HeartBloonFortification, health.MOABFortification, health.BFBFortification, health.ZOMGFortification };
        Assert.Equal(shield, Assert.Single(shields, s => s.activeSelf).name);
    }

    [Fact]
    public void DeathCostsALifeAndRespawnsAtTheStartPointRestored()
    {
        // Half a second of walking takes the player away from the start, so the respawn at z = −10
        // is visible; the axis is zeroed before the death frame so nothing moves the player again.
        Input.SetAxis("Vertical", 1);
        Wait(0.5f);
        // MOABHealth is restored to MOABMaxHealth, 50, on respawn, and the acid timer and
        // used-this-round flags are set here to show what a death clears.
        PlayerHealth.MOABMaxHealth = 50;
        BloonAbilityController.speedBoostUsedThisRound = BloonAbilityController.regenAmpUsedThisRound = true;
        BloonAbilityController.fortificationUsedThisRound = BloonAbilityController.empUsedThisRound = true;
        PlayerHealth.playerCorrosiveTimeRemaining = 5;
        PlayerHealth.Health = 0;
        Input.SetAxis("Vertical", 0);
        Wait(0.02f);
        Assert.Equal(0, PlayerHealth.PlayerLives);
        Assert.Equal(-10f, position.z);
        Assert.Equal(-10f, GameObject.Find("3rdPersonCm").transform.position.z);
        Assert.Equal(0f, PlayerHealth.playerCorrosiveTimeRemaining);
        Assert.Equal(2, PlayerHealth.Health);
        Assert.Equal(50, PlayerHealth.MOABHealth);
        Assert.False(BloonAbilityController.speedBoostUsedThisRound || BloonAbilityController.regenAmpUsedThisRound
            || BloonAbilityController.fortificationUsedThisRound || BloonAbilityController.empUsedThisRound);
    }

    [Fact]
    public void TheGameEndsOnlyOnceLivesAreBelowZero()
    {
        // Lives start at 1 here: the first death takes them to 0 and play goes on, while the
        // second makes them negative, yet the end is seen only a frame later, with the reason
        // loss.
        PlayerHealth.Health = 0;
        Wait(0.1f);
        Assert.Equal(0, PlayerHealth.PlayerLives);
        Assert.False(RoundController.GameFinished);
        PlayerHealth.Health = 0;
        Wait(0.02f);
        Assert.False(RoundController.GameFinished);
        Wait(0.02f);
        Assert.True(RoundController.GameFinished);
        Assert.Equal("loss", RoundController.reasonForEnd);
    }

    /// <summary>
    /// Health 1 to 8 picks one colour each, and the pop shows the colour one layer down; ceramic
    /// health goes in bands of five, from broken 3 at 9–13 up to whole at 24, where the pop keeps
    /// the balloon's own material; a regrow rate above 0 swaps in the heart balloon.
    /// </summary>
    [Theory]
    [InlineData(1, "RedBloonMat", "BlueBloonMat")]
    [InlineData(2, "BlueBloonMat", "GreenBloonMat")]
    [InlineData(3, "GreenBloonMat", "YellowBloonMat")]
    [InlineData(4, "YellowBloonMat", "PinkBloonMat")]
    [InlineData(5, "PinkBloonMat", "BlackBloonMat")]
    [InlineData(6, "BlackBloonMat", "ZebraBloonMat")]
    [InlineData(7, "ZebraBloonMat", "RainbowBloonMat")]
    [InlineData(8, "RainbowBloonMat", "CeramicBroken3Mat")]
    [InlineData(9, "CeramicBroken3Mat", "CeramicBroken3Mat")]
    [InlineData(13, "CeramicBroken3Mat", "CeramicBroken3Mat")]
    [InlineData(14, "CeramicBroken2Mat", "CeramicBroken2Mat")]
    [InlineData(18, "CeramicBroken2Mat", "CeramicBroken2Mat")]
    [InlineData(19, "CeramicBroken1Mat", "CeramicBroken1Mat")]
    [InlineData(23, "CeramicBroken1Mat", "CeramicBroken1Mat")]
    [InlineData(24, "CeramicBloonMat", "CeramicBloonMat")]
    public void TheBalloonAndItsPopTakeTheColourOfTheirHealth(int healthPoints, string material, string popMaterial)
    {
        PlayerHealth.PlayerMaxHealth = PlayerHealth.Health = healthPoints;
        Wait(0.02f);
        Assert.Equal(material, MaterialOf(health.bloon));
        Assert.Equal(material, MaterialOf(health.heartBloon));
        Assert.Equal(popMaterial, health.balloonPop.GetComponent<ParticleSystemRenderer>().material.name);
        Assert.True(health.bloon.GetComponent<MeshRenderer>().enabled);

        PlayerHealth.RegrowRatePerSec = 1;
        Wait(0.02f);
        Assert.False(health.bloon.GetComponent<MeshRenderer>().enabled);
        Assert.True(health.heartBloon.GetComponent<MeshRenderer>().enabled);
    }

    /// <summary>
    /// The forms switch at 101 and 226, and the rows mark where the damage material changes: at 20,
    /// 40 and 60 for a MOAB, whole at 100; at 126, 151 and 176 for a BFB, whole at 225; at 276, 326
    /// and 376 for a ZOMG, whole from 426. While a form shows, both balloon renderers and the
    /// balloon's collider are off.
    /// </summary>
    [Theory]
    [InlineData(1, "moab", "moabDmg4mat")]
    [InlineData(19, "moab", "moabDmg4mat")]
    [InlineData(20, "moab", "moabDmg3mat")]
    [InlineData(40, "moab", "moabDmg2mat")]
    [InlineData(60, "moab", "moabDmg1mat")]
    [InlineData(100, "moab", "moabmat")]
    [InlineData(101, "bfb", "bfbDmg4mat")]
    [InlineData(126, "bfb", "bfbDmg3mat")]
    [InlineData(151, "bfb", "bfbDmg2mat")]
    [InlineData(176, "bfb", "bfbDmg1mat")]
    [InlineData(225, "bfb", "bfbmat")]
    [InlineData(226, "zomg", "zomgDmg4mat")]
    [InlineData(276, "zomg", "zomgDmg3mat")]
    [InlineData(326, "zomg", "zomgDmg2mat")]
    [InlineData(376, "zomg", "zomgDmg1mat")]
    [InlineData(426, "zomg", "zomgmat")]
    [InlineData(476, "zomg", "zomgmat")]
    public void MOABHealthShowsItsModelAndDamageInPlaceOfTheBalloon(int moabHealth, string model, string material)
    {
        PlayerHealth.MOABHealth = moabHealth;
        Wait(0.02f);
        GameObject[] models = { health.moab, health.bfb, health.zomg };
        GameObject shown = Assert.Single(models, m => m.activeSelf);
        Assert.Equal(model, shown.name);
        Assert.Equal(material, MaterialOf(shown));
        Assert.False(health.bloon.GetComponent<MeshRenderer>().enabled || health.heartBloon.GetComponent<MeshRenderer>().enabled);
        Assert.False(health.bloon.GetComponent<CapsuleCollider>().enabled);
    }
}
