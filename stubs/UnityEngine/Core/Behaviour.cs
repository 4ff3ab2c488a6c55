// Stands in for the Unity engine: UnityEngine.Behaviour (a component that can be enabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (go != null)
                    Lifecycle.Refresh(this);
            }
        }

        internal void SetEnabledQuiet(bool value)
        {
            isEnabled = value;
        }

        internal override bool IsEnabled
        {
            get { return isEnabled; }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go != null && go.activeInHierarchy; }
        }
    }
}
