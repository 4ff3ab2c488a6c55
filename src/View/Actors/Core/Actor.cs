using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using View.UI.OverheadUI;

namespace View.Actors.Core
{
    /// <summary>
    /// A scene object with an id that lives in a room: display mode, selection, one overhead icon,
    /// a shadow, and clicks reported with the id (or handed to the redirection target while one
    /// is set).
    /// </summary>
    public abstract class Actor<TId> : MonoBehaviour, IPointerClickHandler
    {
        public class PointerClickEvent : UnityEvent<TId, PointerEventData> { }

        /// <summary>Optional blob shadow under the actor, hidden while it uses equipment.</summary>
        public Renderer shadowRenderer;

        private readonly PointerClickEvent pointerClickEvent_ = new PointerClickEvent();
        public UnityEvent<TId, PointerEventData> pointerClickEvent { get { return pointerClickEvent_; } }

        public TId id { get; private set; }
        public View.Rooms.RoomConductor roomConductor { get; protected set; }
        public DisplayMode displayMode { get; private set; }
        public Vector3 position { get { return transform.position; } }

        protected IActorSharedDataProvider sharedDataProvider { get; private set; }
        protected OverheadUIIcon currentOverheadUIIcon { get; private set; }
        /// <summary>While set, pointer clicks on this actor are handed to this object instead.</summary>
        protected GameObject eventRedirectionTarget { get; set; }

        private OverheadIconInstanceHolder currentOverheadUIHolder;

        protected void Awake()
        {
        }

        /// <summary>
        /// The actor is parented under the room object, keeping its world pose.
        /// </summary>
        protected void Init(IActorSharedDataProvider sharedDataProvider, TId id, View.Rooms.RoomConductor roomConductor, DisplayMode displayMode)
        {
            this.sharedDataProvider = sharedDataProvider;
            this.id = id;
            this.roomConductor = roomConductor;
            this.displayMode = displayMode;

            if (roomConductor != null && roomConductor.roomObject != null)
                transform.SetParent(roomConductor.roomObject.transform, true);
        }

        public virtual void Destroy()
        {
            RemoveOverheadUIIcon();
            pointerClickEvent_.RemoveAllListeners();
            Object.Destroy(gameObject);
        }

        public virtual void SetSelection(bool selected)
        {
        }

        public virtual void SetDisplayMode(DisplayMode displayMode)
        {
            this.displayMode = displayMode;
        }

        /// <summary>
        /// The icon replaces the one shown before and follows the actor.
        /// </summary>
        public void SetOverheadUIIcon(OverheadIconInstanceHolder holder, bool visible = true)
        {
            if (holder == null || holder.icon == null)
                return;

            if (currentOverheadUIHolder != holder)
                RemoveOverheadUIIcon();

            currentOverheadUIHolder = holder;
            currentOverheadUIIcon = holder.icon;
            currentOverheadUIIcon.owner = this;
            currentOverheadUIIcon.worldPositionProvider = new TransformWorldPositionProvider(transform);
            currentOverheadUIIcon.visible = visible;
        }

        public void RemoveOverheadUIIcon()
        {
            if (currentOverheadUIHolder != null)
            {
                currentOverheadUIHolder.Destroy();
                currentOverheadUIHolder = null;
            }
            currentOverheadUIIcon = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventRedirectionTarget != null)
            {
                var target = eventRedirectionTarget.GetComponent<IPointerClickHandler>();
                if (target != null && !ReferenceEquals(target, this))
                    target.OnPointerClick(eventData);
                return;
            }

            pointerClickEvent_.Invoke(id, eventData);
        }

        protected virtual void OnDestroy()
        {
            RemoveOverheadUIIcon();
        }
    }
}
