/*
 * Builds small UI and character hierarchies by hand after EngineHost.Reset, without starting the
 * game, and drives them with direct calls and synthetic pointer events. Windows are attached to a
 * GUIRoot through the GuiRoot builder callback, which assigns them to the root's fields so the
 * root's window stack can track them; the tests then check visibility, the current window type and
 * the callback counts. The later tests create character and equipment actors with hand-made setup
 * data and run the engine for fixed times to see movement, emotes, equipment use, the exercise
 * selector and the visitor panel. Several test classes below stand in for the presentation
 * providers a HUD panel reads.
 */
using System;
using System.Collections.Generic;
using Data.Person;
using Data.Room;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UI.HUD.ExerciseSelector;
using View.Actors;
using View.Actors.Settings;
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

public class ViewTests
{
    [Fact]
    public void WindowShownAndHiddenTwiceRunsItsCallbacksEachTime()
    {
        // Resetting the host first clears objects and time left over from other tests, so each
        // test starts from an empty scene.
        EngineHost.Reset();
        FeatureLockedView wnd = null;
        // The builder runs while the root is created, assigning the window both to the root's
        // field, where the window stack finds it, and to the local the test checks.
        GUIRoot root = GuiRoot((r, go) => r.featureLocked = wnd = Window<FeatureLockedView>(go, "FeatureLocked"));
        Assert.False(wnd.isVisible);

        int shown = 0, hidden = 0, content = 0;
        wnd.OnShow_Callback += () => shown++;
        wnd.OnHide_Callback += () => hidden++;
        wnd.OnUpdateContentOnShow_Callback += () => content++;

        // Two rounds show the callbacks fire on every show and hide, not only the first; after
        // round i each count equals i.
        for (int i = 1; i <= 2; i++)
        {
            wnd.Show();
            Assert.True(wnd.isVisible);
            // While shown the window is the current entry in the root's window stack; after Hide
            // the stack reports None.
            Assert.Equal(View.UI.Windows.Type.FeatureLocked, root.windows.GetCurrentType());
            wnd.Hide();
            Assert.False(wnd.isVisible);
            Assert.Equal(View.UI.Windows.Type.None, root.windows.GetCurrentType());
            Assert.Equal(i, shown);
            Assert.Equal(i, content);
            Assert.Equal(i, hidden);
        }
    }

    [Fact]
    public void ShowingWindowOpensToFullScaleOverOpeningTime()
    {
        EngineHost.Reset();
        FeatureLockedView wnd = null;
        GUIRoot root = GuiRoot((r, go) => r.featureLocked = wnd = Window<FeatureLockedView>(go, "FeatureLocked"));

        wnd.Show();
        // Show starts the window at zero scale; it grows over the root's opening time.
        Assert.Equal(Vector3.zero, wnd.transform.localScale);
        // Running 0.1 s past the opening time leaves the animation finished; the scale is compared
        // to three decimal places to allow for float rounding.
        EngineHost.RunSeconds(root.windowOpeningTime + 0.1f);
        Assert.Equal(1.0f, wnd.transform.localScale.x, 3);
    }

    [Fact]
    public void CloseButtonClosesWindowAsUserClick()
    {
        EngineHost.Reset();
        FeatureLockedView wnd = null;
        GuiRoot((r, go) =>
        {
            r.featureLocked = wnd = Window<FeatureLockedView>(go, "FeatureLocked");
            // The close button must be a child named BtnClose for the window to wire it to its
            // user-close path.
            Child(wnd.gameObject, "BtnClose", typeof(Button));
        });
        int userCloses = 0;
        wnd.OnClosedByUserClick_Callback += () => userCloses++;

        wnd.Show();
        wnd.transform.FindChild("BtnClose").GetComponent<Button>().onClick.Invoke();

        Assert.False(wnd.isVisible);
        // Closing through the button both hides the window and raises the user-click close
        // callback once.
        Assert.Equal(1, userCloses);
    }

