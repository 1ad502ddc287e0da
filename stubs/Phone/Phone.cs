// Stand-in for the phone that runs the app (the Android head and the device): it starts the app
// as Android does, sends the lifecycle and page events, shows the screen in front as text and
// carries out the user's taps and typing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using JalbeNex.app;
using Microsoft.Azure.NotificationHubs;
using Plugin.Settings;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace Phone
{
    /// <summary>
    /// A command the screen can't carry out, such as a tap on a disabled button.
    /// </summary>
    public class RefusedException : Exception
    {
        public RefusedException(string message) : base(message)
        {
        }
    }

    public class Phone
    {
        // One UI thread and one platform for the whole process, as on a phone.
        static UiLoop loop;
        static Phone current;

        App app;
        List<Page> shown = new List<Page>();
        PopupPage shownPopup;
        ActionSheetArguments actionSheet;

        Phone()
        {
        }

        /// <summary>
        /// Starts the app on data kept in dataFolder (the app's data folder, where the plug-in
        /// stand-ins keep theirs too), and prints the first screen.
        /// </summary>
        public static Phone Start(string dataFolder)
        {
            if (loop == null)
                SetUpPlatform();
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.GetFullPath(dataFolder));
            current = new Phone();
            current.Run(current.Launch);
            current.Print();
            return current;
        }

        static void SetUpPlatform()
        {
            loop = new UiLoop();
            Device.PlatformServices = new PlatformServices(loop);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            MessagingCenter.Subscribe<Page, AlertArguments>(loop, Page.AlertSignalName, (page, args) =>
            {
                Console.WriteLine("[alert] " + args.Title + ": " + args.Message + " [" + args.Cancel + "]");
                loop.Post(_ => args.SetResult(false), null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(loop, Page.ActionSheetSignalName, (page, args) =>
            {
                Console.WriteLine("[action sheet] " + args.Title + ": " + string.Join(" | ", args.Buttons.Append(args.Cancel)));
                current.actionSheet = args;
            });
        }

        /// <summary>
        /// What a new process of the app does: its static state starts over, no popup is open, the
        /// REST address comes from the setting, and the app is created and started.
        /// </summary>
        void Launch()
        {
            ResetStatics(typeof(App).Assembly);
            PopupNavigation.Instance.PopAllAsync();
            Constants.RestUrl = Environment.GetEnvironmentVariable("JALBENEX_REST_URL") ?? "http://127.0.0.1:5080/{1}/app/{0}";
            if (!File.Exists(PropertiesStore.Path))
                RegisterForPush();
            app = new App();
            app.SendStart();
        }

        static void ResetStatics(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                if (type.TypeInitializer == null)
                    continue;
                // Reflection's Invoke won't run a type initializer twice; a call from IL does.
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }

        /// <summary>
        /// As the Android head does when it gets its push token: a registration at the hub, whose id
        /// the app finds in its properties.
        /// </summary>
        static void RegisterForPush()
        {
            var hub = NotificationHubClient.CreateClientFromConnectionString(Constants.ListenConnectionString, Constants.NotificationHubName);
            var registration = hub.CreateFcmNativeRegistrationAsync(Guid.NewGuid().ToString("N")).Result;
            new PropertiesStore().SerializePropertiesAsync(new Dictionary<string, object> { ["NotifRegId"] = registration.RegistrationId });
        }

        /// <summary>
        /// Runs on the UI thread, then until the app is idle, sending the page events each time the
        /// page in front has changed.
        /// </summary>
        void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                action();
                do
                    loop.RunUntilIdle(() => actionSheet != null);
                while (ShowFront());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        Page FrontRoot
        {
            get
            {
                var modals = app.NavigationProxy.ModalStack;
                return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            }
        }

        Page Front => (Page)shownPopup ?? FrontRoot;

        bool ShowFront()
        {
            var chain = new List<Page>();
            for (Page page = FrontRoot; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();

            int same = 0;
            while (same < shown.Count && same < chain.Count && shown[same] == chain[same])
                same++;
            if (same == shown.Count && same == chain.Count && popup == shownPopup)
                return false;

            for (int i = shown.Count - 1; i >= same; i--)
                shown[i].SendDisappearing();
            if (popup != shownPopup)
                shownPopup?.SendDisappearing();
            shown = chain;
            shownPopup = popup;
            foreach (var page in chain.Append(popup).Where(p => p != null))
                page.IsPlatformEnabled = true;
            if (same < chain.Count)
                chain[same].SendAppearing();
            popup?.SendAppearing();
            return true;
        }

        /// <summary>
        /// Carries out one command and prints the screen after it; false once the app has quit.
        /// </summary>
        public bool Do(string command)
        {
            var words = command.Trim().Split(' ', 2);
            string verb = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (verb)
                {
                    case "quit":
                        Run(app.SendSleep);
                        return false;
                    case "restart":
                        Restart();
                        break;
                    case "notify":
                        CrossSettings.Current.AddOrUpdateValue("NotificationPayload", rest);
                        Restart();
                        break;
                    default:
                        Run(() => Command(verb, rest));
                        break;
                }
            }
            catch (RefusedException refused)
            {
                Console.WriteLine("[refused] " + refused.Message);
            }
            Print();
            return true;
        }

        void Restart()
        {
            Run(app.SendSleep);
            shown.Clear();
            shownPopup = null;
            actionSheet = null;
            Run(Launch);
        }

        void Command(string verb, string rest)
        {
            var screen = new Screen(Front);
            var parts = rest.Split(' ', 2);
            string argument = parts.Length > 1 ? parts[1] : "";
            switch (verb)
            {
                case "show":
                    break;
                case "tap":
                    screen.Tap(rest);
                    break;
                case "type":
                    screen.Find<InputView>(parts[0]).Text = argument;
                    break;
                case "pick":
                    screen.Find<Picker>(parts[0]).SelectedIndex = Number(argument) - 1;
                    break;
                case "toggle":
                    var element = screen.Find<View>(parts[0]);
                    if (!element.IsEnabled)
                        throw new RefusedException(parts[0] + " is disabled");
                    if (element is Switch toggle)
                        toggle.IsToggled = !toggle.IsToggled;
                    else if (element is CheckBox box)
                        box.IsChecked = !box.IsChecked;
                    else
                        throw new RefusedException(parts[0] + " is neither a switch nor a checkbox");
                    break;
                case "row":
                    screen.TapRow(Number(rest));
                    break;
                case "check":
                    var checkbox = screen.RowCheckBox(Number(rest));
                    checkbox.IsChecked = !checkbox.IsChecked;
                    break;
                case "choose":
                    if (actionSheet == null || !actionSheet.Buttons.Append(actionSheet.Cancel).Contains(rest))
                        throw new RefusedException("no action sheet offers " + rest);
                    actionSheet.SetResult(rest);
                    actionSheet = null;
                    break;
                case "back":
                    if (shownPopup != null)
                        PopupNavigation.Instance.PopAsync();
                    else if (!FrontRoot.SendBackButtonPressed())
                        throw new RefusedException("nothing to go back to");
                    break;
                case "sleep":
                    app.SendSleep();
                    break;
                case "resume":
                    app.SendResume();
                    break;
                default:
                    throw new RefusedException("unknown command " + verb);
            }
        }

        static int Number(string text)
        {
            return int.TryParse(text, out int number) ? number : throw new RefusedException(text + " is not a number");
        }

        void Print()
        {
            Console.Write(new Screen(Front).Text);
        }
    }
}
