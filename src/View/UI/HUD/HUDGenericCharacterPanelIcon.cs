using UnityEngine;
using UnityEngine.UI;
using View.UI.Base;

namespace View.UI.HUD
{
    /// <summary>
    /// A task icon of a character HUD panel: exercise sprite, tier badge, count and a done mark.
    /// An empty icon shows only its background in the empty colour.
    /// </summary>
    public class HUDGenericCharacterPanelIcon : UIGenericMonoBehaviour
    {
        public Color enabledColor = Color.white;
        public Color emptyColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        public Sprite exerciseSprite { set { genericView.SetSprite("TaskIcon", value); } }

        /// <summary>An unknown tier hides the badge.</summary>
        public int tier
        {
            set
            {
                var tiers = Core.Assets.SingletonResource<GUICollections>.instance.exerciseLevelSpritesList;
                Sprite sprite = (tiers != null && value >= 0 && value < tiers.array.Length) ? tiers.array[value] : null;
                genericView.SetSprite("ImgTier", sprite);
                genericView.SetActive("ImgTier", sprite != null);
            }
        }

        public string txtCount { set { genericView.SetText("TaskCount", value); } }

        public bool done { set { genericView.SetActive("Done", value); } }

        public virtual bool empty
        {
            set
            {
                genericView.SetActive("TaskIcon", !value);
                genericView.SetActive("TaskCount", !value);
                if (value)
                {
                    genericView.SetActive("ImgTier", false);
                    genericView.SetActive("Done", false);
                }
                var background = GetComponent<Image>();
                if (background != null)
                    background.color = value ? emptyColor : enabledColor;
            }
        }
    }
}
