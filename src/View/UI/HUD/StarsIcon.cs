using UnityEngine;

namespace View.UI.HUD
{
    /// <summary>
    /// A row of stars; level N lights the first N.
    /// </summary>
    public class StarsIcon : MonoBehaviour
    {
        public GameObject[] litStars;

        public int level
        {
            set
            {
                if (litStars == null)
                    return;
                for (int i = 0; i < litStars.Length; i++)
                {
                    if (litStars[i] != null)
                        litStars[i].SetActive(i < value);
                }
            }
        }
    }
}
