/*
 * Shows a tooltip next to a given UI element, either with caller-supplied text or with the
 * localized name and description of a resource. In Awake, the cost lists of the buy-with-resources
 * and gym-unlock windows are wired to these methods, so their hint requests open and close it.
 */
using System.Linq;
using Data;
using Data.PlayerProfile;
using Presentation.Base;
using UnityEngine;
using View.UI.Windows;

namespace Presentation.Facades
{
  [DisallowMultipleComponent]
  [AddComponentMenu("Kingdom/Presentation/Facades/Tooltip Presenter")]
  public class TooltipPresenter : BasePresentationFacade
  {
    private TooltipView view
    {
      get { return gui.tooltip; }
    }

    private void Awake()
    {
      SubscribeScrollView(gui.buyWithResources.costView);
      SubscribeScrollView(gui.gymUnlock.costView);
    }

    private void SubscribeScrollView(CostViewSubList costView)
    {
      costView.onShowHintRequest   += ShowTooltipForResourceNear;
      costView.onHideTooltipRequest += Hide;
    }

    public void Hide()
    {
      view.Hide();
    }

    public void Show(string title, string desc, RectTransform target)
    {
      view.title       = title;
      view.description = desc;
      view.Show(target);
    }

    public void ShowTooltipForResourceNear(ResourceType resourceType, RectTransform target)
    {
      // Resource types without an info row log an error and show nothing, rather than an empty
      // tooltip.
      var info = DataTables.instance.resourcesInfo.FirstOrDefault(i => i.resourceId == resourceType);
      if (info == null)
      {
        Debug.LogErrorFormat("Tooltip: can't find info for resourece {0}, skip showing.", resourceType);
        return;
      }
      
      view.title       = Loc.Get(info.resourceNameLocId);
      view.description = Loc.Get(info.resourceDescriptiontLocId);
      view.Show(target);
    }

  }
}