    [Fact]
    public void PressReleasedOnWindowClosesItUnlessButtonHandlingIsOff()
    {
        EngineHost.Reset();
        FeatureLockedView wnd = null;
        GuiRoot((r, go) => r.featureLocked = wnd = Window<FeatureLockedView>(go, "FeatureLocked"));
        wnd.Show();
        // One step after Show lets the window finish its startup before pointer events are sent.
        EngineHost.Step(0.1f);
        var input = wnd.GetComponent<View.Actions.ButtonInputHandler>();

        // With handling off, neither a stray release nor a full press-release pair closes the
        // window.
        wnd.enableProcessButtonHandles = false;
        input.OnPointerUp(new PointerEventData());
        input.OnPointerDown(new PointerEventData());
        input.OnPointerUp(new PointerEventData());
        Assert.True(wnd.isVisible);

        // With handling on, a press followed by a release on the window closes it.
        wnd.enableProcessButtonHandles = true;
        input.OnPointerDown(new PointerEventData());
        input.OnPointerUp(new PointerEventData());
        Assert.False(wnd.isVisible);
    }

    [Fact]
    public void ModalDialogOpensOverWindowAndNonModalWindowReplacesIt()
    {
        EngineHost.Reset();
        FeatureLockedView locked = null;
        HireAssistantsView hire = null;
        ConfirmWindow confirm = null;
        GUIRoot root = GuiRoot((r, go) =>
        {
            r.featureLocked = locked = Window<FeatureLockedView>(go, "FeatureLocked");
            r.hireAssistants = hire = Window<HireAssistantsView>(go, "HireAssistants");
            r.confirmWnd = confirm = Window<ConfirmWindow>(go, "Confirm");
            // The confirm window looks its title, message and confirm button up by these names.
            Item(confirm.gameObject, "title", typeof(Text));
            Item(confirm.gameObject, "message", typeof(Text));
            Item(confirm.gameObject, "btnConfirm", typeof(Button));
        });

        locked.Show();
        bool confirmed = false;
        // The confirm dialog opens over the visible window without hiding it and becomes the
        // current type.
        confirm.OnCustom("header", "text", () => confirmed = true, false, null);
        Assert.True(locked.isVisible);
        Assert.True(confirm.isVisible);
        Assert.Equal(View.UI.Windows.Type.Confirm, root.windows.GetCurrentType());

        // Confirming runs the callback, closes the dialog and makes the window beneath current
        // again.
        confirm.genericView.GetComponent<Button>("btnConfirm").onClick.Invoke();
        Assert.True(confirmed);
        Assert.False(confirm.isVisible);
        Assert.Equal(View.UI.Windows.Type.FeatureLocked, root.windows.GetCurrentType());

        // Showing a non-modal window replaces the open one, hiding it.
        hire.Show();
        Assert.False(locked.isVisible);
        Assert.Equal(View.UI.Windows.Type.HireAssistants, root.windows.GetCurrentType());
    }

    [Fact]
    public void WindowThatHidesOverheadHidesIconsWhileOpen()
    {
        EngineHost.Reset();
        FeatureLockedView wnd = null;
        GameObject overhead = null;
        GuiRoot((r, go) =>
        {
            r.featureLocked = wnd = Window<FeatureLockedView>(go, "FeatureLocked");
            r.overheadUIRoot = overhead = Child(go, "Overhead");
        });
        // With hideOverhead set the window deactivates the root's overhead UI while shown and
        // reactivates it on hide.
        wnd.hideOverhead = true;

        wnd.Show();
        Assert.False(overhead.activeSelf);
        wnd.Hide();
        Assert.True(overhead.activeSelf);
    }

