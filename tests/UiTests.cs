/*
 * Starts the full main game through StartMainGame and drives the real HUD, selection and juice bar
 * through the same objects and callbacks a player reaches. Each test builds game state through the
 * logic managers (person manager, equipment manager, player profile), lets the simulation advance
 * with StepUntil or EngineHost.Step, and then checks what the presentation objects show. The scene
 * objects "Presentation", "Storage" and "GameCore" and the GUIRoot singleton are looked up by name
 * or instance after each start, so a reload hands back fresh objects.
 */
using System;
using System.Linq;
using Data.Person;
using Logic.Core;
using Logic.Persons;
using Logic.Persons.Facade;
using Presentation.Facades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View.UI;
using Xunit;
using static TestHost;

public class UiTests
{
    /// <summary>
    /// The character manager lives on the scene object named "Presentation"; it is looked up again
    /// on each call so a restarted game's new instance is used.
    /// </summary>
    private static PresentationCharacterManager Characters()
    {
        return GameObject.Find("Presentation").GetComponent<PresentationCharacterManager>();
    }

    [Fact]
    public void SelectedVisitorShowsInTheHudPanelAndItsKickReachesThePersonManager()
    {
        IGameCore core = StartMainGame();
        var persons = (LogicPersonManagerGame)core.personManager;
        // Fixing the random seed makes the created visitor, and so its name and quest, the same on
        // every run.
        UnityEngine.Random.InitState(3);
        var visitor = persons.CreateVisitor("Club", Person.EntranceMode.ImmediateEntrance, "visitor_lobby");
        // A freshly created visitor cannot take tasks at once; stepping until canSetTask holds
        // means selection and kicking act on a visitor who has fully entered.
        StepUntil(() => visitor.canSetTask);
        var panel = GUIRoot.instance.hud.visitorPanel;
        Assert.False(panel.gameObject.activeSelf);

        // Selecting through the presentation layer is what opens the visitor panel; before it the
        // panel's object is inactive.
        Characters().SelectCharacter(visitor.id);
        Assert.True(panel.gameObject.activeSelf);
        Transform content = panel.transform.FindChild("Panel");
        Assert.Equal(visitor.name, content.FindChild("TxtVisitorName").GetComponent<Text>().text);
        var quest = GameObject.Find("Presentation").GetComponent<PresentationQuests>().GetVisitorQuest(visitor.id);
        var firstTask = panel.genericView.GetComponent<View.UI.HUD.VisitorPanel.HUDVisitorPanelIcon>("Task1");
        // The first task icon shows the first objective's progress text as the quest logic formats
        // it.
        Assert.Equal(quest.objectives[0].progress, firstTask.genericView.GetComponent<Text>("TaskCount").text);
        // Exactly one portrait object is placed under PortraitHolder for the selected visitor.
        Assert.Equal(1, content.FindChild("PortraitHolder").childCount);
        Assert.Equal(quest.CalculateEstimatedRewards(null).value.ToString(), panel.genericView.GetComponent<View.UI.HUD.QuestRewardView>("reward").genericView.GetComponent<Text>("coins").text);

        // Clicking the panel's kick button is expected to reach the person manager, which puts the
        // visitor into the Leaving state.
        content.FindChild("BtnKick").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(PersonState.Leaving, visitor.state);
    }

    [Fact]
    public void SelectedEquipmentShowsItsExercisesInTheSelector()
    {
        IGameCore core = StartMainGame();
        var selector = GUIRoot.instance.hud.exerciseSelector;
        Assert.False(selector.isShown);
        // Equipment id 1 is assumed to exist in the main game's starting estate.
        var equipment = core.equipmentManager.equipment[1];

        // SelectEquipmentRequest returns whether the selection was accepted; accepting it is what
        // shows the exercise selector.
        Assert.True(core.equipmentManager.SelectEquipmentRequest(1));
        Assert.True(selector.isShown);
        // The selector's title is the localized name of the equipment's estate type.
        Assert.Equal(Data.Loc.Get(equipment.estateType.locNameId), selector.genericView.GetComponent<Text>("WorkstationName").text);
        int exercises = equipment.estateType.exercises.Length;
        // The selector has three exercise slots; a slot is active only when the equipment has an
        // exercise at that index, so with two exercises slots 0 and 1 show and slot 2 hides.
        for (int i = 0; i < 3; i++)
            Assert.Equal(i < exercises, selector[i].gameObject.activeSelf);
        Assert.False(selector.upgrade.gameObject.activeSelf);

        // No one is selected, so an exercise asks for a client first.
        Assert.False(selector[0].itemButton.GetComponent<Button>().interactable);
        // The hide button laid over a disabled exercise is what reacts to a click, showing the
        // prompt to pick a client.
        selector[0].itemHideButton.GetComponent<Button>().onClick.Invoke();
        Assert.True(selector.genericView.GetTransform("SelectClientMessage").gameObject.activeSelf);

        // Selecting the invalid id deselects the equipment, which closes the selector.
        core.equipmentManager.SelectEquipmentRequest(Data.Estate.EquipmentData.InvalidId);
        Assert.False(selector.isShown);

        // With a visitor selected, the exercise chosen in the selector is the one he works out.
        var visitor = ((LogicPersonManagerGame)core.personManager).CreateVisitor("Club", Person.EntranceMode.ImmediateEntrance, "visitor_lobby");
        StepUntil(() => visitor.canSetTask);
        // The first usable equipment with at least one exercise the visitor's tiers allow is
        // chosen so the test does not depend on which station comes first.
        var usable = core.equipmentManager.equipment.Values.First(e => e.isUsable && e.estateType.exercises.Any(x => visitor.CanUseEquipment(e, x.tier)));
        // The last allowed exercise is picked rather than the first, so the check cannot pass just
        // because slot 0 is some default.
        int chosen = Array.FindLastIndex(usable.estateType.exercises, x => visitor.CanUseEquipment(usable, x.tier));
        Characters().SelectCharacter(visitor.id);
        core.equipmentManager.SelectEquipmentRequest(usable.id);
        // The click only takes effect because both the visitor and the equipment are selected at
        // that point.
        selector[chosen].itemButton.GetComponent<Button>().onClick.Invoke();
        StepUntil(() => visitor.state == PersonState.Workout);
        Assert.Same(usable.estateType.exercises[chosen], visitor.workoutExercise);
    }

