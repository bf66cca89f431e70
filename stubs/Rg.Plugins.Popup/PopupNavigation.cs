// Stand-in for Rg.Plugins.Popup's PopupNavigation (the library is not served here): it keeps the
// stack of shown popups, last pushed on top; the phone draws the top one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static PopupStack Instance { get; } = new PopupStack();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);

        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);
    }

    public class PopupStack
    {
        readonly List<PopupPage> pages = new List<PopupPage>();

        /// <summary>
        /// The shown popups, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> Pages => pages;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            pages.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (pages.Count == 0)
                throw new InvalidOperationException("There is no popup to close.");
            pages.RemoveAt(pages.Count - 1);
            return Task.CompletedTask;
        }
    }
}
