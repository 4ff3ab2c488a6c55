using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace View.UI.Base
{
    /// <summary>
    /// Gives a view's children names to be reached by: every descendant carrying a
    /// UIGenericViewItem or a nested UIGenericView is listed under its alias (its object name
    /// when the alias is empty). A nested view's own children belong to it, not to this view.
    /// </summary>
    [DisallowMultipleComponent]
    public class UIGenericView : MonoBehaviour
    {
        public string alias;

        private Dictionary<string, Transform> items;

        public Dictionary<string, Transform> itemsDic
        {
            get
            {
                if (items == null)
                    Collect();
                return items;
            }
        }

        public void Init(Transform parentViewTransform)
        {
            Collect();
        }

        private void Collect()
        {
            items = new Dictionary<string, Transform>();
            foreach (Transform child in transform)
                Collect(child);
        }

        private void Collect(Transform t)
        {
            var view = t.GetComponent<UIGenericView>();
            var item = t.GetComponent<UIGenericViewItem>();
            if (view != null || item != null)
            {
                string key = view != null ? view.alias : item.alias;
                if (string.IsNullOrEmpty(key) && item != null)
                    key = item.alias;
                if (string.IsNullOrEmpty(key))
                    key = t.name;
                if (!items.ContainsKey(key))
                    items.Add(key, t);
            }

            if (view != null)
                return;

            foreach (Transform child in t)
                Collect(child);
        }

        /// <summary>
        /// An unknown alias returns null; it is logged unless the caller said it may be missing.
        /// </summary>
        public Transform GetTransform(string alias, bool canBeMissing)
        {
            Transform t;
            if (alias != null && itemsDic.TryGetValue(alias, out t) && t != null)
                return t;

            if (!canBeMissing)
                Debug.LogErrorFormat("UIGenericView '{0}': no item with alias '{1}'.", name, alias);
            return null;
        }

        public Transform GetTransform(string alias)
        {
            return GetTransform(alias, false);
        }

        public T GetComponent<T>(string alias)
        {
            Transform t = GetTransform(alias, false);
            return t != null ? t.GetComponent<T>() : default(T);
        }

        public void SetText(string alias, string text)
        {
            var label = GetComponent<Text>(alias);
            if (label != null)
                label.text = text;
        }

        /// <summary>
        /// This and SetActive and SetButtonCallback do nothing for an alias that is missing; it is
        /// logged unless the caller said it may be missing.
        /// </summary>
        public void SetSprite(string alias, Sprite sprite, bool canBeMissing = false)
        {
            Transform t = GetTransform(alias, canBeMissing);
            var image = t != null ? t.GetComponent<Image>() : null;
            if (image != null)
                image.sprite = sprite;
        }

        public void SetActive(string alias, bool active, bool canBeMissing = false)
        {
            Transform t = GetTransform(alias, canBeMissing);
            if (t != null)
                t.gameObject.SetActive(active);
        }

        public void SetActiveChildren(string alias, bool active)
        {
            Transform t = GetTransform(alias, false);
            if (t == null)
                return;
            foreach (Transform child in t)
                child.gameObject.SetActive(active);
        }

        /// <summary>
        /// The callback replaces whatever the item's button called before.
        /// </summary>
        public void SetButtonCallback(string alias, Action callback, bool canBeMissing = false)
        {
            Transform t = GetTransform(alias, canBeMissing);
            if (t == null)
                return;

            var item = t.GetComponent<UIGenericViewItem>();
            if (item == null)
                item = t.gameObject.AddComponent<UIGenericViewItem>();
            item.SetButtonCallback(callback);
        }
    }
}
