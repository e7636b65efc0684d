/*
 * Shows a list of activities that can be claimed for points, filled first from a list cached in
 * Settings and then refreshed from the web API when the device looks online. LoadData runs once
 * from the constructor and again on each connectivity change while the page is shown, because
 * OnNavigatedTo subscribes the handler and OnNavigatedFrom removes it. Tapping an item navigates
 * to the claim page with that activity as a parameter. IslvClaimPointsEnabled blocks further taps
 * until the page is navigated to again. The back command reads a settings flag to choose between
 * going back and waiting out a toast.
 */
using VELVONIA.Helpers;
using VELVONIA.Models;
using VELVONIA.ServiceCalls;
using Plugin.Connectivity;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VELVONIA.ViewModels
{
    public class ClaimPointsListViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        #region Field Declarations
        INavigationService _navigationService;
        IWebApiCalls _webapicalls;
        IPageDialogService _pageDialogService;
        GenericInterface _genericInterface;
        /// <summary>
        /// Backing field for obsClaimPointsCollection. The collection is replaced as a whole rather
        /// than edited in place.
        /// </summary>
        ObservableCollection<Activity> _arrClaimPointsCollection;
        bool _IsBusy = false;
        /// <summary>
        /// Starts true, is cleared by the first item tap and is set back to true in OnNavigatedTo.
        /// </summary>
        bool _IslvClaimPointsEnabled = true;
        #endregion

        #region Property Declarations        
        public DelegateCommand<object> ClaimPointsTappedCommand { get; set; }
        public DelegateCommand BackImgTappedCommand { get; set; }

        public bool IslvClaimPointsEnabled
        {
            get { return _IslvClaimPointsEnabled; }
            set
            {
                SetProperty(ref _IslvClaimPointsEnabled, value);
            }
        }
        /// <summary>
        /// The assigned value counts only while no cached list exists, so a refresh over a cached
        /// list shows no busy state.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                if (Settings.ClaimPointsListData == null)
                    SetProperty(ref _IsBusy, value);
                else
                    SetProperty(ref _IsBusy, false);
            }
        }

        public ObservableCollection<Activity> obsClaimPointsCollection
        {
            get { return _arrClaimPointsCollection; }
            set { SetProperty(ref _arrClaimPointsCollection, value); }
        }
        #endregion

        #region Constructor
        public ClaimPointsListViewModel(INavigationService navigationService, IWebApiCalls owebapicalls, IPageDialogService pageDialogService, GenericInterface genericInterface)
        {
            obsClaimPointsCollection = new ObservableCollection<Activity>();
            try
            {
                _pageDialogService = pageDialogService;
                _navigationService = navigationService;
                _webapicalls = owebapicalls;
                _genericInterface = genericInterface;
                ClaimPointsTappedCommand = new DelegateCommand<object>(ClaimPointsTapped);
                BackImgTappedCommand = new DelegateCommand(BackImgTapped);
                // LoadData is async void, so the constructor returns before the network work ends,
                // and LoadData's own catch handles errors raised after its first await.
                LoadData();
            }
            catch (Exception ex) { }
        }
        #endregion

        #region Method Implementation
       

        private async void LoadData()
        {
            try
            {
                // Shows the cached list at once, so the page is not empty while connectivity is
                // checked and the fetch runs.
                UpdateClaimPointsList();

                bool isAvail = false;
                // On Android, a WiFi connection is judged by IsConnected alone, while any other
                // connection type waits on a reachability check of a remote host. Other platforms
                // use IsConnected only.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (CrossConnectivity.Current.ConnectionTypes.Contains(Plugin.Connectivity.Abstractions.ConnectionType.WiFi))
                        isAvail = CrossConnectivity.Current.IsConnected;

                    else
                        isAvail = await CrossConnectivity.Current.IsRemoteReachable("https://www.google.com");
                }
                else
                    isAvail = CrossConnectivity.Current.IsConnected;
                if (isAvail)
                {
                    // Through the IsBusy setter, this shows a busy state only when nothing is
                    // cached yet.
                    IsBusy = true;
                    List<Activity> arrClaimPointsList = await _webapicalls.GetActivities();
                    // A null result leaves both the cache and the shown collection as they were.
                    if (arrClaimPointsList != null)
                    {
                        Settings.ClaimPointsListData = arrClaimPointsList;
                        UpdateClaimPointsList();
                    }
                    // After a successful fetch the cache is set, so the setter would force false
                    // anyway. This line matters when the fetch returned null and the cache is
                    // still empty.
                    IsBusy = false;
                }
                else
                    _genericInterface.ShowToast("Check your Network Connection");
            }
            catch (Exception ex)
            {
            }
        }

        void UpdateClaimPointsList()
        {
            try
            {
                if (Settings.ClaimPointsListData != null)
                {
                    // Assigning a new collection raises a single property change for the whole
                    // list instead of one change per added item.
                    obsClaimPointsCollection = new ObservableCollection<Activity>(Settings.ClaimPointsListData);
                }
            }
            catch (Exception ex)
            {
            }
        }

        

        private void ClaimPointsTapped(object obj)
        {
            try
            {
                // Guards against double taps. After the first tap, later taps do nothing until
                // OnNavigatedTo sets the flag back to true. NavigateAsync is not awaited.
                if (IslvClaimPointsEnabled)
                {
                    IslvClaimPointsEnabled = false;
                    Activity objActivity = (Activity)obj;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("ActivityModel", objActivity);
                    _navigationService.NavigateAsync("ClaimYourPoints", param);
                }
            }

            catch (Exception ex)
            { }
        }

        private async void BackImgTapped()
        {
            try
            {
                // A value of "0" means no toast is flagged, so the page goes back. Any other value
                // waits two seconds and resets the flag without navigating, so the next back tap
                // goes back.
                if (Settings.GetValuewithKey("isToastVisible") == "0")
                    await _navigationService.GoBackAsync();
                else
                {
                    await Task.Delay(2000);
                    Settings.SetValuewithKey("isToastVisible", "0");
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on every connectivity change, whether the connection is lost or gained, and each
        /// run shows the cache before checking the network again.
        /// </summary>
        private void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            LoadData();
        }
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Paired with the removal in OnNavigatedFrom, so reloads happen only while this page
            // is the current one.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            IslvClaimPointsEnabled = true;
            // Clears the toast flag so the first back tap after arriving navigates at once.
            Settings.SetValuewithKey("isToastVisible", "0");
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
        #endregion

        #region Event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
