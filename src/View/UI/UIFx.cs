using System;
using UnityEngine;
using UnityEngine.UI;

namespace View.UI
{
    /// <summary>
    /// Reward effects: an icon with the amount appears at a point and flies to the HUD counter of
    /// its kind, then disappears.
    /// </summary>
    public class UIFx : MonoBehaviour
    {
        [Serializable]
        public class FxKind
        {
            public UiFxSprite sprite;
            public Sprite icon;
            public Transform target;
        }

        public GameObject fxPrefab;
        public FxKind[] kinds;
        public float flyTime = 0.8f;

        public int activeCount { get; private set; }

        /// <summary>
        /// An effect kept in place stays where it appears and vanishes after the fly time.
        /// </summary>
        public GameObject AddFx(UiFxSprite sprite, int amount, Vector3 position, bool keepInPlace)
        {
            if (fxPrefab == null)
                return null;

            FxKind kind = kinds != null ? Array.Find(kinds, k => k != null && k.sprite == sprite) : null;

            GameObject fx = UnityEngine.Object.Instantiate(fxPrefab, transform);
            fx.transform.position = position;
            fx.SetActive(true);

            Image image = fx.GetComponentInChildren<Image>();
            if (image != null && kind != null)
                image.sprite = kind.icon;
            Text text = fx.GetComponentInChildren<Text>();
            if (text != null)
                text.text = "+" + amount;

            activeCount++;
            Vector3 target = (!keepInPlace && kind != null && kind.target != null) ? kind.target.position : position;
            LeanTween.move(fx, target, flyTime).setOnComplete(() =>
            {
                activeCount--;
                UnityEngine.Object.Destroy(fx);
            });
            return fx;
        }
    }
}
