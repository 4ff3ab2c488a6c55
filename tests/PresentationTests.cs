using System;
using System.Collections.Generic;
using Core.EventSystem;
using Data;
using Data.Estate;
using Data.PlayerProfile;
using Logic.Estate;
using Logic.Estate.Events;
using Logic.PlayerProfile;
using Logic.ResolveEvents.Events;
using Presentation.Facades;
using Presentation.Helpers;
using UnityEngine;
using UnityEngine.UI;
using View.UI;
using View.UI.Base;
using View.UI.Windows;
using Xunit;

public class PresentationTests
{
    private static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject Item(GameObject parent, string alias, params System.Type[] components)
    {
        var go = Child(parent, alias, components);
        go.AddComponent<UIGenericViewItem>().alias = alias;
        return go;
    }

    private static T Window<T>(GameObject root, string name) where T : Component
    {
        var go = Child(root, name, typeof(RectTransform));
        go.AddComponent<UIGenericView>();
        return go.AddComponent<T>();
    }

    /// <summary>The "_GUIRoot" the presenters look up, awake once its windows are set.</summary>
    private static GUIRoot MakeGui(Action<GUIRoot, GameObject> addWindows)
    {
        EngineHost.RegisterResource("UI/GUICollections", ScriptableObject.CreateInstance<GUICollections>());
        var rootGo = new GameObject("_GUIRoot");
        rootGo.SetActive(false);
        var root = rootGo.AddComponent<GUIRoot>();
        addWindows(root, rootGo);
        rootGo.SetActive(true);
        return root;
    }

    private static T CostWindow<T>(GameObject root, string name, Action<T, GameObject> setPrefab) where T : Component
    {
        var wnd = Window<T>(root, name);
        var prefab = new GameObject("CostItem", typeof(RectTransform), typeof(Image), typeof(UIGenericView));
        prefab.SetActive(false);
        Item(prefab, "icon", typeof(Image));
        Item(prefab, "count", typeof(Text));
        prefab.AddComponent<CostViewItem>();
        setPrefab(wnd, prefab);
        Item(wnd.gameObject, "costList", typeof(RectTransform));
        return wnd;
    }

    private static ConfirmWindow ConfirmWnd(GameObject root)
    {
        var wnd = Window<ConfirmWindow>(root, "Confirm");
        Item(wnd.gameObject, "title", typeof(Text));
        Item(wnd.gameObject, "message", typeof(Text));
        Item(wnd.gameObject, "btnConfirm", typeof(Button));
        return wnd;
    }

    /// <summary>
    /// The profile logic with these coins and stored resources, and its presentation, which the
    /// bridge binds to it.
    /// </summary>
    private static PresentationPlayerProfile MakeProfile(GameObject presentation, int coins, ResourceType resource, int stored)
    {
        var logic = new GameObject("Core").AddComponent<LogicPlayerProfile>();
        var storage = new StorageData();
        storage.resources[resource] = stored;
        logic.Deserialize(new PlayerProfilePersistentData { data = new PlayerProfileData { coins = coins }, storageData = storage });
        var profile = presentation.AddComponent<PresentationPlayerProfile>();
        EngineHost.Step(0.1f);
        return profile;
    }

    [Fact]
    public void BuyWithResourcesShowsThePremiumPriceOfTheMissingCoinsAndResources()
    {
        EngineHost.Reset();
        BuyWithResourcesView buy = null;
        GUIRoot gui = MakeGui((r, go) =>
        {
            r.buyWithResources = buy = CostWindow<BuyWithResourcesView>(go, "BuyWithResources", (w, p) => w.costItemPrefab = p);
            Item(buy.gameObject, "priceTotal", typeof(Text));
            Item(buy.gameObject, "extraPrice");
            Item(buy.gameObject, "btnBuy", typeof(Button));
        });
        var profile = MakeProfile(new GameObject("Presentation"), 10, ResourceType.Sport_01, 2);
        var cost = new Cost(Cost.CostType.ResourcesAndCoins, 50);
        cost.AddResource(ResourceType.Sport_01, 5);
        cost.AddResource(ResourceType.Sport_02, 1);
        bool bought = false;

        Assert.Same(buy, PresentationBuyHelper.BuyWithResources(gui, profile, cost, () => bought = true));

        int expected = Cost.CoinsToFitBucks(40) + 3 * Cost.RecourcePriceInFitbucks(ResourceType.Sport_01) + Cost.RecourcePriceInFitbucks(ResourceType.Sport_02);
        Assert.True(expected > 0);
        Assert.True(buy.isVisible);
        Assert.Equal(expected.ToString(), buy.genericView.GetComponent<Text>("priceTotal").text);
        Assert.True(buy.genericView.GetTransform("extraPrice").gameObject.activeSelf);
        Assert.Equal(2, buy.costView.Count);
        buy.genericView.GetComponent<Button>("btnBuy").onClick.Invoke();
        Assert.True(bought);
    }

