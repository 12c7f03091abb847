/*
 * Drives the shop from a chosen save: each test boots with a save string, opens the shop and
 * clicks skin panels. It then checks price labels, the seed counter, PlayerSaveData and the saved
 * text. A label shows the price while a skin is unowned and "Equip" once it is owned. It is hidden
 * on the equipped skin. The first click on a panel buys or grants the skin; a second click equips
 * it. Saves are strings of "key,value;" records.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    const string Shop = "Main.Shop/";

    // Launches on a phone whose cloud save holds the given text, and opens the shop.
    static void OpenShopWithSave(string save)
    {
        Play.BootWithSave(save);
        Play.Click("Main.Title/Shop");
        // Fails the test if the shop state isn't reached within two seconds.
        Assert.True(Play.Until(() => Play.InState("Main.Shop"), 2f));
    }

    static bool PriceShown(string skin)
    {
        // Checks whether the Price label is active; it is false for the equipped skin.
        return Play.Find(Shop + "Skin " + skin + "/Price").gameObject.activeSelf;
    }

    [Fact]
    public void Shop_BuyGoldWithSeedsEquipItAndPlayWithItsDamage()
    {
        OpenShopWithSave("softCurrency,200;");
        // 200 seeds minus the 150 price leaves 50 after the first click.
        Assert.Equal("150", Play.Text(Shop + "Skin Gold/Price"));

        Play.Click(Shop + "Skin Gold/Panel");
        Assert.Equal("50", Play.Text(Shop + "Seeds"));
        Assert.Equal("Equip", Play.Text(Shop + "Skin Gold/Price"));
        Play.Click(Shop + "Skin Gold/Panel");
        Assert.False(PriceShown("Gold"));
        Assert.True(PriceShown("Default"));
        // Equipping writes currency and the selected skin side by side in the save.
        Assert.Contains("softCurrency,50;currentSelectedSkin,Gold;", Play.SavedText());
        Assert.Contains("boughtItemIds,Gold;", Play.SavedText());

        Play.Click(Shop + "Close");
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 2f));
        Play.StartStage("Jungle 1");
        Play.ThrowAtBoss();
        Play.Frames(1.5f);
        // With Gold equipped one throw takes the life bar from 0 to 20/100, twice the default
        // first hit of 10.
        Assert.Equal("20/100", Play.Text("Main.Ingame - HUD/LifeBar/Text"));
    }

    [Theory]
    [InlineData(149, false)]
    [InlineData(150, true)]
    public void Shop_GoldIsBoughtOnlyWithEnoughSeeds(int seeds, bool bought)
    {
        // 149 is one seed short of the 150 price; at exactly 150 the purchase goes through and
        // leaves 0.
        OpenShopWithSave("softCurrency," + seeds + ";");
        Play.Click(Shop + "Skin Gold/Panel");
        Assert.Equal(bought ? "0" : "149", Play.Text(Shop + "Seeds"));
        Assert.Equal(bought ? "Equip" : "150", Play.Text(Shop + "Skin Gold/Price"));
        Assert.Equal(bought, PlayerSaveData.instance.boughtItemIds.Contains("Gold"));
        // Buying alone never equips.
        Assert.Equal("Default", PlayerSaveData.instance.currentSelectedSkin);
    }

    [Fact]
    public void Shop_VisitPageSkinIsGrantedOpensThePageThenEquips()
    {
        OpenShopWithSave("softCurrency,0;");
        // Before it is granted, the Fan skin shows no price label at all.
        Assert.False(PriceShown("Fan"));
        Play.Click(Shop + "Skin Fan/Panel");
        // The first click opens the page once and grants the skin without spending seeds or
        // equipping it.
        Assert.Single(Application.openedURLs, u => u.Contains("facebook.com"));
        Assert.Equal("0", Play.Text(Shop + "Seeds"));
        Assert.Contains("boughtItemIds,Fan;", Play.SavedText());
        Assert.Equal("Default", PlayerSaveData.instance.currentSelectedSkin);

        Play.Click(Shop + "Skin Fan/Panel");
        // The second click equips without opening the page again, so the list still holds one URL.
        Assert.Single(Application.openedURLs);
        Assert.Contains("currentSelectedSkin,Fan;", Play.SavedText());
    }

    [Fact]
    public void Shop_OwnedSkinsShowEquipAndTheFreeDefaultEquipsAgain()
    {
        // Gold is owned and equipped; Default needs no purchase record.
        OpenShopWithSave("softCurrency,0;currentSelectedSkin,Gold;boughtItemIds,Gold;");
        // The equipped skin hides its label; the other owned one offers "Equip".
        Assert.False(PriceShown("Gold"));
        Assert.True(PriceShown("Default"));
        Assert.Equal("Equip", Play.Text(Shop + "Skin Default/Price"));

        Play.Click(Shop + "Skin Default/Panel");
        Assert.False(PriceShown("Default"));
        Assert.True(PriceShown("Gold"));
        Assert.Equal("Equip", Play.Text(Shop + "Skin Gold/Price"));
        // Switching back to Default costs nothing.
        Assert.Equal(0, PlayerSaveData.instance.currency);
        Assert.Contains("currentSelectedSkin,Default;", Play.SavedText());
    }
}