    [Fact]
    public void JuiceDroppedOnTheOrderServesTheSelectedJuicer()
    {
        IGameCore core = StartMainGame();
        var persons = (LogicPersonManagerGame)core.personManager;
        var juicer = persons.CreateJuicer(Example.Scenes.JuiceBar, Person.EntranceMode.ImmediateEntrance);
        // The actor is created on the presentation side some steps after the logic juicer, so the
        // test waits for it before waiting for the workout.
        StepUntil(() => Characters().GetActor(juicer.id) != null);
        StepUntil(() => juicer.state == PersonState.Workout);
        var juice = juicer.juiceQuest.state.juice;
        // Two of the ordered juice are stored so that serving one leaves a count of 1 to check.
        core.playerProfile.AddResource(juice, 2, new Core.Analytics.Analytics.MoneyInfo("Test", "juice"));
        Assert.True(Characters().SelectCharacter(juicer.id));

        var item = GUIRoot.instance.hud.transform.FindChild("JuiceBar").FindChild("Juice").GetComponent<JuiceDragHandler>();
        var drop = GUIRoot.instance.hud.juiceDrop;
        // The order in which the event system delivers a drag that ends over the order.
        var pointer = new PointerEventData();
        ((IPointerDownHandler)item).OnPointerDown(pointer);
        item.OnBeginDrag(pointer);
        item.OnDrag(pointer);
        drop.OnDrop(pointer);
        item.OnEndDrag(pointer);
        ((IPointerUpHandler)item).OnPointerUp(pointer);

        // The drop serves the order, takes one juice out of storage and the drag handler clears
        // its static dragged item on end.
        Assert.True(juicer.juiceQuest.state.served);
        Assert.Equal(1, core.playerProfile.storage.GetResourcesCount(juice));
        Assert.Null(JuiceDragHandler.itemBeingDragged);

        // A second drop finds the order served and takes nothing.
        drop.OnDrop(pointer);
        Assert.Equal(1, core.playerProfile.storage.GetResourcesCount(juice));

        // An order is dragged through its proxy, shown only while the drag lasts.
        var order = drop.transform.parent.FindChild("OrderDrag").GetComponent<JuiceOrderDragHandler>();
        // Begin and drag show the proxy object; ending the drag hides it again.
        order.OnBeginDrag(pointer);
        order.OnDrag(pointer);
        Assert.True(order.objectToDrag.activeSelf);
        order.OnEndDrag(pointer);
        Assert.False(order.objectToDrag.activeSelf);
    }

