/*
 * Checks that presentation components turn logic state and events into window content, selection
 * callbacks and confirmations. Most facts build their scene by hand. MakeGui registers the GUI
 * collections asset and a GUI root whose windows are made of named child items. MakeProfile
 * deserializes a logic profile and steps a frame so its presentation binds to it. BuildMainGame
 * assembles a core, a club room and a presentation object while they are inactive, then activates
 * them so their set-up runs together. Logic reaches presentation through StaticEvent sends, which
 * a presenter only receives after a frame has let it start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Core;
using Core.EventSystem;
using Data;
using Data.Estate;
using Data.Person;
using Data.PlayerProfile;
using Data.Room;
using Logic.Core;
using Logic.Estate;
using Logic.Estate.Events;
using Logic.Persons;
using Logic.Persons.Facade;
using Logic.PlayerProfile;
using Logic.Rooms;
using Logic.ResolveEvents.Events;
using Presentation.Facades;
using Presentation.Helpers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View;
using View.Actors;
using View.Actors.Setup;
using View.AnimatorHelpers;
using View.NavigationHelpers;
using View.Rooms;
using View.UI;
using View.UI.Base;
using View.UI.Windows;
using Xunit;
using static Example.Scenes;
using static TestHost;

/// <summary>
/// The views find their elements by the names passed to Item, so names such as "priceTotal" and
/// "btnBuy" must match what the views read.
/// </summary>
public class PresentationTests
{
    /// <summary>The "_GUIRoot" the presenters look up, awake once its windows are set.</summary>
    private static GUIRoot MakeGui(Action<GUIRoot, GameObject> addWindows)
    {
        // The collections asset is set up before the GUI root, so it is in place when the root
        // wakes.
        Collections();
        return GuiRoot(addWindows);
    }

    /// <summary>The GUI collections asset (the one already loaded, if any) with empty icon lists.</summary>
    private static GUICollections Collections()
    {
        // Registering does not replace an instance already loaded, which is why the icon lists are
        // only filled in where they are missing.
        EngineHost.RegisterResource("UI/GUICollections", ScriptableObject.CreateInstance<GUICollections>());
        var collections = Core.Assets.SingletonResource<GUICollections>.instance;
        var sprites = ScriptableObject.CreateInstance<CustomAssets.Lists.SpritesList>();
        // The exercise and state icon lists exist but hold no sprites.
        sprites.array = new Sprite[0];
        collections.exerciseSpritesList = collections.exerciseSpritesList ?? sprites;
        collections.stateSpritesList = collections.stateSpritesList ?? sprites;
        return collections;
    }

    /// <summary>
    /// Adds a window with an inactive cost item prefab, made of an icon image and a count text,
    /// plus a "costList" child. setPrefab stores the prefab in the field of the concrete window
    /// type.
    /// </summary>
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

    /// <summary>
    /// The out parameter hands back the window made inside the lambda, which MakeGui has run by the
    /// time it returns.
    /// </summary>
    private static GUIRoot BuyWithResourcesGui(out BuyWithResourcesView buy)
    {
        BuyWithResourcesView window = null;
        GUIRoot gui = MakeGui((r, go) =>
        {
            r.buyWithResources = window = CostWindow<BuyWithResourcesView>(go, "BuyWithResources", (w, p) => w.costItemPrefab = p);
            Item(window.gameObject, "priceTotal", typeof(Text));
            Item(window.gameObject, "extraPrice");
            Item(window.gameObject, "btnBuy", typeof(Button));
        });
        buy = window;
        return gui;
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
        // The logic sits on an object named "Core", and the step after adding the presentation
        // lets the bridge bind the two.
        var logic = new GameObject("Core").AddComponent<LogicPlayerProfile>();
        var storage = new StorageData();
        storage.resources[resource] = stored;
        // Only the coins and the stock of one resource are set; everything else keeps the data
        // defaults.
        logic.Deserialize(new PlayerProfilePersistentData { data = new PlayerProfileData { coins = coins }, storageData = storage });
        var profile = presentation.AddComponent<PresentationPlayerProfile>();
        EngineHost.Step(0.1f);
        return profile;
    }

    [Fact]
    public void BuyWithResourcesInTheProgramShowsThePremiumPriceOfWhatIsMissingAndTooltipsOfItsResources()
    {
        // This fact runs the program's whole main game instead of a hand-built scene.
        IGameCore core = StartMainGame();
        GUIRoot gui = GUIRoot.instance;
        var profile = GameObject.Find("Presentation").GetComponent<PresentationPlayerProfile>();
        // Two Sport_01 are stocked, so 3 of the 5 required are missing. No Sport_02 is stocked, so
        // 1 is missing.
        core.playerProfile.AddResource(ResourceType.Sport_01, 2, new Core.Analytics.Analytics.MoneyInfo("Test", "stock"));
        // The cost asks for 40 coins more than the player holds, so exactly 40 coins are missing.
        var cost = new Cost(Cost.CostType.ResourcesAndCoins, profile.coins + 40);
        cost.AddResource(ResourceType.Sport_01, 5);
        cost.AddResource(ResourceType.Sport_02, 1);
        bool bought = false;

        BuyWithResourcesView buy = PresentationBuyHelper.BuyWithResources(gui, profile, cost, () => bought = true);

        // Expected premium price: 40 missing coins converted to bucks, plus 3 missing Sport_01 (5
        // required, 2 held) and 1 missing Sport_02, each at its unit price.
        int expected = Cost.CoinsToFitBucks(40) + 3 * Cost.RecourcePriceInFitbucks(ResourceType.Sport_01) + Cost.RecourcePriceInFitbucks(ResourceType.Sport_02);
        // Guards against a price table of zeros, which would let the equality below pass
        // trivially.
        Assert.True(expected > 0);
        Assert.Same(gui.buyWithResources, buy);
        Assert.True(buy.isVisible);
        Assert.Equal(expected.ToString(), buy.genericView.GetComponent<Text>("priceTotal").text);
        // extraPrice shows because something is missing. The next fact shows it hidden when
        // nothing is.
        Assert.True(buy.genericView.GetTransform("extraPrice").gameObject.activeSelf);
        // There is one cost item per resource in the cost, and the coins get no item.
        Assert.Equal(2, buy.costView.Count);

        // Holding a resource of the cost list shows its name and description in the tooltip.
        EngineHost.Step(0.1f);
        // Pressing the first cost item's trigger and running 0.3 s of frames counts as holding it.
        // The first item is Sport_01, the resource added first.
        buy.costView[0].GetComponentInChildren<EventTrigger>().OnPointerDown(new PointerEventData());
        EngineHost.RunSeconds(0.3f);
        // The expected tooltip texts are the localized name and description from Sport_01's data
        // table entry.
        ResourceInfo info = Array.Find(DataTables.instance.resourcesInfo, i => i.resourceId == ResourceType.Sport_01);
        Assert.True(gui.tooltip.gameObject.activeSelf);
        Assert.Equal(Loc.Get(info.resourceNameLocId), gui.tooltip.genericView.GetComponent<Text>("title").text);
        Assert.Equal(Loc.Get(info.resourceDescriptiontLocId), gui.tooltip.genericView.GetComponent<Text>("description").text);
        // A resource with no info shows nothing.
        var tooltips = GameObject.Find("Presentation").GetComponent<TooltipPresenter>();
        // The tooltip is hidden first, so the check below shows that the None request did not open
        // it.
        tooltips.Hide();
        tooltips.ShowTooltipForResourceNear(ResourceType.None, buy.transform as RectTransform);
        Assert.False(gui.tooltip.gameObject.activeSelf);

        // The buy button runs the callback given to BuyWithResources.
        buy.genericView.GetComponent<Button>("btnBuy").onClick.Invoke();
        Assert.True(bought);
    }

    [Fact]
    public void BuyWithResourcesCountsCoinsOnlyForACostWithCoinsAndRefusesOtherCosts()
    {
        EngineHost.Reset();
        BuyWithResourcesView buy;
        GUIRoot gui = BuyWithResourcesGui(out buy);
        // With 0 coins and 5 Sport_01 in stock, the cost of 5 Sport_01 is fully covered.
        var profile = MakeProfile(new GameObject("Presentation"), 0, ResourceType.Sport_01, 5);
        var cost = new Cost(Cost.CostType.ResourcesOnly, 0);
        cost.AddResource(ResourceType.Sport_01, 5);

        PresentationBuyHelper.BuyWithResources(gui, profile, cost, () => { });
        // Nothing is missing, so the premium price is 0 and extraPrice stays hidden.
        Assert.Equal("0", buy.genericView.GetComponent<Text>("priceTotal").text);
        Assert.False(buy.genericView.GetTransform("extraPrice").gameObject.activeSelf);

        buy.Hide();
        // A bucks-only cost is refused: the helper returns null, and the window hidden just before
        // stays hidden.
        Assert.Null(PresentationBuyHelper.BuyWithResources(gui, profile, new Cost(Cost.CostType.BucksOnly, 5), () => { }));
        Assert.False(buy.isVisible);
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
        // This frame lets the resolve presentation start, so it receives the StorageIsFull sends
        // below.
        EngineHost.Step(0.1f);

        // With true, a confirmation headed storageIsFullHeader shows first, and the shop stays
        // closed until the player confirms.
        StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
        Assert.True(confirm.isVisible);
        Assert.False(shop.isVisible);
        Assert.Equal(Loc.Get("storageIsFullHeader"), confirm.genericView.GetComponent<Text>("title").text);

        confirm.genericView.GetComponent<Button>("btnConfirm").onClick.Invoke();
        Assert.True(shop.isVisible);

        shop.Hide();
        // With false, the shop opens at once and no confirmation appears.
        StaticEvent<StorageIsFull.Delegate, bool>.Send(false);
        Assert.True(shop.isVisible);
        Assert.False(confirm.isVisible);
    }

    [Fact]
    public void EquipmentSelectionOfTheLogicReachesTheEquipmentListeners()
    {
        EngineHost.Reset();
        var manager = new GameObject("Presentation").AddComponent<PresentationEquipmentManager>();
        // This frame lets the manager subscribe before any event is sent.
        EngineHost.Step(0.1f);
        var events = new List<string>();
        manager.onEquipmentSelected += (id, info) => events.Add("selected " + id + " " + info.id);
        manager.onEquipmentDeselected += id => events.Add("deselected " + id);
        // The equipment id is 7, and the listener gets it both as its argument and in the
        // equipment info.
        var equipment = new Equipment(null, new EquipmentData { id = 7 });

        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, true);
        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, false);

        Assert.Equal(new[] { "selected 7 7", "deselected 7" }, events);

        // After the manager is destroyed and a frame has passed, a further send adds no event.
        UnityEngine.Object.Destroy(manager.gameObject);
        EngineHost.Step(0.1f);
        StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(equipment, true);
        Assert.Equal(2, events.Count);
    }

    /// <summary>
    /// A minimal room description that RoomView.Init takes for the club room.
    /// </summary>
    private class RoomInfo : IRoomSetupDataInfo
    {
        public string name { get; set; }
        public RoomType roomType { get; set; }
    }

    /// <summary>
    /// Writes a non-public field declared on the target's direct base class. A field declared on
    /// the type itself or further up is not found by this lookup.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        target.GetType().BaseType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The main game as the host builds it: the core with the person manager, a club room view,
    /// and the presentation object with the character, equipment and club presentations, whose
    /// characters are plain visitor actors.
    /// </summary>
    private static PresentationCharacterManager BuildMainGame(out LogicPersonManagerGame persons)
    {
        EngineHost.Reset();
        // Each build gets a new temporary persistent data folder, so no files from an earlier run
        // are in it.
        EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "h7a-" + Guid.NewGuid().ToString("N"));
        new GameObject("PersistentCore").AddComponent<PersistentCore>();
        new GameObject("Sound").AddComponent<Sound>();
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";

        var core = new GameObject("Core");
        // Core stays inactive until all its logic components are added, so their Awake calls
        // happen together when it is activated after the presentation is built.
        core.SetActive(false);
        core.AddComponent<LogicPlayerProfile>();
        core.AddComponent<LogicEquipmentManager>();
        // Club is the only room, and the visitor is created in it.
        core.AddComponent<LogicRoomManager>().rooms = new[] { new RoomSetup { name = "Club", roomType = RoomType.Club } };
        persons = core.AddComponent<LogicPersonManagerGame>();
        core.AddComponent<Logic.Quests.Facade.LogicQuests>();
        core.AddComponent<GameCoreGame>();

        var roomsRoot = new GameObject("Rooms");
        var room = Child(roomsRoot, "ClubRoom").AddComponent<RoomView>();
        // visitor_lobby is the zone the visitor is created in.
        room.zones = new[] { new RoomView.Zone { name = "visitor_lobby", size = new Vector3(4, 0, 4) } };
        room.Init(new RoomInfo { name = "Club", roomType = RoomType.Club });

        var mesh = new GameObject("Mesh");
        mesh.SetActive(false);
        mesh.AddComponent<SkinnedMeshRenderer>();
        var meshes = ScriptableObject.CreateInstance<CustomAssets.Lists.GameObjectsList>();
        // All 32 entries of the appearance list are the same inactive object with a
        // SkinnedMeshRenderer.
        meshes.array = new GameObject[32];
        for (int i = 0; i < meshes.array.Length; i++)
            meshes.array[i] = mesh;
        // One body part entry per PartType value, each using that mesh list.
        int partTypes = Enum.GetValues(typeof(PersonAppearance.BodyPart.PartType)).Length;
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The visitor prefab carries navigation, an animator and the visitor actor. Its inactive
        // Prefabs parent keeps it from running as a live scene object.
        var prefab = Child(prefabs, "Visitor", typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(NavigationController), typeof(Animator), typeof(AnimationCompleteRouter));
        prefab.AddComponent<CharacterVisitorActor>();
        var csd = new CharacterSetupData
        {
            characterTypeKey = new CharacterTypeKey(),
            characterPrefab = prefab,
            animationsSetup = new CharacterSetupData.AnimationsSetupData[0],
            bodyParts = new CharacterSetupData.BodyPart[partTypes]
        };
        for (int i = 0; i < partTypes; i++)
            csd.bodyParts[i] = new CharacterSetupData.BodyPart { appearanceSets = new[] { meshes } };
        var setup = ScriptableObject.CreateInstance<CharactersSetupDataSet>();
        setup.charactersSetupData = new[] { csd };

        Collections();
        var icon = Child(prefabs, "Icon", typeof(UIGenericView));
        Item(icon, "icon", typeof(Image));
        var iconPrefab = icon.AddComponent<View.UI.OverheadUI.SingleActionIcon>();

        var presentation = new GameObject("Presentation");
        presentation.SetActive(false);
        presentation.AddComponent<PresentationQuests>();
        presentation.AddComponent<PresentationClub>().roomsRoot = roomsRoot.transform;
        presentation.AddComponent<PresentationEquipmentManager>();
        var characters = presentation.AddComponent<PresentationCharacterManager>();
        // These fields are non-public on the character manager's base class, so SetField writes
        // them.
        SetField(characters, "charactersSetupDataSet", setup);
        SetField(characters, "actorSettings", new View.Actors.Settings.CharacterActorSettings());
        SetField(characters, "characterOverheadIconPrefab", iconPrefab);

        core.SetActive(true);
        presentation.SetActive(true);
        EngineHost.Step(0.1f);
        // Two frames after activation let start-up and the first updates run.
        EngineHost.Step(0.1f);
        return characters;
    }

    [Fact]
    public void ClickedVisitorIsSelectedThroughTheLogicReportedUntilDeselectedAndKicked()
    {
        var characters = BuildMainGame(out var persons);
        // A fixed random seed makes the visitor behave the same on every run.
        UnityEngine.Random.InitState(3);
        var visitor = persons.CreateVisitor("Club", Person.EntranceMode.ImmediateEntrance, "visitor_lobby");
        // The visitor gets up to 300 frames, or 30 s, to enter and become idle.
        for (int i = 0; i < 300 && visitor.state != PersonState.Idle; i++)
            EngineHost.Step(0.1f);
        Assert.Equal(PersonState.Idle, visitor.state);
        var actor = characters.GetActor(visitor.id);
        Assert.NotNull(actor);
        var events = new List<string>();
        characters.onCharacterSelected += p => events.Add("selected " + p.id);
        characters.onCharacterDeselected += p => events.Add("deselected " + p.id);

        // A click on the actor goes through the logic: the person manager records the selection,
        // and the presentation reports the same id.
        actor.pointerClickEvent.Invoke(visitor.id, new PointerEventData());
        Assert.Equal(visitor.id, persons.selectedCharacterId);
        Assert.Equal(visitor.id, ((Presentation.Providers.ICharacterInteractionProvider)characters).selectedCharacterId);

        characters.DeselectCharacter(visitor.id);
        // Deselecting resets the selection to PersonData.InvalidId and fires the deselected event
        // once.
        Assert.Equal(PersonData.InvalidId, persons.selectedCharacterId);
        Assert.Equal(new[] { "selected " + visitor.id, "deselected " + visitor.id }, events);

        // The HUD's kick acts on the selected visitor, which leaves the club once it is free to.
        characters.SelectCharacter(visitor.id);
        // Up to 100 frames until the visitor can take a task, since the kick is checked right
        // after.
        for (int i = 0; i < 100 && !visitor.canSetTask; i++)
            EngineHost.Step(0.1f);
        // Kicking the selected visitor sets its state to Leaving.
        characters.KickVisitor(visitor.id);
        Assert.Equal(PersonState.Leaving, visitor.state);
    }

    [Fact]
    public void TimeQuestOpensOnlyAtItsLevelAndOtherwiseShowsTheLevelItNeeds()
    {
        EngineHost.Reset();
        // A new temporary persistent data folder, as in BuildMainGame.
        EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "h7a-" + Guid.NewGuid().ToString("N"));
        new GameObject("PersistentCore").AddComponent<PersistentCore>();
        SportTimeQuestView window = null;
        ConfirmWindow confirm = null;
        GameObject timeQuestsButton = null;
        MakeGui((r, go) =>
        {
            r.sportTimeQuest = window = Window<SportTimeQuestView>(go, "SportTimeQuest");
            foreach (var button in new[] { "btnHelp", "btnClaim", "btnSkip" })
                Item(window.gameObject, button, typeof(Button));
            foreach (var text in new[] { "sportsmen", "rewardCoins", "timer" })
                Item(window.gameObject, text, typeof(Text));
            r.confirmWnd = confirm = ConfirmWnd(go);
            r.hud = Child(go, "HUD").AddComponent<View.UI.HUD.HUDView>();
            r.hud.timeQuestsButton = timeQuestsButton = Child(go, "TimeQuests");
        });
        var core = new GameObject("Core");
        core.SetActive(false);
        var profile = core.AddComponent<LogicPlayerProfile>();
        core.AddComponent<LogicEquipmentManager>();
        core.AddComponent<LogicRoomManager>().rooms = new[]
        {
            new RoomSetup { name = "Club", roomType = RoomType.Club },
            new RoomSetup { name = "Sport", roomType = RoomType.SportClub }
        };
        core.AddComponent<LogicPersonManagerGame>();
        core.AddComponent<Logic.Facades.LogicSportsmen>();
        var logic = core.AddComponent<Logic.Facades.SportTimeQuestLogic>();
        core.AddComponent<GameCoreGame>();
        core.SetActive(true);
        new GameObject("Presentation").AddComponent<SportTimeQuestPresenter>();
        EngineHost.Step(0.1f);
        EngineHost.Step(0.1f);

        // At the starting level, a city click shows the locked-level confirmation with the
        // required level, and the HUD button stays hidden.
        window.ShowByCityClick();
        Assert.False(window.isVisible);
        Assert.True(confirm.isVisible);
        Assert.Equal(Loc.Get("timeQuestLockedByLevelMessage", logic.levelRequired), confirm.genericView.GetComponent<Text>("message").text);
        Assert.False(timeQuestsButton.activeSelf);
        confirm.Hide();

        // Deserializing a profile at the required level and stepping a frame unlocks the quest for
        // the next click.
        profile.Deserialize(new PlayerProfilePersistentData { data = new PlayerProfileData { level = logic.levelRequired }, storageData = new StorageData() });
        EngineHost.Step(0.1f);
        window.ShowByCityClick();
        Assert.True(window.isVisible);
        Assert.False(confirm.isVisible);
        Assert.True(timeQuestsButton.activeSelf);
        // The reward text is the quest's rewardCoins value written as a number.
        Assert.Equal(logic.quest.rewardCoins.ToString(), window.genericView.GetComponent<Text>("rewardCoins").text);
        // Hiding drops the presenter's athlete event handlers, which live while the window shows.
        window.Hide();
    }
}

