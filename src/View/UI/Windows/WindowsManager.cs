using System.Collections.Generic;
using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// Shows and hides the registered windows. Showing a window closes the ones open before it,
    /// except that a modal window opens on top of them; hiding a window closes the modal windows
    /// above it as well. While any open window asks for it, the overhead icons are hidden.
    /// </summary>
    public class WindowsManager
    {
        private readonly Dictionary<UIBaseView, Type> types = new Dictionary<UIBaseView, Type>();
        private readonly List<UIBaseView> opened = new List<UIBaseView>();
        private readonly GameObject overheadRoot;

        public WindowsManager(GameObject overheadRoot)
        {
            this.overheadRoot = overheadRoot;
        }

        /// <summary>
        /// The window starts hidden; from now on its Show and Hide go through this manager.
        /// </summary>
        public void Register(UIBaseView view, Type type)
        {
            if (view == null)
                return;

            types[view] = type;
            view.OnShow_WndManager = () => Show(view);
            view.OnHide_WndManager = () => Hide(view);
            view.gameObject.SetActive(false);
        }

        public Type GetCurrentType()
        {
            UIBaseView top = GetCurrentWindow();
            if (top == null)
                return Type.None;
            Type type;
            return types.TryGetValue(top, out type) ? type : Type.Other;
        }

        public UIBaseView GetCurrentWindow()
        {
            Prune();
            return opened.Count > 0 ? opened[opened.Count - 1] : null;
        }

        public void Show(UIBaseView view)
        {
            Prune();
            if (opened.Count > 0 && opened[opened.Count - 1] == view)
            {
                view.ShowHideInternal(true);
                return;
            }

            opened.Remove(view);
            if (!view.isModal)
            {
                for (int i = opened.Count - 1; i >= 0; i--)
                {
                    UIBaseView other = opened[i];
                    opened.RemoveAt(i);
                    other.ShowHideInternal(false);
                }
            }

            opened.Add(view);
            view.ShowHideInternal(true);
            UpdateOverhead();
        }

        public void Hide(UIBaseView view)
        {
            Prune();
            int index = opened.IndexOf(view);
            if (index >= 0)
            {
                for (int i = opened.Count - 1; i > index; i--)
                {
                    UIBaseView above = opened[i];
                    opened.RemoveAt(i);
                    above.ShowHideInternal(false);
                }
                opened.Remove(view);
            }

            view.ShowHideInternal(false);
            UpdateOverhead();
        }

        private void Prune()
        {
            opened.RemoveAll(v => v == null);
        }

        private void UpdateOverhead()
        {
            if (overheadRoot == null)
                return;

            bool hide = false;
            foreach (var view in opened)
                hide |= view.hideOverhead;
            overheadRoot.SetActive(!hide);
        }
    }
}
