using UnityEngine;
using Galrinex.VrPlayer.Internal;

namespace Galrinex.VrPlayer.View.Internal
{
    /// <summary>
    /// Which UIRoot child a view's object is placed under.
    /// </summary>
    public enum ViewType
    {
        WorldRoot,
        FollowRoot
    }

    /// <summary>
    /// NeedBack marks the tab views a back action would close; None the others. BaseView keeps no
    /// back stack, so nothing reads the mode.
    /// </summary>
    public enum ViewMode
    {
        None,
        NeedBack
    }

    /// <summary>
    /// The home menu tabs, in the order of the menu's toggles: the value is the toggle index.
    /// </summary>
    public enum SelectedType
    {
        Recommand,
        Panorama,
        Movie3D,
        Brand,
        Subject,
        Local
    }

    /// <summary>
    /// Whether the home menu shows its small or its big button group.
    /// </summary>
    public enum ViewState
    {
        Small,
        Big
    }

    /// <summary>
    /// A view looked after by a mediator: its object is built from the prefab named prefabName under
    /// the UIRoot child for its type, before the subclass constructor body runs.
    /// </summary>
    public abstract class BaseView
    {
        protected GameObject viewObject;

        protected BaseView(string prefabName, ViewType type, ViewMode mode)
        {
            GameObject prefab = Resources.Load(prefabName) as GameObject;
            Transform root = UIRoot.Instance.GetRoot(type == ViewType.FollowRoot ? UIType.Follow3D : UIType.Root3D);
            viewObject = Object.Instantiate(prefab, root);
        }

        /// <summary>
        /// Hooks for showing and hiding the view. Nothing in the program shows or hides a view, so
        /// BaseView does not call them.
        /// </summary>
        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        /// <summary>
        /// Runs in Destroy while the view's object is still whole.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Calls OnDestroy, then destroys the view's object (at the end of the frame, as the engine
        /// does).
        /// </summary>
        public void Destroy()
        {
            OnDestroy();
            Object.Destroy(viewObject);
        }
    }
}