    [Fact]
    public void BuyWithResourcesCountsCoinsOnlyForACostWithCoinsAndRefusesOtherCosts()
    {
        EngineHost.Reset();
        BuyWithResourcesView buy = null;
        GUIRoot gui = MakeGui((r, go) =>
        {
            r.buyWithResources = buy = CostWindow<BuyWithResourcesView>(go, "BuyWithResources", (w, p) => w.costItemPrefab = p);
            Item(buy.gameObject, "priceTotal", typeof(Text));
            Item(buy.gameObject, "extraPrice");
            Item(buy.gameObject, "btnBuy", typeof(Button));
        });
        var profile = MakeProfile(new GameObject("Presentation"), 0, ResourceType.Sport_01, 5);
        var cost = new Cost(Cost.CostType.ResourcesOnly, 0);
        cost.AddResource(ResourceType.Sport_01, 5);

        PresentationBuyHelper.BuyWithResources(gui, profile, cost, () => { });
        Assert.Equal("0", buy.genericView.GetComponent<Text>("priceTotal").text);
        Assert.False(buy.genericView.GetTransform("extraPrice").gameObject.activeSelf);

        buy.Hide();
        Assert.Null(PresentationBuyHelper.BuyWithResources(gui, profile, new Cost(Cost.CostType.BucksOnly, 5), () => { }));
        Assert.False(buy.isVisible);
    }

    [Fact]
    public void ResourceHintOfACostListShowsItsNameAndDescriptionInTheTooltip()
    {
        EngineHost.Reset();
        BuyWithResourcesView buy = null;
        TooltipView tooltip = null;
        MakeGui((r, go) =>
        {
            r.buyWithResources = buy = CostWindow<BuyWithResourcesView>(go, "BuyWithResources", (w, p) => w.costItemPrefab = p);
            r.gymUnlock = CostWindow<GymUnlockView>(go, "GymUnlock", (w, p) => w.costItemPrefab = p);
            var tip = Child(go, "Tooltip", typeof(RectTransform), typeof(UIGenericView));
            Item(tip, "title", typeof(Text));
            Item(tip, "description", typeof(Text));
            r.tooltip = tooltip = tip.AddComponent<TooltipView>();
        });
        var presenter = new GameObject("Presentation").AddComponent<TooltipPresenter>();
        EngineHost.Step(0.1f);
        ResourceInfo info = Array.Find(DataTables.instance.resourcesInfo, i => i.resourceId == ResourceType.Sport_01);
        var anchor = new GameObject("Anchor", typeof(RectTransform)).GetComponent<RectTransform>();

        var cost = new Cost(Cost.CostType.ResourcesOnly, 0);
        cost.AddResource(ResourceType.Sport_01, 1);
        buy.costView.mediator.SetView(cost, null);
        buy.Show();
        EngineHost.Step(0.1f);
        buy.costView[0].GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        EngineHost.RunSeconds(0.3f);

        Assert.True(tooltip.gameObject.activeSelf);
        Assert.Equal(Loc.Get(info.resourceNameLocId), tooltip.genericView.GetComponent<Text>("title").text);
        Assert.Equal(Loc.Get(info.resourceDescriptiontLocId), tooltip.genericView.GetComponent<Text>("description").text);

        presenter.Hide();
        presenter.ShowTooltipForResourceNear(ResourceType.None, anchor);
        Assert.False(tooltip.gameObject.activeSelf);
    }

    [Fact]
    public void StorageFullWarningAsksFirstThenOpensTheShopWhereStorageIsBought()
    {
        EngineHost.Reset();
        ConfirmWindow confirm = null;
        ShopUltimateView shop = null;
        MakeGui((r, go) =>
        {
            r.confirmWnd = confirm = ConfirmWnd(go);
            r.shopUltimate = shop = Window<ShopUltimateView>(go, "ShopUltimate");
            Item(shop.gameObject, "items");
        });
        var presentation = new GameObject("Presentation");
        MakeProfile(presentation, 0, ResourceType.Sport_01, 0);
        presentation.AddComponent<PresentationResolve>();
        EngineHost.Step(0.1f);

        StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
        Assert.True(confirm.isVisible);
        Assert.False(shop.isVisible);
        Assert.Equal(Loc.Get("storageIsFullHeader"), confirm.genericView.GetComponent<Text>("title").text);

        confirm.genericView.GetComponent<Button>("btnConfirm").onClick.Invoke();
        Assert.True(shop.isVisible);

        shop.Hide();
        StaticEvent<StorageIsFull.Delegate, bool>.Send(false);
        Assert.True(shop.isVisible);
        Assert.False(confirm.isVisible);
    }

    [Fact]
    public void EquipmentSelectionOfTheLogicReachesTheEquipmentListeners()
    {
        EngineHost.Reset();
        var manager = new GameObject("Presentation").AddComponent<PresentationEquipmentManager>();
        EngineHost.Step(0.1f);
        var events = new List<string>();
        manager.onEquipmentSelected += (id, info) => events.Add("selected " + id + " " + info.id);
        manager.onEquipmentDeselected += id => events.Add("deselected " + id);
        var equipment = new Equipment(null, new EquipmentData { id = 7 });

        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, true);
        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, false);

        Assert.Equal(new[] { "selected 7 7", "deselected 7" }, events);

        UnityEngine.Object.Destroy(manager.gameObject);
        EngineHost.Step(0.1f);
        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, true);
        Assert.Equal(2, events.Count);
    }
}
