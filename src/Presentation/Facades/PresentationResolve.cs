/*
 * Sends the storage-full resolve event to the player profile component on the same object, passing
 * along whether a warning should be shown first. It also finds the scene GUI root by name on first
 * use and caches it. The handler is added in Awake and removed in OnDestroy, which keeps the
 * lifetime of the static event subscription tied to this component.
 */
using EventSystem = Core.EventSystem;
using Logic.ResolveEvents.Events;
using UnityEngine;
using View.UI;

namespace Presentation.Facades
{
  public class PresentationResolve : MonoBehaviour
  {
    public GUIRoot gui
    {
      get { return GetGUI(); }
    }

    protected GUIRoot                   _gui = null;
    protected PresentationPlayerProfileBase playerProfile;

    private void Awake()
    {
      playerProfile = GetComponent<PresentationPlayerProfileBase>();
      EventSystem.StaticEvent<StorageIsFull.Delegate, bool>.Event += StorageIsFull;
    }

    private void OnDestroy()
    {
      EventSystem.StaticEvent<StorageIsFull.Delegate, bool>.Event -= StorageIsFull;
    }

    private void StorageIsFull(bool showWarningFirst)
    {
      playerProfile.WarnStorageIsFull( showWarningFirst);
    }

    private GUIRoot GetGUI()
    {
      if (_gui != null)
        return _gui;
      // Needs an object named "_GUIRoot" with a GUIRoot component in the scene; the result is
      // cached, so the search runs once.
      _gui = GameObject.Find("_GUIRoot").GetComponent<GUIRoot>();
      return _gui;
    }
  }
}
