// Stand-in for the phone: it does the platform's part for the shared app (main thread,
// Appearing and Disappearing, popups, alerts), draws the screen as text and takes typed taps.
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Modie.Consola
{
    public class Phone : IDisposable
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(90);

        readonly MainThread mainThread = new MainThread();
        AlertArguments alert;

        public App App { get; }

        NavigationPage Navigation => (NavigationPage)App.MainPage;

        PopupPage TopPopup => PopupNavigation.Instance.Pages.LastOrDefault();

        public Phone(string dbPath, int width = 400, int height = 800)
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            Device.PlatformServices = new PlatformServices(mainThread);
            Device.Info = new ScreenInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<AdInterstitial, ConsoleAd>();
            // On a phone the platform answers this signal by showing a dialog; here the alert's
            // arguments are only kept until a typed command names one of its buttons, and
            // RunUntilIdle stops while one waits.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alert = args);
            App.ScreenWidth = width;
            App.ScreenHeight = height;

            App = new App(dbPath);
            Navigation.IsPlatformEnabled = true;
            Navigation.Pushed += (sender, e) =>
            {
                var stack = Navigation.Navigation.NavigationStack;
                Hide(stack[stack.Count - 2]);
                Show(e.Page);
            };
            Navigation.Popped += (sender, e) =>
            {
                Hide(e.Page);
                Show(Navigation.CurrentPage);
            };
            Navigation.PoppedToRoot += (sender, e) =>
            {
                foreach (Page page in ((PoppedToRootEventArgs)e).PoppedPages)
                    Hide(page);
                Show(Navigation.CurrentPage);
            };
            App.SendStart();
            Show(Navigation.CurrentPage);
            RunUntilIdle();
        }

        static void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            ((IPageController)page).SendAppearing();
        }

        static void Hide(Page page) => ((IPageController)page).SendDisappearing();

        /// <summary>
        /// Runs the main thread's work until the app waits for the user: nothing queued and no
        /// async work running, or an alert waiting for its answer.
        /// </summary>
        void RunUntilIdle()
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            DateTime deadline = DateTime.UtcNow + Patience;
            while (true)
            {
                while (mainThread.TryTake(out Action work, TimeSpan.Zero))
                    work();
                if (alert != null || mainThread.Running == 0)
                    return;
                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !mainThread.TryTake(out Action next, left))
                    throw new TimeoutException("The app did not come to rest.");
                next();
            }
        }

        /// <summary>
        /// Carries out one typed command and waits until the app is idle again; returns what the
        /// phone has to say, or null.
        /// </summary>
        public string Do(string command)
        {
            string said = Act(command.Trim());
            RunUntilIdle();
            return said;
        }

        string Act(string command)
        {
            if (alert != null)
            {
                AlertArguments answered = alert;
                string button = new[] { answered.Accept, answered.Cancel }
                    .FirstOrDefault(b => b != null && string.Equals(b, command, StringComparison.OrdinalIgnoreCase));
                if (button == null)
                    return "Answer the alert first.";
                alert = null;
                answered.SetResult(button == answered.Accept);
                return null;
            }

            Element screen = (Element)TopPopup ?? Navigation.CurrentPage;
            if (command.StartsWith("tap "))
            {
                string name = command.Substring(4).Trim();
                View view = Find(screen, e => e.StyleId == name) as View;
                if (view == null)
                    return "There is no " + name + " on the screen.";
                for (Element e = view; e != null; e = e.Parent)
                    if (e is VisualElement ve && !ve.IsEnabled)
                        return null;
                for (View v = view; v != null; v = v.Parent as View)
                {
                    // Only a TapGestureRecognizer on the named view or on a parent view is fired,
                    // so tapping a Button here raises no Clicked, unlike on a phone.
                    TapGestureRecognizer tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped(v);
                        return null;
                    }
                }
                return null;
            }
            if (command.StartsWith("select "))
            {
                if (!(Find(screen, e => e is ListView) is ListView list))
                    return "There is no list on the screen.";
                if (!int.TryParse(command.Substring(7), out int row) || row < 0 || row >= list.ItemsSource.Cast<object>().Count())
                    return "There is no such row.";
                list.NotifyRowTapped(row, null);
                return null;
            }
            if (command == "outside")
            {
                if (TopPopup != null && TopPopup.CloseWhenBackgroundIsClicked)
                    PopupNavigation.Instance.PopAsync();
                return null;
            }
            if (command == "back")
            {
                if (TopPopup != null)
                    PopupNavigation.Instance.PopAsync();
                else if (!Navigation.SendBackButtonPressed())
                    return "This is the first page; quit leaves the app.";
                return null;
            }
            return "Commands: tap NAME, select N, outside, back, an alert's button, quit.";
        }

        /// <summary>
        /// The first visible element, in screen order, that fits.
        /// </summary>
        static Element Find(Element element, Func<Element, bool> fits)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return null;
            if (fits(element))
                return element;
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Element found = Find(child, fits);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The screen as text: the page, the popup shown over it and a waiting alert.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            Page page = Navigation.CurrentPage;
            text.Append("== ").Append(page.GetType().Name);
            if (NavigationPage.GetHasNavigationBar(page) && !string.IsNullOrEmpty(page.Title))
                text.Append(": ").Append(page.Title);
            text.AppendLine(" ==");
            Draw(page, text);
            if (TopPopup != null)
            {
                text.AppendLine("-- popup " + TopPopup.GetType().Name + " --");
                Draw(TopPopup, text);
            }
            if (alert != null)
            {
                text.AppendLine("-- alert: " + alert.Title + " --");
                text.AppendLine(alert.Message);
                text.AppendLine(string.Join("  ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
            }
            return text.ToString();
        }

        static void Draw(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            string shows = null;
            if (element is Label label)
                shows = label.Text;
            else if (element is Image image)
                shows = image.Source is UriImageSource uri ? uri.Uri?.ToString() : (image.Source as FileImageSource)?.File;
            string line = string.Join(" ", new[] { string.IsNullOrEmpty(element.StyleId) ? null : "[" + element.StyleId + "]", shows }
                .Where(s => !string.IsNullOrEmpty(s)));
            if (line.Length > 0)
                text.AppendLine(line);

            if (element is ListView list)
                DrawRows(list.ItemsSource, list.ItemTemplate, text);
            else if (element is ItemsView items)
                DrawRows(items.ItemsSource, items.ItemTemplate, text);
            else
                foreach (Element child in ((IElementController)element).LogicalChildren)
                    Draw(child, text);
        }

        static void DrawRows(IEnumerable source, DataTemplate template, StringBuilder text)
        {
            int row = 0;
            foreach (object item in source ?? new object[0])
            {
                text.AppendLine("row " + row++ + ":");
                object content = template.CreateContent();
                View view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                Draw(view, text);
            }
        }

        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
    }
}
