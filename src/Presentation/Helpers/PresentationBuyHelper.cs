/*
 * Opens the buy-with-resources window for a cost and computes the extra bucks price for what the
 * player lacks.
 */
using System;
using System.Linq;
using Data;
using Presentation.Providers;
using UnityEngine;
using View.UI;
using View.UI.Windows;

namespace Presentation.Helpers
{
  public static class PresentationBuyHelper
  {
    public static BuyWithResourcesView BuyWithResources(GUIRoot gui, IPlayerProfileInteractionProvider playerProfile, Cost cost, Action buyCallback)
    {
      if (cost.type != Cost.CostType.ResourcesAndCoins && cost.type != Cost.CostType.ResourcesOnly)
      {
        Debug.LogError("BuyWithResources wrong cost type");
        return null;
      }

      var storage = playerProfile.storage;

      // Coin shortfalls are priced in bucks only when the cost has a positive coin value.
      var useBuks = cost.value > 0;
      var view    = gui.buyWithResources;
      view.costView.mediator.SetView(cost, playerProfile);
      view.Show();
      view.genericView.SetButtonCallback("btnBuy", buyCallback);

      var neededCoins = 0;
      if (cost.type == Cost.CostType.ResourcesAndCoins)
      {
        // The coin shortfall is the amount still missing: for example, cost 100 with 60 coins
        // gives 40, which is converted to bucks below.
        if (cost.value > playerProfile.coins) //not enough coins for instant buy
        {
          neededCoins = cost.value - playerProfile.coins;
        }
      }

      var totalFitBucks = 0;
      if (useBuks && neededCoins > 0)
      {
        var fitbucks = Cost.CoinsToFitBucks(neededCoins);
        totalFitBucks += fitbucks;
      }

      // Each resource adds its per-unit bucks price times the shortfall. For example, needing 5
      // with 2 stored adds three units' price; resources already covered add nothing.
      totalFitBucks += (from res in cost.resources
                        let resNeeded = res.Value
                        let resInStorage = storage.GetResourcesCount(res.Key)
                        let priceOn = resNeeded > resInStorage
                        where priceOn
                        select Cost.RecourcePriceInFitbucks(res.Key) * (resNeeded - resInStorage)).Sum();

      view.priceTotal   = totalFitBucks;
      view.extraPriceOn = totalFitBucks > 0;
      return view;
    }
  }
}
