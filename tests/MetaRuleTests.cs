/*
 * Checks the meta-game rules: energy, the extra-energy purchase, owned and active materials,
 * in-app purchases, the chosen language, when the rating dialog is due and when interstitial ads
 * show. Each test seeds PlayerPrefs, calls Start from GameTest and asserts on the game's
 * singletons, on the text from Look or on Log. Many tests call Start again to check that a change
 * was kept, and SeedDate writes past dates so that time rules are tested without waiting.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MetaRuleTests : GameTest
{
    /// <summary>
    /// Stores the UTC time secondsAgo back in the "R" format, which keeps whole seconds only; Save
    /// writes it, and anything set before it, to prefs.json.
    /// </summary>
    static void SeedDate(string key, double secondsAgo)
    {
        PlayerPrefs.SetString(key, DateTime.UtcNow.AddSeconds(-secondsAgo).ToString("R"));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Array.Find gives null when no material has that name.
    /// </summary>
    static MaterialInfo Material(string name)
    {
        return Array.Find(MaterialsData.Instance.Materials, m => m.name == name);
    }

    [Fact]
    public void EnergyIsSpentWhileThereIsEnoughRefundedAndPricedByTheMissingCount()
    {
        PlayerPrefs.SetInt("energyKey", 1);
        PlayerPrefs.Save();
        Start();
        EnergyController energy = EnergyController.Instance;

        Assert.True(energy.TryStartSinglePlayer());
        Assert.False(energy.TryStartMultiPlayer());
        Assert.Equal(0, energy.energy);
        // Single player spent the only energy, and multiplayer was refused at 0; the refill price
        // counts the 10 − 0 = 10 missing energies.
        Assert.Equal(10 * Consts.costRefillOneEnergy, energy.GetCostRefillEnergy());

        energy.ReturnEnergyForCancelMP();
        Assert.Equal(1, energy.energy);
        Assert.True(energy.TryStartMultiPlayer());
        Assert.Equal(0, energy.energy);
    }

    [Fact]
    public void EnergyRefillsOneEveryWaitUpToTheMaximumAndKeepsThePartOfAWaitPassed()
    {
        PlayerPrefs.SetInt("energyKey", 2);
        // From 2 energies, three whole waits add 3 to give 5, and the 100 s already passed in the
        // fourth wait are kept, so the next energy is about waitFillOneEnergySeconds − 100 away;
        // the range allows for "R" dropping the half second and for the test's own running time.
        SeedDate("lastEnergyDateKey", 3 * Consts.waitFillOneEnergySeconds + 100.5);
        Start();
        Assert.Equal(5, EnergyController.Instance.energy);
        Assert.InRange(EnergyController.Instance.GetSecondsToNextEnergy(), Consts.waitFillOneEnergySeconds - 102, Consts.waitFillOneEnergySeconds - 99);

        SeedDate("lastEnergyDateKey", 100 * Consts.waitFillOneEnergySeconds);
        Start();
        Assert.Equal(10, EnergyController.Instance.energy);

        // Spending from a full count starts a new wait from now, so after the restart 9 remain and
        // the next energy is almost a full wait away.
        Assert.True(EnergyController.Instance.TryStartSinglePlayer());
        Start();
        Assert.Equal(9, EnergyController.Instance.energy);
        Assert.InRange(EnergyController.Instance.GetSecondsToNextEnergy(), Consts.waitFillOneEnergySeconds - 2, Consts.waitFillOneEnergySeconds);
    }

    [Fact]
    public void AdditionalEnergyRaisesTheMaximumGivesFiveAndIsKept()
    {
        PlayerPrefs.SetInt("energyKey", 7);
        PlayerPrefs.Save();
        Start();
        // 7 plus the 5 given is 12, the maximum rises from 10 to 15, and the 3 missing energies
        // are priced at 3 × costRefillOneEnergy.
        EnergyController.Instance.BuyAdditionalEnergy();
        Assert.Equal(12, EnergyController.Instance.energy);
        Assert.Equal(15, EnergyController.Instance.maxEnergy);
        Assert.Equal(3 * Consts.costRefillOneEnergy, EnergyController.Instance.GetCostRefillEnergy());

        Start();
        Assert.Equal(15, EnergyController.Instance.maxEnergy);
        Assert.Contains("12/15", Look());
    }

    [Fact]
    public void MaterialsActivateOnePerTypeMarkOwnershipAndTheColourSchemeTintsEveryRoad()
    {
        PlayerPrefs.SetInt("RoadMaterial_5", 1);
        PlayerPrefs.Save();
        Start();
        MaterialsData data = MaterialsData.Instance;
        // RoadMaterial_1, the active road by default, counts as owned; the seeded RoadMaterial_5
        // is owned but inactive.
        Assert.Same(Material("RoadMaterial_1"), data.ActiveMaterialByType(MaterialType.RoadMaterialType));
        Assert.True(Material("RoadMaterial_1").isBought && Material("RoadMaterial_1").isActive);
        Assert.True(Material("RoadMaterial_5").isBought && !Material("RoadMaterial_5").isActive);
        Assert.False(Material("RoadMaterial_3").isBought);

        // Activating the unowned RoadMaterial_3 also marks it owned and deactivates
        // RoadMaterial_1, as only one material per type is active; ColorSchemeMaterial_4 likewise
        // replaces ColorSchemeMaterial_1 and tints the road materials.
        data.SetActiveMaterial(Material("RoadMaterial_3"));
        data.SetActiveMaterial(Material("ColorSchemeMaterial_4"));
        Assert.True(Material("RoadMaterial_3").isActive && Material("RoadMaterial_3").isBought);
        Assert.False(Material("RoadMaterial_1").isActive);
        Assert.False(Material("ColorSchemeMaterial_1").isActive);
        Assert.Equal(new Color(0.267f, 0.537f, 0.243f), Material("RoadMaterial_14").color);

        Start();
        Assert.Same(Material("RoadMaterial_3"), MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType));
        Assert.True(Material("RoadMaterial_3").isBought);
        Assert.True(Material("RoadMaterial_1").isBought && !Material("RoadMaterial_1").isActive);
        Assert.True(Material("ColorSchemeMaterial_4").isActive);
        foreach (MaterialInfo road in MaterialsData.Instance.MaterialsByType(MaterialType.RoadMaterialType))
        {
            Assert.Equal(new Color(0.267f, 0.537f, 0.243f), road.color);
        }
    }

    [Fact]
    public void PaidPurchasesGrantTheirProductAndFailedOnesNothing()
    {
        Start();
        Tap("EnergyButton");
        // Sets NextPurchasePaid before each tap so that the purchase succeeds, then returns the
        // shop's status text.
        Func<string, string> buy = button =>
        {
            UnityPurchasing.NextPurchasePaid = true;
            Tap(button);
            return scene.ui.shopPanel.statusText.text;
        };

        Assert.Equal("You bought 400 sparks!", buy("ShopBuySparks400Button"));
        Assert.Equal(400, AppData.Instance.sparkCount);
        Assert.False(AppData.Instance.isRemoveAds);
        Assert.Equal("You bought 800 sparks!", buy("ShopBuySparks800Button"));
        Assert.Equal(1200, AppData.Instance.sparkCount);
        Assert.True(AppData.Instance.isRemoveAds);
        Assert.Equal("You bought 5 more energies!", buy("ShopIncMaxEnergyButton"));
        Assert.Equal(15, EnergyController.Instance.maxEnergy);
        Tap("ColorSchemeMenuItemButton");
        Assert.Equal("You bought a new color scheme!", buy("ShopColorSchemeItemButton1"));
        Assert.Same(Material("ColorSchemeMaterial_9"), MaterialsData.Instance.ActiveMaterialByType(MaterialType.ColorSchemeMaterialType));
        Tap("HeroMenuItemButton");
        Assert.Equal("You bought new stars!", buy("ShopHeroItemButton2"));
        Assert.True(Material("HeroMaterial_8").isActive && Material("HeroMaterial_8").isBought);
        Assert.Contains("Sound event: buy_shop", Log);

        // This tap does not set NextPurchasePaid, and the test expects a failure: the error
        // message, HeroMaterial_7 still unowned and the waiting object hidden.
        Tap("ShopHeroItemButton1");
        Assert.Equal("Something went wrong. Please try again.", scene.ui.shopPanel.statusText.text);
        Assert.False(Material("HeroMaterial_7").isBought);
        Assert.False(scene.ui.shopPanel.waiting.activeSelf);

        scene.ui.shopPanel.statusText.text = "";
        Product unknown = new Product(new ProductDefinition("Unknown", ProductType.Consumable), new ProductMetadata("$0.99"));
        // An unknown product id is still reported as Complete, shows the error and grants nothing,
        // which leaves 1200 sparks.
        Assert.Equal(PurchaseProcessingResult.Complete, scene.ui.purchaser.ProcessPurchase(new PurchaseEventArgs(unknown)));
        Assert.Equal("Something went wrong. Please try again.", scene.ui.shopPanel.statusText.text);
        Assert.Equal(1200, AppData.Instance.sparkCount);
    }

    [Fact]
    public void TheLanguageChosenIsKeptOverTheDeviceCultureWhichIsUsedWhenSupported()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Start();
            // German is expected to fall back to English, while the Russian culture tried next
            // gives Russian labels.
            Assert.Contains("WelcomePanel: PLAY | RACE", Look());

            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Start();
            Assert.Contains("WelcomePanel: ИГРАТЬ | ГОНКА", Look());
            Tap("OptionsButton");
            Tap("OptionsItalianButton");

            Start();
            Assert.Contains("WelcomePanel: GIOCA | GARA", Look());
        }
        finally
        {
            // Puts the thread's UI culture back so that later tests do not run under ru-RU.
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void RatingIsDueAfterFiveGamesAndThreeMinutesUnlessCancelledOrPutOff()
    {
        Func<int, double, bool> canShow = (games, launchedAgo) =>
        {
            PlayerPrefs.SetInt("gamesPlayedCountKey", games);
            SeedDate("firstLaunchKey", launchedAgo);
            Start();
            return RateAppController.Instance.CanShowRateAppDialog();
        };

        // The first Start stores firstLaunchKey, and the second must read the same moment back;
        // Convert.ToDateTime turns the "R" string into local time, hence ToUniversalTime.
        Start();
        string firstLaunch = PlayerPrefs.GetString("firstLaunchKey");
        Start();
        Assert.Equal(Convert.ToDateTime(firstLaunch).ToUniversalTime(), AppData.Instance.firstLaunchDateTime);

        // 5 games and 200 s qualify; 4 games do not, nor does 170 s, which is under three minutes.
        Assert.True(canShow(5, 200));
        Assert.False(canShow(4, 200));
        Assert.False(canShow(5, 170));

        // A reminder set 100 s ago still blocks the dialog an hour after launch; one set 200 s ago
        // no longer does.
        SeedDate("rateAppRemindDateKey", 100);
        Assert.False(canShow(5, 3600));
        SeedDate("rateAppRemindDateKey", 200);
        Assert.True(canShow(5, 3600));

        scene.ui.ShowRateApp();
        player.Wait(0.1f);
        Tap("RateAppCancelButton");
        Assert.False(canShow(5, 3600));
    }

    [Fact]
    public void InterstitialWaitsForFiveGamesAndNinetySecondsAndNoAdShowsOnceRemoved()
    {
        Start();
        AdMobController ads = AdMobController.Instance;
        Func<int> shown = () => Regex.Matches(Log, "Ad: interstitial shown").Count;

        // Each round waits past adsWaitForNextInSeconds; adsWaitForGamesCount − 1 tries then show
        // nothing, and the next try shows the ad.
        for (int round = 1; round <= 2; round++)
        {
            player.Wait(Consts.adsWaitForNextInSeconds + 1);
            for (int game = 1; game < Consts.adsWaitForGamesCount; game++) ads.TryShowInterstitialAd();
            Assert.Equal(round - 1, shown());
            ads.TryShowInterstitialAd();
            Assert.Equal(round, shown());
        }

        // Counting the games again without the wait shows nothing; after the wait, a single try
        // shows the third ad.
        for (int game = 0; game < Consts.adsWaitForGamesCount; game++) ads.TryShowInterstitialAd();
        Assert.Equal(2, shown());
        player.Wait(Consts.adsWaitForNextInSeconds + 1);
        ads.TryShowInterstitialAd();
        Assert.Equal(3, shown());

        // Once ads are removed, neither an interstitial nor the banner shows, even though the
        // games and time are met.
        AppData.Instance.isRemoveAds = true;
        player.Wait(Consts.adsWaitForNextInSeconds + 1);
        for (int game = 0; game < Consts.adsWaitForGamesCount; game++) ads.TryShowInterstitialAd();
        ads.ShowBanner();
        Assert.Equal(3, shown());
        Assert.DoesNotContain("banner shown", Log);
    }
}
