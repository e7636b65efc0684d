/*
 * Drives the dashboard. On each arrival it subscribes to connectivity changes, shows the stored
 * user name and runs LoadData, unless the navigation carries a ClaimPointsNoInternet parameter.
 * LoadData refreshes the score, checks connectivity and compares the server's latest version with
 * the installed one. It then either offers a store link or calls LoadDashboard, which fetches the
 * CPD score into the shared Settings.myCPDScoreData. OptionTappedCommand maps tile keys to page
 * routes and handles logout, and the async void methods send any exception to the web API error
 * log along with the stored membership number.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;
using VELVONIA.ServiceCalls;
using VELVONIA.Helpers;
using VELVONIA.Views;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Version.Plugin;
using System.Linq;

namespace VELVONIA.ViewModels
{
    public class DashboardViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        #region Public Properties
        /// <summary>
        /// Each dashboard tile binds to this command and passes a route key as the parameter;
        /// OptionTapped maps the key to a page.
        /// </summary>
        public DelegateCommand<string> OptionTappedCommand { get; set; }

        private bool _IsOptionClickEnabled = true;
        public bool IsOptionClickEnabled
        {
            get { return _IsOptionClickEnabled; }
            set { SetProperty(ref _IsOptionClickEnabled, value); }
        }

        bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            // Once Settings.myCPDScoreData holds a result, every assignment stores false. The busy
            // indicator therefore shows only until the first CPD score has been cached; before
            // that, the given value is stored.
            set
            {
                if (Settings.myCPDScoreData == null)
                {
                    SetProperty(ref _IsBusy, value);
                }
                else
                {
                    SetProperty(ref _IsBusy, false);
                }
            }
        }

        string _Username = "";
        public string Username
        {
            get { return _Username; }
            set { SetProperty(ref _Username, value); }
        }

        int _Score=0;
        public int Score
        {
            get { return _Score; }
            set { SetProperty(ref _Score, value); }
        }

        string _FormattedStartDateOfYear;
        public string FormattedStartDateOfYear
        {
            get { return _FormattedStartDateOfYear;}
            set { SetProperty(ref _FormattedStartDateOfYear, value); }
        }

        #endregion

        #region Private Properties

        INavigationService _navigationService;
        VELVONIA.ServiceCalls.IWebApiCalls _webApiCalls;
        IPageDialogService _pageDialogService;
        IEventAggregator _eventAggregator;
        GenericInterface _genericInterface;

        #endregion


        public DashboardViewModel(INavigationService navigationService, VELVONIA.ServiceCalls.IWebApiCalls webApiCalls, IPageDialogService pageDialogService
            , IEventAggregator eventAggregator
            , GenericInterface genericInterface
            )
        {
            _navigationService = navigationService;
            _webApiCalls = webApiCalls;
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
            _genericInterface = genericInterface;

            OptionTappedCommand = new DelegateCommand<string>(OptionTapped);
        }


        /// <summary>
        /// IsOptionClickEnabled is cleared before navigating and is not set back here.
        /// OnNavigatedTo re-enables it when the dashboard is shown again, so a quick double tap
        /// cannot push two pages.
        /// </summary>
        private async void OptionTapped(string strItem)
        {
            try
            {
                if (IsOptionClickEnabled)
                {
                    IsOptionClickEnabled = false;
                    if (strItem == "Profile")
                    {
                        await _navigationService.NavigateAsync("Home");
                    }
                    else if (strItem == "ClaimPoints")
                    {
                        await _navigationService.NavigateAsync("ClaimPointsList");
                    }
                    else if (strItem == "MyActivity")
                    {
                        await _navigationService.NavigateAsync("MyActivity");
                    }
                    else if (strItem == "PointsTable")
                    {
                        await _navigationService.NavigateAsync("PointsTable");
                    }
                    else if (strItem == "AbouteCMID")
                    {
                        await _navigationService.NavigateAsync("About");
                    }
                    else if (strItem == "AboutApp")
                    {
                        await _navigationService.NavigateAsync("AboutApp");
                    }
                    else if (strItem == "LogOut")
                    {
                        // Confirming clears the stored membership number and the cached activity
                        // list, then navigates to an absolute Login URI, which replaces the
                        // navigation stack. Declining rebuilds the stack on Dashboard, which runs
                        // OnNavigatedTo again and re-enables the tiles.
                        if (await _pageDialogService.DisplayAlertAsync("", "Do you really want to logout?", "Yes", "No"))
                        {
                            Settings.SetValuewithKey("MembershipID", null);
                            Settings.SetValuewithKey("MyActivityListData", null);
                            await _navigationService.NavigateAsync(new Uri("/NavigationPage/Login", UriKind.Absolute));
                        }
                        else
                        {
                            await _navigationService.NavigateAsync(new Uri("/NavigationPage/Dashboard", UriKind.Absolute));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                await _webApiCalls.ErrorlogEntry(ex.Message, ex.StackTrace, Settings.GetValuewithKey("MembershipID"));
            }
        }

        /// <summary>
        /// Runs on each arrival and on each connectivity change. UpdateDashboard is started first
        /// and not awaited, so the score refresh runs alongside the connectivity and version
        /// checks.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                UpdateDashboard();
                bool isConn = false;
                // On Android without Wi-Fi, connectivity is decided by whether a remote host
                // answers. On Android with Wi-Fi, and on other platforms, IsConnected alone
                // decides.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
                    {
                        isConn = CrossConnectivity.Current.IsConnected;

                    }
                    else
                    {
                        isConn = await CrossConnectivity.Current.IsRemoteReachable("https://www.google.com");
                    }
                }
                else
                {
                    isConn = CrossConnectivity.Current.IsConnected;
                }
                if (isConn)
                {
                    // The version reply is split on '*'. Field 0 is the latest version, field 1 is
                    // the link used outside Android and field 2 is the Android link. An empty
                    // field 0 skips the version check and loads the dashboard.
                    string[] strSplit = (await WebApiCalls.CheckLatestVersion()).Split('*');
                    if (strSplit[0]!="")
                    {
                        string strAppVer = CrossVersion.Current.Version;
                        // Example: a server value of "1.2.0" against an installed "1.1.5" shows
                        // the prompt. A field 0 that will not parse, or a version that is equal or
                        // older, goes straight to LoadDashboard. An installed version string that
                        // System.Version.Parse rejects throws, and the exception is logged.
                        if (System.Version.TryParse(strSplit[0], out System.Version oLatestVersion) && oLatestVersion > System.Version.Parse(strAppVer))
                        {
                            string strAlert = "Update available. Do you want to update the app?";
                            if (await _pageDialogService.DisplayAlertAsync("", strAlert, "Show", "Ignore"))
                            {
                                string strappStoreVer = "";
                                string packageName = DependencyService.Get<GenericInterface>().GetPackageName();
                                // A link is chosen only when the package name matches the value
                                // expected for the platform; otherwise strappStoreVer stays empty.
                                if (Device.OS == TargetPlatform.Android)
                                {
                                    if (packageName== "com.landetec.velvonia")
                                    {
                                        strappStoreVer= strSplit[2];
                                    }
                                }
                                else if (packageName == "com.landetec.velvoniaProd")
                                {
                                    strappStoreVer = strSplit[1];
                                }
                                // Accepting the prompt opens the link and skips LoadDashboard for
                                // this load.
                                Device.OpenUri(new Uri(strappStoreVer));
                            }
                            else { LoadDashboard(); }

                        }
                        else
                        {
                            LoadDashboard();
                        }
                    }
                    else
                    {
                        LoadDashboard();
                    }
                }
                else
                {
                    _genericInterface.ShowToast("Check your Network Connection");
                }
                
            }
            catch (Exception ex)
            {
                await _webApiCalls.ErrorlogEntry(ex.Message, ex.StackTrace, Settings.GetValuewithKey("MembershipID"));
            }
        }

        /// <summary>
        /// Fetches the CPD score for the stored membership number and caches it in
        /// Settings.myCPDScoreData. HomeViewModel reads that cache, and from then on IsBusy stays
        /// false. A missing MembershipID setting converts to 0. A null reply leaves the cache
        /// unchanged.
        /// </summary>
        public async void LoadDashboard()
        {
            try
            {

                IsBusy = true;

                VELVONIA.Models.MyCPDScore MyCPDScore_Resp = await _webApiCalls.GetMyCPDScore(new VELVONIA.Models.Member() { MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID")) });
                if (MyCPDScore_Resp != null)
                {
                    Settings.myCPDScoreData = MyCPDScore_Resp;

                    // Runs the score refresh again now that the CPD data is cached.
                    UpdateDashboard();
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                await _webApiCalls.ErrorlogEntry(ex.Message, ex.StackTrace, Settings.GetValuewithKey("MembershipID"));
            }

        }


        /// <summary>
        /// Fetches the member's points using the stored membership number and
        /// CurrentAccreditedDate. The result is shown as Score and also saved as text under
        /// MyVelvoniaScore, which HomeViewModel reads back. A null reply leaves both unchanged.
        /// </summary>
        private async void UpdateDashboard()
        {
            try
            {
                VELVONIA.Models.MyVELVONIAScore MyVELVONIAScore_Resp = await _webApiCalls.GetMyScore(new VELVONIA.Models.Member() { MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID")), AccreditedDate = Convert.ToDateTime(Settings.GetValuewithKey("CurrentAccreditedDate")) });
                if (MyVELVONIAScore_Resp != null)
                {
                    Score = MyVELVONIAScore_Resp.MyPoints;
                    Settings.SetValuewithKey("MyVelvoniaScore", Convert.ToString(Score));
                }
            }
            catch (Exception ex)
            {
                await _webApiCalls.ErrorlogEntry(ex.Message, ex.StackTrace, Settings.GetValuewithKey("MembershipID"));
            }
        }

        /// <summary>
        /// Raised by the connectivity plugin while the dashboard is subscribed. It runs the whole
        /// load again, including the version check.
        /// </summary>
        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            LoadData();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }        

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Pairs with the += in OnNavigatedTo, so handlers do not pile up across visits and a
            // hidden dashboard does not reload on network changes.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                // Resets the shared toast flag that ForgotPasswordViewModel's back command checks
                // before it goes back.
                Settings.SetValuewithKey("isToastVisible", "0");
                CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
                IsOptionClickEnabled = true;
                if (!String.IsNullOrEmpty(Settings.GetValuewithKey("UserName")))
                {
                    Username = Settings.GetValuewithKey("UserName");
                }
                // When this parameter is present, this arrival skips LoadData.
                if (!parameters.ContainsKey("ClaimPointsNoInternet"))
                {
                    LoadData();
                }
            }
            catch (Exception ex)
            {
                await _webApiCalls.ErrorlogEntry(ex.Message, ex.StackTrace, Settings.GetValuewithKey("MembershipID"));
            }
        }
    }
}