    [Fact]
    public void RecipeDetailsShowNeededAgainstStoredIngredientsAndHideUnusedRows()
    {
        IGameCore core = StartMainGame();
        var details = GUIRoot.instance.hud.transform.FindChild("JuiceBar").FindChild("RecipeDetails").GetComponent<JuiceRecipeDetailsView>();
        // The first resource type after None stands in for a fruit; the recipe below uses it for
        // both ingredients.
        var fruit = Data.PlayerProfile.ResourceType.None + 1;
        core.playerProfile.AddResource(fruit, 2, new Core.Analytics.Analytics.MoneyInfo("Test", "fruit"));
        // The view reads stored amounts through this delegate, so it sees the profile's storage
        // count of 2.
        details.ResourceCount = core.playerProfile.storage.GetResourcesCount;

        // Only the first two ingredient slots are set, so rows 2 and 3 have nothing to show.
        details.recipe = new Data.JuiceBar.JuiceRecipesTableData { ingredient_1 = fruit, ingredient_1_count = 3, ingredient_2 = fruit, ingredient_2_count = 2 };

        Transform rows = details.transform.FindChild("bg");
        // The details view always has four ingredient rows; unused rows are deactivated, not
        // removed.
        Assert.Equal(4, rows.childCount);
        // Each row reads needed/stored: 3 needed against 2 stored gets one color tag, 2 needed
        // against 2 stored gets the other, so the color marks whether storage covers the need.
        Assert.Equal("<color=#FF8C8DFF>3/2</color>", rows.GetChild(0).GetComponentInChildren<Text>().text);
        Assert.Equal("<color=#A7E500FF>2/2</color>", rows.GetChild(1).GetComponentInChildren<Text>().text);
        Assert.False(rows.GetChild(2).gameObject.activeSelf);
        Assert.False(rows.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void StoragePalletsFollowTheStorageFill()
    {
        IGameCore core = StartMainGame();
        var pallets = GameObject.Find("Storage").GetComponent<View.StorageRoomView>().pallets;
        // Filling by capacity / 2 - stored brings the total to exactly half; with capacity 100 and
        // 10 stored, 40 are added to reach 50.
        int capacity = core.playerProfile.storage.capacity;
        int stored = core.playerProfile.storage.countTotal;
        var info = new Core.Analytics.Analytics.MoneyInfo("Test", "fill");

        core.playerProfile.AddResource(Data.PlayerProfile.ResourceType.None + 1, capacity / 2 - stored, info);
        // At half fill the second pallet shows and the third does not.
        Assert.True(pallets[1].palletObject.activeSelf);
        Assert.False(pallets[2].palletObject.activeSelf);

        // A saved half-full storage shows its pallets as soon as the game is loaded again.
        EngineHost.Step(0.1f);
        // The pallet array belongs to the scene about to be replaced, so it is dropped and fetched
        // again after the restart.
        pallets = null;
        // Starting from the persistent data path loads the state the previous session saved there.
        StartMainGame(EngineHost.persistentDataPath);
        pallets = GameObject.Find("Storage").GetComponent<View.StorageRoomView>().pallets;
        Assert.True(pallets[1].palletObject.activeSelf);
        Assert.False(pallets[2].palletObject.activeSelf);

        // The restart replaces the GameCore object, so the old core reference no longer drives the
        // reloaded scene.
        core = GameObject.Find("GameCore").GetComponent<IGameCore>();
        core.playerProfile.AddResource(Data.PlayerProfile.ResourceType.None + 1, capacity, info);
        // Adding a full capacity on top of the half fill shows the fourth pallet.
        Assert.True(pallets[3].palletObject.activeSelf);
    }

    [Fact]
    public void FeatureLockedDialogPlusMinusControlAndActiveTextOfTheSceneWork()
    {
        StartMainGame();
        var locked = GUIRoot.instance.featureLocked;
        // The description is set before Show, and Show puts it into the dialog's descriptionText.
        locked.description = "Opens at level 5";
        locked.Show();
        Assert.Equal("Opens at level 5", locked.transform.FindChild("descriptionText").GetComponent<Text>().text);
        locked.transform.FindChild("btnClose").GetComponent<Button>().onClick.Invoke();
        Assert.False(locked.isVisible);

        Transform incDec = GUIRoot.instance.hud.transform.FindChild("IncDec");
        var control = incDec.GetComponent<IncDecControl>();
        // The control only forwards clicks to these actions; the counter and the text it shows are
        // owned by the test.
        int value = 0;
        control.OnIncAction = () => control.text = (++value).ToString();
        control.OnDecAction = () => control.text = (--value).ToString();
        incDec.FindChild("BtnInc").GetComponent<Button>().onClick.Invoke();
        incDec.FindChild("BtnInc").GetComponent<Button>().onClick.Invoke();
        incDec.FindChild("BtnDec").GetComponent<Button>().onClick.Invoke();
        // Two increments and one decrement leave the counter at 1.
        Assert.Equal("1", incDec.FindChild("Txt").GetComponent<Text>().text);

        // With no getter the label is hidden; it shows the getter's text each frame and hides on an empty one.
        Transform panel = GUIRoot.instance.hud.transform.FindChild("InfoPanel");
        GameObject label = panel.FindChild("ActiveText").gameObject;
        Assert.False(label.activeSelf);
        string time = "0:03";
        // Once a getter is set, each frame's update calls it and shows or hides the label from the
        // returned text.
        panel.GetComponent<UI.HUD.ActiveText>().textGetter = () => time;
        EngineHost.Step(0.1f);
        Assert.True(label.activeSelf);
        Assert.Equal("0:03", label.GetComponent<Text>().text);
        // A null result from the getter hides the label on the next frame.
        time = null;
        EngineHost.Step(0.1f);
        Assert.False(label.activeSelf);
    }
}
