using UnityEngine;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// Which UIRoot child a page's object is placed under.
    /// </summary>
    public enum UIType
    {
        Root3D,
        Root2D,
        Follow3D,
        Trace3D
    }

    /// <summary>
    /// HideOther hides the other back-stack pages when shown; NeedBack only joins the back stack;
    /// DoNothing pages are neither stacked nor hide anything.
    /// </summary>
    public enum UIMode
    {
        HideOther,
        DoNothing,
        NeedBack
    }

    /// <summary>
    /// A screen shown by UIManager: its object is built once from the prefab at uiPath, Awake runs
    /// once on it, and Refresh runs on every show.
    /// </summary>
    public abstract class UIPage
    {
        public UIType type;
        public UIMode mode;
        protected string uiPath;
        public object data;

        public Transform transform { get; private set; }

        protected UIPage(UIType type, UIMode mode)
        {
            this.type = type;
            this.mode = mode;
        }

        public virtual void Awake(GameObject go)
        {
        }

        public virtual void Refresh()
        {
        }

        public virtual void Hide()
        {
            transform.gameObject.SetActive(false);
        }

        public bool isActive
        {
            get { return transform != null && transform.gameObject.activeSelf; }
        }

        /// <summary>
        /// Builds the page's object under its UIRoot child on the first show, then activates it.
        /// </summary>
        internal void Build()
        {
            if (transform == null)
            {
                GameObject prefab = Resources.Load(uiPath) as GameObject;
                GameObject go = Object.Instantiate(prefab, UIRoot.Instance.GetRoot(type));
                transform = go.transform;
                Awake(go);
            }
            transform.gameObject.SetActive(true);
        }
    }
}
