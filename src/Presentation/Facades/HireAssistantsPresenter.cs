/*
 * Fills the hire-assistants window with candidates and hires the one the player picks. When the
 * view is shown, UpdateView fetches the hire list, stores it in `trainers`, and writes each
 * candidate's name, cost, first skill and portrait into a list item tagged with its index. A click
 * on an item uses that index to find the candidate again and asks the logic to hire it. Each
 * portrait comes from a temporary assistant created in the logic, and these are killed when the
 * list is rebuilt and when the window hides.
 */
using System.Collections.Generic;
using BridgeBinder;
using Data;
using Data.Assistants;
using InspectorHelpers;
using Logic.Assistants.Facade;
using Presentation.Base;
using UnityEngine;
using View.Actors;
using View.UI;

namespace Presentation.Facades
{
  [BindBridgeInterface(typeof(HireAssistantsLogic))]
  [DisallowMultipleComponent]
  [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Hire Assistants")]
  public class HireAssistantsPresenter : BasePresentationFacade<HireAssistantsLogic>
  {
    /// <summary>
    /// One icon per skill effect type, indexed by the enum's integer value.
    /// </summary>
    [ReorderableList(LabelsEnumType = typeof(AssistantSkillType))]
    public Sprite[] assistantSkillTypeIcons;

    /// <summary>
    /// Hire list from the last UpdateView; it stays null until the window has been shown once, and
    /// item clicks are ignored until then.
    /// </summary>
    private List<AssistantHireInfo> trainers;

    private HireAssistantsView view
    {
      get { return gui.hireAssistants; }
    }

    [BindBridgeSubscribe]
    private void Subscribe(HireAssistantsLogic logic)
    {
      this.logic = logic;
    }

    private void Awake()
    {
      
      view.OnShowHandler.AddListener(UpdateView);
      view.hireItems.OnItemSelected_Callback += OnHireItemSelected;
      view.OnHideHandler.AddListener(OnHidden);
    }

    private void OnHireItemSelected(HireAssistantsViewItem item)
    {
      if (trainers == null) return;

      // `item.idx` was set to the position in this same list during UpdateView, so it selects the
      // matching candidate.
      var trainer = trainers[item.idx];
      if (logic.Hire(trainer)) 
        view.Hide();
    }

    private void UpdateView()
    {
      view.hireItems.UpdateItemsCount(3);
      trainers = logic.GetHireList();
      // Kills the temporary assistants from the previous fill before GetPortraitObject creates new
      // ones, so they do not pile up over repeated shows.
      logic.KillTmpAssistants();
      for (var i = 0; i < trainers.Count; i++)
      {
        var viewItem    = view.hireItems[i];
        var trainerInfo = trainers[i];
        viewItem.idx                                   = i;
        viewItem.assistantName                         = Loc.Get(trainerInfo.locName);
        viewItem.hireCost                              = trainerInfo.hireCost;

        var firstSkill = logic.GetFirstSkill(trainerInfo);
        viewItem.skillIcon   = GetIconForAssistantSkill(firstSkill);
        // Shows the effect amount with a percent sign, for example 15 becomes "15%".
        viewItem.skillAmount = string.Format("{0}%", firstSkill.effectAmount);
        
        var portraitObject = GetPortraitObject(trainerInfo);
        viewItem.SetPortrat(portraitObject);
      }
    }
    
    /// <summary>
    /// Creates a temporary assistant, hides its actor in the scene and returns that actor's
    /// portrait object; the bounds output is not used.
    /// </summary>
    GameObject GetPortraitObject(AssistantHireInfo trainerInfo)
    {
      var assistantId      = logic.CreateAssistantTmp(trainerInfo);
      var interactionProvider = GetComponent<Providers.ICharacterInteractionProvider>();
      var characterActor      = interactionProvider.GetCharacterActor(assistantId);
      characterActor.SetDisplayMode(DisplayMode.Hidden);
      Bounds bounds;
      return characterActor.GetPortraitObject(out bounds);
    }
    
    public Sprite GetIconForAssistantSkill(AssistantSkillInfo assistentSkillInfo)
    {
      var skillIndex = (int) assistentSkillInfo.effectType;
      // Effect types past the end of the icon array get no icon, so a short array leaves those
      // items blank instead of throwing.
      if (skillIndex >= assistantSkillTypeIcons.Length)
        return null;
      return assistantSkillTypeIcons[skillIndex];
    }
    
    void OnHidden() => logic.KillTmpAssistants();
  }
  
  
}
