/*
 * Boots the Prism application: it registers services and pages in the Unity container, picks the
 * web service base URL from the app's package name, and chooses the first page from a start-up
 * code and whether a MembershipID is stored. The constructor turns the PostId argument, or a pair
 * of stored iOS flags, into iPostedID, which OnStart reads and then resets to 0. While the app
 * runs, NotificationTappedEvent messages published through the event aggregator reach
 * NotificationClickediOS, which sends the user to ClaimPointsList much as the -902 start-up route
 * does. Settings strings are compared with the literal "true", so any other stored value counts as
 * unset.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Unity;
using VELVONIA.Views;
using VELVONIA.ViewModels;
using Microsoft.Practices.Unity;
using VELVONIA.ServiceCalls;
using VELVONIA.Events;
using Prism.Events;


namespace VELVONIA
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Start-up code read by OnStart; -901 and -902 select special routes, and any other value
        /// selects the default Dashboard-or-Login route.
        /// </summary>
        int iPostedID;
        IEventAggregator _eventAggregator;
        public App(IPlatformInitializer initializer = null, int PostId = -1)
           : base(initializer)
        {
            _eventAggregator = Container.Resolve<IEventAggregator>();
            // Subscribing in the constructor, before any page exists, lets a tap event published
            // later at run time reach NotificationClickediOS.
            _eventAggregator.GetEvent<NotificationTappedEvent>().Subscribe(NotificationClickediOS);

            // The caller's PostId is overridden only when both flags read "true" on iOS; for
            // example, flags true/true with PostId -1 give iPostedID -902. Both flags are cleared
            // first, so this override happens once per pair of flags.
            if (Helpers.Settings.GetValuewithKey("AppCrashediOS") == "true" && Helpers.Settings.GetValuewithKey("NotifyTappediOS") == "true" && Device.RuntimePlatform == Device.iOS)
            {
                Helpers.Settings.SetValuewithKey("AppCrashediOS", "false");
                Helpers.Settings.SetValuewithKey("NotifyTappediOS", "false");
                PostId = -902;
            }
            iPostedID = PostId;

        }


        protected override void OnInitialized()
        {
            InitializeComponent();

            // Both platform branches compare this package name against fixed ids. An unmatched
            // Android id falls back to a local-network address, while on iOS the second match and
            // the fallback give the same URL.
            string strPackageName = DependencyService.Get<GenericInterface>().GetPackageName();

            if (Device.RuntimePlatform == Device.Android)
            {
                if (strPackageName == "com.landetec.velvonia")
                    Helpers.Settings.strWebServiceUrl = "https://api-live.example/ecmidservice/api/";
                else if (strPackageName == "com.landetec.ecmiddev")
                    Helpers.Settings.strWebServiceUrl = "http://api-staging.example/ecmidservice/api/";
                else
                    Helpers.Settings.strWebServiceUrl = "http://192.168.1.132/velvoniaService/api/";
            }
            else
            {
                if (strPackageName == "com.landetec.velvoniaProd")
                    Helpers.Settings.strWebServiceUrl = "https://api-live.example/ecmidservice/api/";
                else if (strPackageName == "com.landetec.velvonia")
                    Helpers.Settings.strWebServiceUrl = "http://api-staging.example/ecmidservice/api/";
                else
                    Helpers.Settings.strWebServiceUrl = "http://api-staging.example/ecmidservice/api/";
            }
        }

        protected override void RegisterTypes()
        {
            // Design Elements to flow through pages
            Container.RegisterTypeForNavigation<NavigationPage>();

            // WebApi Calls
            Container.RegisterType<IWebApiCalls, WebApiCalls>(new ContainerControlledLifetimeManager());
            Container.RegisterTypeForNavigation<Views.Login, LoginViewModel>();
            Container.RegisterTypeForNavigation<Views.ClaimPointsList, ClaimPointsListViewModel>();
            Container.RegisterTypeForNavigation<Views.Dashboard, DashboardViewModel>();
            Container.RegisterTypeForNavigation<Views.Home, HomeViewModel>();
            Container.RegisterTypeForNavigation<Views.ClaimYourPoints, ClaimYourPointsViewModel>();
            Container.RegisterTypeForNavigation<Views.MyActivity, MyActivityViewModel>();
            Container.RegisterTypeForNavigation<Views.About, AboutViewModel>();
            Container.RegisterTypeForNavigation<Views.ForgotPassword, ForgotPasswordViewModel>();
            Container.RegisterTypeForNavigation<Views.PointsTable, PointsTableViewModel>();
            Container.RegisterTypeForNavigation<Views.AboutApp, AboutAppViewModel>();
            Container.RegisterTypeForNavigation<Views.News>();
            Container.RegisterTypeForNavigation<Views.Notification>();

        }
        protected override void OnStart()
        {
            // Each branch resets iPostedID to 0 before navigating, and every branch goes to Login
            // when no MembershipID is stored. NavigateAsync is not awaited here.
            if (iPostedID == -901)
            {
                iPostedID = 0;
                if (!string.IsNullOrEmpty(Helpers.Settings.GetValuewithKey("MembershipID")))
                {
                    // Builds Dashboard with the ClaimPointsNoInternet=Yes parameter and pushes
                    // MyActivity on top, so MyActivity is shown with Dashboard beneath it.
                    NavigationService.NavigateAsync("NavigationPage/Dashboard?ClaimPointsNoInternet=Yes/MyActivity");
                }
                else
                {
                    NavigationService.NavigateAsync("NavigationPage/Login");
                }
            }
            else if (iPostedID == -902)
            {
                iPostedID = 0;
                if (!string.IsNullOrEmpty(Helpers.Settings.GetValuewithKey("MembershipID")))
                {
                    NavigationService.NavigateAsync("NavigationPage/Dashboard/ClaimPointsList");
                }
                else
                {
                    NavigationService.NavigateAsync("NavigationPage/Login");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Helpers.Settings.GetValuewithKey("MembershipID")))
                {
                    NavigationService.NavigateAsync("NavigationPage/Dashboard");
                }
                else
                {
                    NavigationService.NavigateAsync("NavigationPage/Login");
                }
            }

        }

        /// <summary>
        /// With two or more pages stacked, this pops one. With a single Home or ClaimPointsList
        /// page, it navigates to Dashboard, and any other lone page is left as is. Exceptions from
        /// navigation are caught and dropped.
        /// </summary>
        async void imgBack_Tapped(object sender, EventArgs e)
        {
            try
            {
                // With a page under the top one, this goes back to it.
                if ((MainPage.Navigation.NavigationStack).Count >= 2)
                {
                    await NavigationService.GoBackAsync();
                }
                else if ((MainPage.Navigation.NavigationStack).LastOrDefault().GetType().Name == "Home" ||
                    (MainPage.Navigation.NavigationStack).LastOrDefault().GetType().Name == "ClaimPointsList")
                {
                    await NavigationService.NavigateAsync("Dashboard");
                }
                
            }
            catch (Exception ee)
            {

            }
        }

        async void NotificationClickediOS(int iCurrentValue)
        {
            try
            {
                // Other values are ignored. The leading slash makes the path absolute, so Prism
                // replaces the whole navigation stack instead of pushing onto the current one.
                // Clearing NotifyTappediOS stops the constructor's flag check from rerouting on
                // the next launch.
                if (iCurrentValue == -902)
                {
                    Helpers.Settings.SetValuewithKey("NotifyTappediOS", "false");
                    iPostedID = 0;
                    if (!string.IsNullOrEmpty(Helpers.Settings.GetValuewithKey("MembershipID")))
                    {
                        await NavigationService.NavigateAsync("/NavigationPage/Dashboard?ClaimPointsNoInternet=Yes/ClaimPointsList");
                    }
                    else
                    {
                        await NavigationService.NavigateAsync("/NavigationPage/Login");
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
