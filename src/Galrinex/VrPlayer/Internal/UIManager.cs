using System;
using System.Collections.Generic;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// Shows and closes pages, one page object per class, and keeps the back stack of HideOther and
    /// NeedBack pages; closing the top page shows the one beneath it again.
    /// </summary>
    public static class UIManager
    {
        private static Dictionary<Type, UIPage> pages = new Dictionary<Type, UIPage>();
        private static List<UIPage> backStack = new List<UIPage>();

        public static void ShowPage<T>() where T : UIPage, new()
        {
            Show(GetPage<T>());
        }

        /// <summary>
        /// The data stays with the page for later shows that pass none.
        /// </summary>
        public static void ShowPage<T>(object data) where T : UIPage, new()
        {
            T page = GetPage<T>();
            page.data = data;
            Show(page);
        }

        public static void ClosePage<T>() where T : UIPage
        {
            UIPage page;
            if (pages.TryGetValue(typeof(T), out page))
            {
                Close(page);
            }
        }

        /// <summary>
        /// Closes the top page of the back stack.
        /// </summary>
        public static void ClosePage()
        {
            if (backStack.Count > 0)
            {
                Close(backStack[backStack.Count - 1]);
            }
        }

        /// <summary>
        /// Hides every shown page before its scene is left; the scene load destroys their objects
        /// and the next show builds them again.
        /// </summary>
        public static void HideAll()
        {
            foreach (UIPage page in new List<UIPage>(pages.Values))
            {
                if (page.isActive)
                {
                    page.Hide();
                }
            }
            pages.Clear();
            backStack.Clear();
        }

        private static T GetPage<T>() where T : UIPage, new()
        {
            UIPage page;
            // A page whose object went with an earlier scene is made anew.
            if (!pages.TryGetValue(typeof(T), out page) || page.transform == null)
            {
                page = new T();
                pages[typeof(T)] = page;
            }
            return (T)page;
        }

        private static void Show(UIPage page)
        {
            // A page shown again while it is shown is hidden first, so that each Refresh is paired
            // with a Hide (the tab toggles of the home menu open their page twice).
            if (page.isActive)
            {
                page.Hide();
            }
            if (page.mode != UIMode.DoNothing)
            {
                if (page.mode == UIMode.HideOther)
                {
                    foreach (UIPage other in backStack.ToArray())
                    {
                        if (other != page && other.isActive)
                        {
                            other.Hide();
                        }
                    }
                }
                backStack.Remove(page);
                backStack.Add(page);
            }
            page.Build();
            page.Refresh();
        }

        private static void Close(UIPage page)
        {
            bool wasTop = backStack.Count > 0 && backStack[backStack.Count - 1] == page;
            backStack.Remove(page);
            if (!page.isActive)
            {
                return;
            }
            page.Hide();
            if (wasTop && backStack.Count > 0)
            {
                UIPage beneath = backStack[backStack.Count - 1];
                beneath.Build();
                beneath.Refresh();
            }
        }
    }
}
