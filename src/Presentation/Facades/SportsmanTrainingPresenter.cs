/*
 * Runs the sportsman training window for a selected sport equipment item. Selecting an available
 * sport item stores it, loads its exercises into the view and shows it. Choosing an exercise
 * either trains the selected character, or walks the player through buying what is missing. That
 * means a sportsman of the required type, or one unit of the required resource with bucks or
 * through the shop. Static sportsman events are subscribed only while the window is open, so the
 * exercise list refreshes when sportsmen change type or are newly spawned.
 */
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using EventSystem = Core.EventSystem;
using Core.Analytics;
using Data;
using Data.Estate.Info;
using Data.Person;
using Data.Room;
using Data.Sport;
using Logic.Facades;
using Logic.Persons;
using Logic.Persons.Events;
using Presentation.Base;
using UnityEngine;
using View.UI;
using View.UI.Base;

namespace Presentation.Facades
{
  [BindBridgeInterface(typeof(SportsmanTrainingLogic))]
  [DisallowMultipleComponent]
  [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sportsman Training")]
  public class SportsmanTrainingPresenter : BasePresentationFacade<SportsmanTrainingLogic>
  {
    /// <summary>
    /// Equipment the window is showing, set on selection and cleared on deselection; exercise picks
    /// and return-from-shop logic do nothing without it.
    /// </summary>
    private IEquipmentInfo selectedEquipment;
    /// <summary>
    /// Exercises last sent to the view; the view reports picks as indexes into this list.
    /// </summary>
    private List<SportExercise> currentExercises;
    /// <summary>
    /// Set while the shop is opened from this window, so hiding the training view to show the shop
    /// keeps the equipment selected. Each show of the window resets it.
    /// </summary>
    private bool skipDeselectOnViewHide = false;

    private SportsmanTrainingView view
    {
      get { return gui.sportsmanTrainingView; }
    }

    [BindBridgeSubscribe]
    private void Subscribe(SportsmanTrainingLogic sportsmanTrainingLogic)
    {
      this.logic = sportsmanTrainingLogic;
    }

    private void Awake()
    {
      equipmentInteractionProvider.onEquipmentSelected   += OnEquipmentSelected;
      equipmentInteractionProvider.onEquipmentDeselected += OnEquipmentDeselected;
      view.OnHide_Callback += () =>
                              {
                                OnViewHided();
                                RemoveWindowEventHandlers();
                              };
      view.onExerciseSelected += OnExerciseSelected;
      // Static handlers are added on each show and removed on hide and destroy, so they are
      // registered only while the window is visible.
      view.OnShow_Callback += () =>
                              {
                                EventSystem.StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event += OnSportsmanTypeChangedEvent;
                                EventSystem.StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Event    += OnCharacterBirthEvent;
                                UpdateView();
                                skipDeselectOnViewHide = false;
                              };
    }

    /// <summary>
    /// A window still shown when the scene goes never hides, so its handlers are removed here.
    /// </summary>
    private void OnDestroy()
    {
      RemoveWindowEventHandlers();
    }

    private void RemoveWindowEventHandlers()
    {
      EventSystem.StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event -= OnSportsmanTypeChangedEvent;
      EventSystem.StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Event    -= OnCharacterBirthEvent;
    }

    private void OnCharacterBirthEvent(Person person, bool restored, CharacterDestination spawnDestination)
    {
      // Restored sportsmen are skipped, so loading a save does not refresh the view for every
      // sportsman.
      if (person is PersonSportsman && !restored)
        UpdateView();
    }

    private void OnSportsmanTypeChangedEvent(PersonSportsman personSportsman, SportsmanType sportsmanType)
    {
      UpdateView();
    }

    private void OnExerciseSelected(int exerciseindex)
    {
      if (currentExercises == null || selectedEquipment == null) return;
      var exercise = currentExercises[exerciseindex];
      // With resources available, the view is refreshed before training; the window closes only if
      // Train reports success.
      if (logic.HasResourcesForExercise(exercise))
      {
        UpdateView();
        if (logic.Train(exercise, selectedEquipment.id, characterInteractionProvider.selectedCharacterId))
          view.Hide();
      }
      else
      {
        // Counts sportsmen of the source type that are entering, idle or finished with an
        // exercise. With none, the player is offered a purchase. If sportsmen exist and the
        // resource count is nonzero, this branch ends with no further action.
        var sportsmenCount = logic.sportsmanManager.GetSportsmanCount(exercise.trainFrom, null, PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete);
        if (sportsmenCount == 0)
        {
          EvaluateSportsmenPurchase(exercise.trainFrom, sportsmenCost =>
                                                        {
                                                          // After paying, a female sportsman of the needed
                                                          // type is created, and the selection is replayed
                                                          // through DelayedInvoke.
                                                          if (logic.playerProfile.SpendMoney(sportsmenCost, new Analytics.MoneyInfo("Sportsmen", "exercise purchase"), false))
                                                          {
                                                            logic.sportsmanManager.CreateSportsman(exercise.trainFrom, PersonAppearance.Gender.Female, new Analytics.MoneyInfo("BuyWithBucks", exercise.trainFrom.ToString()));
                                                            DelayedInvoke(() => OnExerciseSelected(exerciseindex));
                                                          }
                                                        }, null);
          return;
        }

        var resourcesCount = logic.storage.GetResourcesCount(exercise.needResource);
        if (resourcesCount == 0)
        {
          var confirmWithBucks = gui.confirmWithBucks;
          // The prompt prices one unit of the missing resource and offers the bucks price, with a
          // way to open the shop.
          var cost             = new Cost {type = Cost.CostType.ResourcesOnly};
          cost.AddResource(exercise.needResource, 1);
          confirmWithBucks.OnNeedResources2(cost, logic.storage.GetExtraBucksPrice(cost).value, showNotEnoughBuy: true,showSnooze:false);
          // The flag must be set before the shop opens so that hiding this view does not deselect
          // the equipment. The hide listener brings the player back here afterwards.
          confirmWithBucks.OnOpenShop = () =>
          {
            skipDeselectOnViewHide = true;
            gui.shopUltimate.Show();
            gui.shopUltimate.ShowItems();
            var shop = GetComponent<PresentationUltimateShop>();
            shop.ShowSportResources();
            shop.ScrollToSportResource(exercise.needResource);
            gui.shopUltimate.OnHideHandler.AddListener(ReturnToTrainingAfterShopUltimateHide);
          };
          // On a successful bucks payment, one unit is added to the profile and the same exercise
          // is tried again, now with the resource in stock.
          confirmWithBucks.OnConfirm = () =>
          {
            if (logic.playerProfile.SpendMoney(cost, new Analytics.MoneyInfo("SportClub", "Training"), true))
            {
              logic.playerProfile.AddResource(exercise.needResource, 1, new Analytics.MoneyInfo("SportClub", exercise.needResource.ToString()));
              OnExerciseSelected(exerciseindex);
            }
          };
        }
      }
    }

    private void ReturnToTrainingAfterAgencyHide()
    {
      gui.sportsmenAgency.OnHideHandler.RemoveListener(ReturnToTrainingAfterAgencyHide);
      DelayedInvoke(() =>
                    {
                      if (gui.windows.GetCurrentType() != View.UI.Windows.Type.None)
                        return;
                      if (selectedEquipment != null)
                      {
                        logic.SelectEquip(selectedEquipment.id);
                        view.Show();
                      }
                    });
    }

    /// <summary>
    /// Selects the stored equipment again in the logic before the base navigation returns to this
    /// view.
    /// </summary>
    protected override void GoBackToMyView()
    {
      if (selectedEquipment != null)
      {
        logic.SelectEquip(selectedEquipment.id);
      }

      base.GoBackToMyView();
    }

    protected override UIBaseView GetView()
    {
      return view;
    }

    /// <summary>
    /// Removes itself first, so one shop visit returns here once. The deferred check reopens
    /// training only if no other window has opened and equipment is still selected.
    /// </summary>
    private void ReturnToTrainingAfterShopUltimateHide()
    {
      gui.shopUltimate.OnHideHandler.RemoveListener(ReturnToTrainingAfterShopUltimateHide);
      DelayedInvoke(() =>
                    {
                      if (gui.windows.GetCurrentType() != View.UI.Windows.Type.None)
                        return;
                      if (selectedEquipment != null)
                      {
                        logic.SelectEquip(selectedEquipment.id);
                        view.Show();
                      }
                    });
    }

    /// <summary>
    /// Hiding normally deselects the equipment. After a shop trip, the selection is kept so the
    /// window can reopen on the same item.
    /// </summary>
    private void OnViewHided()
    {
      if (selectedEquipment != null && !skipDeselectOnViewHide)
      {
        equipmentInteractionProvider.DeselectEquipmentIfSelectedRequest(selectedEquipment.id);
      }
    }

    private void OnEquipmentSelected(int id, IEquipmentInfo equipmentInfo)
    {
      // Only Sport subtype items in the Available state open the window; any other selection
      // leaves the current state unchanged.
      if (equipmentInfo.estateType.itemType == Data.Estate.EstateType.Subtype.Sport && equipmentInfo.state == Data.Estate.EstateInteractionState.Available)
      {
        selectedEquipment = equipmentInfo;
        UpdateView();
        view.Show();
      }
    }

    private void OnEquipmentDeselected(int id)
    {
      selectedEquipment = null;
      // Hides only an active view; an inactive one just loses its equipment.
      if (!view.isActiveAndEnabled)

        return;
      view.Hide();
    }

    private void UpdateView()
    {
      if (selectedEquipment != null)
      {
        // Exercises are looked up by the equipment type id. A null result leaves the view's
        // previous contents untouched.
        currentExercises = logic.GetExercisesForEquip(selectedEquipment.estateType.id);
        if (null != currentExercises)
        {
          // The header uses the localized room name from the sport equipment table, or "Unnamed"
          // when the type id has no row.
          var equipment = selectedEquipment != null ? DataTables.instance.sportEquipment.FirstOrDefault(e => e.id == selectedEquipment.estateType.id) : null;
          var
            viewDatas
              = new SportTrainingViewData(currentExercises,
                                          logic.storage,
                                          logic.sportsmanManager,
                                          logic.sportAgencyLogic) {headerText = equipment != null ? Loc.Get(equipment.sportEquipRoomLocId) : "Unnamed"};
          view.FillExercisesFields(viewDatas);
        }
      }
      else
        currentExercises = null;
    }
  }
}