    /// <summary>
    /// Each draggable item gets a RectTransform and the CanvasGroup whose blocksRaycasts the
    /// handler toggles during a drag.
    /// </summary>
    private static JuiceDragHandler DragItem(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(RectTransform), typeof(CanvasGroup));
        return go.AddComponent<JuiceDragHandler>();
    }

    [Fact]
    public void SecondJuiceDragBeginsAfterTheFirstEnds()
    {
        EngineHost.Reset();
        // The dragged item is held in a static field that outlives a test, so it is cleared before
        // this one starts.
        JuiceDragHandler.itemBeingDragged = null;
        // The camera child is named UICamera; the drag handlers are set up with it present.
        GuiRoot((r, go) => Child(go, "UICamera", typeof(Camera)));
        var panel = new GameObject("Juices", typeof(RectTransform));
        JuiceDragHandler first = DragItem(panel, "Juice1");
        JuiceDragHandler second = DragItem(panel, "Juice2");
        // One step lets the new handlers wake before drags are sent.
        EngineHost.Step(0.1f);

        int secondBegins = 0, firstEnds = 0;
        first.OnDragEndCallback = () => firstEnds++;
        second.OnDragBeginCallback = () => secondBegins++;

        first.OnBeginDrag(new PointerEventData());
        // While the first item is being dragged, a begin on the second is ignored and its begin
        // callback does not run.
        second.OnBeginDrag(new PointerEventData());
        Assert.Equal(0, secondBegins);
        first.OnEndDrag(new PointerEventData());
        Assert.Equal(1, firstEnds);
        // Ending the drag restores blocksRaycasts, which is off while an item is dragged.
        Assert.True(first.GetComponent<CanvasGroup>().blocksRaycasts);

        second.OnBeginDrag(new PointerEventData());
        Assert.Same(second.gameObject, JuiceDragHandler.itemBeingDragged);
        Assert.Equal(1, secondBegins);
        // During the drag the item stops blocking raycasts, so the object under the pointer, such
        // as a drop target, receives the events.
        Assert.False(second.GetComponent<CanvasGroup>().blocksRaycasts);
        second.OnEndDrag(new PointerEventData());
        Assert.Null(JuiceDragHandler.itemBeingDragged);
    }

    [Fact]
    public void SubListPoolsItemsAndReportsClickedItem()
    {
        EngineHost.Reset();
        var prefab = new GameObject("ClientItem", typeof(RectTransform));
        // The prefab is kept inactive and carries a child named Button that each cloned item uses
        // for clicks.
        prefab.SetActive(false);
        prefab.AddComponent<AssistantDetailsClientItem>();
        Child(prefab, "Button", typeof(Button));
        var root = new GameObject("Clients", typeof(RectTransform));

        // The factory adds the list component under root and clones the prefab for each item it
        // needs.
        var list = UIViewSubListFactory<AssistantDetailsClientsList, AssistantDetailsClientItem>.CreateUiList(root.transform, prefab);
        AssistantDetailsClientItem selected = null;
        list.OnItemSelected_Callback += item => selected = item;

        list.UpdateItemsCount(3);
        AssistantDetailsClientItem second = list[1];
        // Shrinking the count deactivates surplus items instead of destroying them.
        list.UpdateItemsCount(1);
        Assert.False(second.gameObject.activeSelf);
        list.UpdateItemsCount(2);

        Assert.Same(second, list[1]);
        Assert.True(second.gameObject.activeSelf);
        // Growing again reuses the pooled instance at the same index, so root still has three
        // children, the pool the first call of three created.
        Assert.Equal(3, root.transform.childCount);

        // Clicking an item reports it through OnItemSelected_Callback and marks only that item as
        // selected.
        second.transform.FindChild("Button").GetComponent<Button>().onClick.Invoke();
        Assert.Same(second, selected);
        Assert.True(second.selected);
        Assert.False(list[0].selected);
    }

    [Fact]
    public void HoldingCostItemAsksForHintAndReleasingHidesIt()
    {
        EngineHost.Reset();
        var prefab = new GameObject("CostItem", typeof(RectTransform), typeof(Image));
        prefab.SetActive(false);
        prefab.AddComponent<CostViewItem>();
        var root = new GameObject("Costs", typeof(RectTransform));
        // The cost list forwards its items' hint and tooltip requests through onShowHintRequest
        // and onHideTooltipRequest.
        var list = UIViewSubListFactory<CostViewSubList, CostViewItem>.CreateUiList(root.transform, prefab);
        int shows = 0, hides = 0;
        list.onShowHintRequest += (res, rect) => shows++;
        list.onHideTooltipRequest += () => hides++;
        list.UpdateItemsCount(1);
        // Each cost item carries an EventTrigger that receives the press, release and exit events.
        var trigger = list[0].GetComponent<EventTrigger>();

        // A press released at once asks for no hint, even after 0.3 s have run.
        trigger.OnPointerDown(new PointerEventData());
        trigger.OnPointerUp(new PointerEventData());
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(0, shows);

        // A press held for 0.3 s asks for one hint; moving the pointer off the item then asks for
        // it to hide.
        trigger.OnPointerDown(new PointerEventData());
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(1, shows);
        trigger.OnPointerExit(new PointerEventData());
        Assert.Equal(1, hides);
    }

    /// <summary>The example's exercise selector, awake.</summary>
    private static ExerciseSelectorPanel MakeExerciseSelector()
    {
        // Building under an inactive HUD delays each component's Awake until activation, when the
        // whole hierarchy is in place.
        var hud = new GameObject("HUD");
        hud.SetActive(false);
        var panel = BuildExerciseSelector(hud);
        hud.SetActive(true);
        return panel;
    }

    [Fact]
    public void UpgradeIconHidesWhenFeatureUnavailableAndShowsLockedState()
    {
        EngineHost.Reset();
        UpgradeEquipmentIcon icon = MakeExerciseSelector().upgrade;

        // FeatureUnavailable hides the icon whatever numbers come with it.
        icon.SetStates(Data.Estate.Upgrades.UpgradeAvailabilityState.FeatureUnavailable, 1, 5);
        Assert.False(icon.gameObject.activeSelf);

        // EquipmentLocked shows the icon in its locked look, with the third argument, 5, printed
        // as the required level.
        icon.SetStates(Data.Estate.Upgrades.UpgradeAvailabilityState.EquipmentLocked, 1, 5);
        Assert.True(icon.gameObject.activeSelf);
        Assert.True(icon.genericView.GetTransform("UpgradeLocked").gameObject.activeSelf);
        Assert.False(icon.genericView.GetTransform("UpgradeAvailable").gameObject.activeSelf);
        Assert.Equal("5", icon.genericView.GetComponent<Text>("LevelRequired").text);
    }

    [Fact]
    public void GenericViewItemButtonCallsOnlyTheLastCallback()
    {
        EngineHost.Reset();
        var go = new GameObject("View");
        var view = go.AddComponent<UIGenericView>();
        var btn = Item(go, "btnOk", typeof(Button));
        int first = 0, second = 0;

        // A second SetButtonCallback on the same item replaces the first, so only the later
        // callback runs on click.
        view.SetButtonCallback("btnOk", () => first++);
        view.SetButtonCallback("btnOk", () => second++);
        btn.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(0, first);
        Assert.Equal(1, second);
        // Passing true makes GetTransform return null for a name it does not find.
        Assert.Null(view.GetTransform("missing", true));
    }

    /// <summary>
    /// A bare IPersonInfo holding only the values the actor reads.
    /// </summary>
    private class TestPerson : Data.Person.Info.IPersonInfo
    {
        public int id { get; set; }
        public string name { get; set; }
        public PersonState state { get; set; }
        public string roomName { get; set; }
        public PersonAppearance appearance { get; set; }
        public int workoutEquipmentId { get; set; }
    }

    /// <summary>A visitor actor in a room 10 m east of the origin, built the way the presenter does.</summary>
    private static ICharacterActor MakeActor(GameObject room, out GameObject actorObject)
    {
        // The conductor uses a 1.0 coordinate scale, so room coordinates equal local x and z
        // positions.
        var conductor = new RoomConductor(room, new RoomCoordinatesMapper(1.0f), null);
        var mesh = new GameObject("Mesh");
        // One inactive skinned mesh serves as the model for every body part.
        mesh.SetActive(false);
        mesh.AddComponent<SkinnedMeshRenderer>();
        // Both setup structures need one slot per PartType value, filled in the loop below.
        int partTypes = Enum.GetValues(typeof(PersonAppearance.BodyPart.PartType)).Length;
        var csd = new CharacterSetupData
        {
            animationsSetup = new CharacterSetupData.AnimationsSetupData[0],
            bodyParts = new CharacterSetupData.BodyPart[partTypes]
        };
        var rcsd = new RuntimeCharacterSetupData { bodyParts = new RuntimeCharacterSetupData.RuntimeBodyPartData[partTypes] };
        for (int i = 0; i < partTypes; i++)
        {
            csd.bodyParts[i] = new CharacterSetupData.BodyPart();
            // Each runtime part gets a single set holding the shared mesh, so the actor has one
            // mesh per part to place.
            rcsd.bodyParts[i].partSets = new[] { new[] { mesh } };
        }
        var person = new TestPerson
        {
            id = 7,
            state = PersonState.Idle,
            appearance = new PersonAppearance { bodyParts = new PersonAppearance.BodyPart[partTypes] }
        };

        // The actor object carries the navigation, obstacle, animator and animation-complete
        // components the visitor actor works with, and is named after id 7.
        actorObject = new GameObject("C:7", typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(NavigationController), typeof(Animator), typeof(AnimationCompleteRouter));
        var actor = (ICharacterActor)actorObject.AddComponent<CharacterVisitorActor>();
        // The actor is initialised visible at the room's position with id 7 and the test person.
        actor.Init(null, 7, person, conductor, DisplayMode.visible, csd, rcsd, new CharacterActorSettings(), room.transform.position, Quaternion.identity);
        return actor;
    }

    [Fact]
    public void CharacterActorWalksToPointAndReportsRoomPosition()
    {
        EngineHost.Reset();
        var room = new GameObject("Room");
        // Placing the room away from the origin shows that positions are taken relative to the
        // room.
        room.transform.position = new Vector3(10.0f, 0.0f, 0.0f);
        GameObject go;
        ICharacterActor actor = MakeActor(room, out go);
        var coords = new List<RoomCoordinates>();
        actor.onCharacterActorPositionUpdated += (id, c, heading) => coords.Add(c);
        // Init places the actor under the room's transform.
        Assert.Same(room.transform, go.transform.parent);
        // The body parts sit at the actor, not at the world's origin.
        var parts = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        Assert.NotEmpty(parts);
        // Every body part renderer is moved to the actor's position, which here is the room's (10,
        // 0, 0) rather than the world origin.
        Assert.All(parts, p => Assert.Equal(go.transform.position, p.transform.position));

        bool? arrived = null;
        // Local (3, 0, 4) in the room becomes world (13, 0, 4), 5 units from the actor's start,
        // which six seconds of running cover.
        Vector3 target = room.transform.TransformPoint(new Vector3(3.0f, 0.0f, 4.0f));
        actor.Move(target, false, 0, (id, ok) => arrived = ok);
        EngineHost.RunSeconds(6.0f);

        Assert.True(arrived);
        Assert.True((go.transform.position - target).magnitude < 0.05f);
        Assert.True(coords.Count > 1);
        // The last reported position is the target's room coordinates; with the 1.0 scale, local
        // (3, 0, 4) maps to (3, 4).
        Assert.Equal(new RoomCoordinates(3, 4), coords[coords.Count - 1]);
    }

    [Fact]
    public void EmoteCompletesAfterRequestedLoops()
    {
        EngineHost.Reset();
        GameObject go;
        ICharacterActor actor = MakeActor(new GameObject("Room"), out go);
        var router = go.GetComponent<AnimationCompleteRouter>();
        var clip = new AnimationClip();
        int finished = 0;

        // The emote is queued for two loops; each OnAnimationComplete on the router counts one
        // finished loop.
        actor.QueuePlayEmoteAnimation(AnimationSocial.Victory, 2, false, () => finished++);
        EngineHost.Run(3, 0.1f);
        router.OnAnimationComplete(clip);
        EngineHost.Run(3, 0.1f);
        // After one completion the callback has not run; it runs once the second loop is reported.
        Assert.Equal(0, finished);
        router.OnAnimationComplete(clip);
        EngineHost.Run(3, 0.1f);

        Assert.Equal(1, finished);
    }

    [Fact]
    public void ExerciseSelectorShowsStationExercisesAndHidesUnusedSlots()
    {
        EngineHost.Reset();
        // Exercise icon numbers index exerciseSpritesList, so an icon of 1 shows sprites[1]; stat
        // icons are indexed by exercise type.
        var sprites = new[] { new Sprite(), new Sprite() };
        var statSprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        // Registering under this resource path lets SingletonResource load the collection without
        // asset files.
        EngineHost.RegisterResource("UI/GUICollections", ScriptableObject.CreateInstance<GUICollections>());
        var gui = Core.Assets.SingletonResource<GUICollections>.instance;
        gui.exerciseSpritesList = ScriptableObject.CreateInstance<CustomAssets.Lists.SpritesList>();
        gui.exerciseSpritesList.array = sprites;
        gui.textIconsSmallLibrary = ScriptableObject.CreateInstance<TextIconsLibrary>();
        gui.textIconsSmallLibrary.statIcons = statSprites;

        var panel = MakeExerciseSelector();
        EngineHost.Step(0.1f);

        var press = new Data.Exercise { icon = 1, duration = TimeSpan.FromSeconds(90) };
        press.stats.arms = 5;
        press.stats.torso = 2;
        var run = new Data.Exercise { icon = 0, duration = TimeSpan.FromSeconds(30) };
        run.stats.cardio = 4;
        // The bench has two exercises, so slots 0 and 1 fill and slot 2 hides.
        panel.UpdateIcons(new Data.Estate.EstateType { locNameId = "bench", exercises = new[] { press, run } });

        Assert.Same(sprites[1], panel[0].genericView.GetComponent<Image>("ExerciseIcon").sprite);
        Assert.Equal(View.PrintHelper.GetShortTimeString(press.duration), panel[0].genericView.GetComponent<Text>("Duration").text);
        // The press lists arms first and torso second, so the first stat cell shows 5 and the
        // second shows the torso icon.
        Assert.Equal("5", panel[0].statsGrid[0].genericView.GetComponent<Text>("StatAmount").text);
        Assert.Same(statSprites[(int)Data.ExersiseType.Torso], panel[0].statsGrid[1].genericView.GetComponent<Image>("StatIcon").sprite);
        // The run has only a cardio stat, so its second stat cell is hidden.
        Assert.False(panel[1].statsGrid[1].gameObject.activeSelf);
        Assert.False(panel[2].gameObject.activeSelf);

        // With active mode off, exercise buttons stay non-interactable and the hide button over
        // them shows the client prompt.
        panel.SetActiveMode(false);
        panel[0].itemHideButton.GetComponent<Button>().onClick.Invoke();
        Assert.False(panel[0].itemButton.GetComponent<Button>().interactable);
        Assert.True(panel.genericView.GetTransform("SelectClientMessage").gameObject.activeSelf);
    }

    /// <summary>
    /// Returns the same actor for any id and reports no selected equipment; its selection events
    /// are no-ops.
    /// </summary>
    private class OneEquipmentProvider : Presentation.Providers.IEquipmentInteractionProvider
    {
        public IEquipmentActor actor;
        public event Presentation.Providers.OnEquipmentSelected onEquipmentSelected { add { } remove { } }
        public event Presentation.Providers.OnEquipmentDeselected onEquipmentDeselected { add { } remove { } }
        public int selectedEquipmentId { get { return Data.Estate.EquipmentData.InvalidId; } }
        public IEquipmentActor GetEquipmentActor(int id) { return actor; }
        public void DeselectEquipmentIfSelectedRequest(int id) { }
    }

    [Fact]
    public void CharacterTakesEquipmentWorkingPoseAndLeavesByApproachPoint()
    {
        EngineHost.Reset();
        GameObject go;
        ICharacterActor actor = MakeActor(new GameObject("Room"), out go);
        var bench = new GameObject("Bench").AddComponent<EquipmentActor>();
        // The bench stands at x = 5; near sits at world (4, 0, 0), far at (6, 0, 0) and the seat
        // at (4.8, 0.5, 0).
        bench.transform.position = new Vector3(5.0f, 0.0f, 0.0f);
        var near = Child(bench.gameObject, "Near");
        near.transform.localPosition = new Vector3(-1.0f, 0.0f, 0.0f);
        var far = Child(bench.gameObject, "Far");
        far.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
        var seat = Child(bench.gameObject, "Seat");
        seat.transform.localPosition = new Vector3(-0.2f, 0.5f, 0.0f);
        // Far is listed first, so picking near from the origin, 4 units away against 6, shows the
        // choice goes by distance, not list order.
        bench.tiers = new[] { new EquipmentActor.TierPoints { approachPoints = new[] { far.transform, near.transform }, workingPoint = seat.transform } };
        var provider = new OneEquipmentProvider { actor = bench };

        Assert.Equal(near.transform.position, bench.GetClosestApproachingPoint(Vector3.zero, 0).position);
        // Queuing the exercise walks the actor to the bench, seats it on the working point,
        // records it as the bench's user and turns its navigation agent off.
        actor.QueueEquipmentExercise(1, provider, 0, 0, 1.0f);
        EngineHost.RunSeconds(2.0f);
        Assert.Equal(seat.transform.position, go.transform.position);
        Assert.Same(go.transform, bench.user);
        Assert.False(go.GetComponent<NavMeshAgent>().enabled);

        // Ending the exercise clears the user, puts the actor back at the closest approach point
        // and re-enables the agent.
        actor.QueueEquipmentExerciseEnd(1, provider);
        EngineHost.RunSeconds(2.0f);
        Assert.Null(bench.user);
        Assert.Equal(near.transform.position, go.transform.position);
        Assert.True(go.GetComponent<NavMeshAgent>().enabled);
    }

    /// <summary>
    /// An empty facade type, enough for the visitor panel's Init.
    /// </summary>
    private class TestFacade : Presentation.Base.BasePresentationFacade
    {
    }

    /// <summary>The selection, equipment and quest providers a HUD panel reads, for one visitor.</summary>
    private class VisitorProviders : MonoBehaviour, Presentation.Providers.ICharacterInteractionProvider,
        Presentation.Providers.IEquipmentInteractionProvider, Presentation.Providers.IQuestsInteractionProvider
    {
        public ICharacterActor actor;
        public Logic.Quests.Visitor.VisitorQuestLogic quest;
        public int selectedCharacterId { get; set; } = PersonData.InvalidId;

        public event Presentation.Providers.OnCharacterSelected onCharacterSelected;
        public event Presentation.Providers.OnCharacterDeselected onCharacterDeselected;
        public event Presentation.Providers.OnEquipmentSelected onEquipmentSelected { add { } remove { } }
        public event Presentation.Providers.OnEquipmentDeselected onEquipmentDeselected { add { } remove { } }
        public int selectedEquipmentId { get { return Data.Estate.EquipmentData.InvalidId; } }

        /// <summary>
        /// Select raises onCharacterSelected without a null check, so it needs a subscriber, which
        /// the panel's Init provides.
        /// </summary>
        public void Select(Data.Person.Info.IPersonInfo person)
        {
            selectedCharacterId = person.id;
            onCharacterSelected(person);
        }

        public void Deselect(Data.Person.Info.IPersonInfo person)
        {
            selectedCharacterId = PersonData.InvalidId;
            onCharacterDeselected(person);
        }

        public ICharacterActor GetCharacterActor(int id) { return actor; }
        public GameObject GetPortraitForCharacter(int id, out Bounds bounds) { return actor.GetPortraitObject(out bounds); }
        public bool SelectCharacter(int id) { return false; }
        public void DeselectCharacter(int id) { }
        public IEquipmentActor GetEquipmentActor(int id) { return null; }
        public void DeselectEquipmentIfSelectedRequest(int id) { }
        public Logic.Quests.Visitor.VisitorQuestLogic GetVisitorQuest(int personId) { return quest; }
    }

    [Fact]
    public void VisitorPanelShowsSelectedVisitorsQuestAndFoldsToCurrentObjective()
    {
        EngineHost.Reset();
        EngineHost.RegisterResource("UI/GUICollections", ScriptableObject.CreateInstance<GUICollections>());
        var gui = Core.Assets.SingletonResource<GUICollections>.instance;
        gui.stateSpritesList = ScriptableObject.CreateInstance<CustomAssets.Lists.SpritesList>();
        // Sprite lists of empty slots give the panel's state and exercise level lookups entries to
        // index.
        gui.stateSpritesList.array = new Sprite[15];
        gui.exerciseLevelSpritesList = ScriptableObject.CreateInstance<CustomAssets.Lists.SpritesList>();
        gui.exerciseLevelSpritesList.array = new Sprite[3];

        var hud = new GameObject("HUD");
        // The panel is built under an inactive HUD so its components wake only once the hierarchy
        // is complete.
        hud.SetActive(false);
        var visitorPanel = BuildVisitorPanel(hud);
        hud.SetActive(true);
        EngineHost.Step(0.1f);
        Assert.False(visitorPanel.gameObject.activeSelf);

        GameObject actorObject;
        ICharacterActor actor = MakeActor(new GameObject("Room"), out actorObject);
        // The quest state's visitor id matches the actor's id 7.
        var state = new Logic.Quests.Visitor.VisitorQuestLogic.State { visitorId = 7 };
        state.reward.coins = 15;
        // The first objective is done at 2 of 2; the second stands at 1 of 3; there is no third
        // objective.
        state.objectives.Add(new Logic.Quests.Visitor.VisitorQuestObjectiveLogic.State { type = Data.Quests.Visitor.VisitorQuestType.Stats, exerciseType = Data.ExersiseType.Arms, iterationsGoal = 2, iterationsDone = 2 });
        state.objectives.Add(new Logic.Quests.Visitor.VisitorQuestObjectiveLogic.State { type = Data.Quests.Visitor.VisitorQuestType.Stats, exerciseType = Data.ExersiseType.Legs, iterationsGoal = 3, iterationsDone = 1 });
        var facadeGo = new GameObject("Presentation");
        var providers = facadeGo.AddComponent<VisitorProviders>();
        providers.actor = actor;
        providers.quest = new Logic.Quests.Visitor.VisitorQuestLogic(state, null);
        visitorPanel.Init(facadeGo.AddComponent<TestFacade>());
        int kicks = 0;
        visitorPanel.OnKickRequest = () => kicks++;

        providers.Select(actor.personInfo);
        Transform panel = visitorPanel.transform.FindChild("Panel");
        Assert.True(visitorPanel.gameObject.activeSelf);
        // A finished objective shows its Done mark, an open one its iterationsDone/iterationsGoal
        // count, and an empty slot hides its count.
        Assert.True(visitorPanel.genericView.GetComponent<View.UI.HUD.VisitorPanel.HUDVisitorPanelIcon>("Task1").genericView.GetTransform("Done").gameObject.activeSelf);
        Assert.Equal("1/3", visitorPanel.genericView.GetComponent<View.UI.HUD.VisitorPanel.HUDVisitorPanelIcon>("Task2").genericView.GetComponent<Text>("TaskCount").text);
        Assert.False(visitorPanel.genericView.GetComponent<View.UI.HUD.VisitorPanel.HUDVisitorPanelIcon>("Task3").genericView.GetTransform("TaskCount").gameObject.activeSelf);
        Assert.Equal("15", visitorPanel.genericView.GetComponent<View.UI.HUD.QuestRewardView>("reward").genericView.GetComponent<Text>("coins").text);
        // The claim button stays hidden while an objective is still open.
        Assert.False(panel.FindChild("BtnClaim").gameObject.activeSelf);
        panel.FindChild("BtnKick").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, kicks);

        // Folding hides the full panel and shows the compact one, which carries the first
        // unfinished objective's count.
        visitorPanel.Fold();
        EngineHost.RunSeconds(0.5f);
        Transform hidden = visitorPanel.transform.FindChild("clientPanelHidden");
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(hidden.gameObject.activeSelf);
        Assert.Equal("1/3", hidden.FindChild("TaskCount").GetComponent<Text>().text);

        // Unfolding restores the panel with its fade back at full alpha after 0.5 s.
        visitorPanel.UnFold();
        EngineHost.RunSeconds(0.5f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(1.0f, panel.GetComponent<CanvasGroup>().alpha, 3);

        providers.Deselect(actor.personInfo);
        Assert.False(visitorPanel.gameObject.activeSelf);
    }

    [Fact]
    public void HintWindowShowsMessageUnderGuiRootAndKillsItself()
    {
        EngineHost.Reset();
        // The hint is expected to appear as a child of this root, which is named _GUIRoot and has
        // a Canvas.
        var root = new GameObject("_GUIRoot", typeof(RectTransform), typeof(Canvas));
        var prefab = new GameObject("Hint", typeof(RectTransform), typeof(Text));
        prefab.SetActive(false);
        prefab.AddComponent<View.UI.HintWindow.HintWindow>();
        var shower = new GameObject("Shower").AddComponent<View.UI.HintWindow.ShowHintWindow>();
        shower.hintWindow = prefab;
        shower.message = "Hold to see the hint";

        // DisplayHintMessage instantiates the hint prefab under the root and puts the shower's
        // message into its Text.
        shower.DisplayHintMessage();
        Transform hint = root.transform.GetChild(0);
        Assert.Equal("Hold to see the hint", hint.GetComponent<Text>().text);

        hint.GetComponent<View.UI.HintWindow.HintWindow>().KillWindow();
        // The hint is gone from the root only after a step, since removal takes effect at the end
        // of the frame.
        EngineHost.Step(0.1f);
        Assert.Equal(0, root.transform.childCount);
    }
}
