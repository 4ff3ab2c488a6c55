using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View.UI.Base;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// An overhead icon with one picture, an optional tier badge and a click.
    /// </summary>
    public class SingleActionIcon : UIGenericMonoBehaviour
    {
        /// <summary>
        /// A holder set up in the inspector with the icon prefab, instantiated at run time.
        /// </summary>
        [Serializable]
        public class Holder : OverheadIconInstanceHolder<SingleActionIcon>
        {
        }

        public readonly UnityEvent onClick = new UnityEvent();

        private bool buttonBound;

        public Sprite icon { set { genericView.SetSprite("icon", value); } }

        /// <summary>A negative level hides the badge.</summary>
        public int level
        {
            set
            {
                var tiers = Core.Assets.SingletonResource<GUICollections>.instance.exerciseLevelSpritesList;
                Sprite sprite = (tiers != null && value >= 0 && value < tiers.array.Length) ? tiers.array[value] : null;
                genericView.SetSprite("level", sprite, true);
                genericView.SetActive("level", sprite != null, true);
            }
        }

        private void Awake()
        {
            BindButton();
        }

        private void BindButton()
        {
            if (buttonBound)
                return;
            buttonBound = true;
            Button button = GetComponentInChildren<Button>(true);
            if (button != null)
                button.onClick.AddListener(onClick.Invoke);
        }
    }
}
