/*
 * Shows the points table from activities returned by the web service. LoadData first binds any
 * cached list from Settings, then fetches the activities when the network is available, caches
 * them and binds them again. IsBusy shows a spinner only when nothing is cached yet. The page
 * reloads on connectivity changes while it is visible and goes back only when the shared toast
 * flag allows it.
 */
using System;
using VELVONIA.Helpers;
using VELVONIA.Models;
using VELVONIA.ServiceCalls;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VELVONIA.ViewModels
{
    public class PointsTableViewModel : BindableBase, INavigationAware
    {
        #region INavigationAware implementation
        private INavigationService _navigationService;
        private IWebApiCalls _webApiCalls;
        private IPageDialogService _pageDialogService;

        private GenericInterface _genericInterface;
        private ObservableCollection<Activity> _obsPointsList;

        /// <summary>
        /// The setter applies the value only while no points are cached. Once
        /// Settings.PointsListData is set, every assignment stores false, so a reload over cached
        /// data shows no spinner.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                
                if (Settings.PointsListData == null)
                {
                    SetProperty(ref _IsBusy, value);
                }
                else
                {
                    SetProperty(ref _IsBusy, false);
                }
            }
        }
        bool _IsBusy;
   

        public ObservableCollection<Activity> obsPointsList
        {
            get { return _obsPointsList; }
            set { SetProperty(ref _obsPointsList, value); }
        }

        public DelegateCommand BackImgTappedCommand { get; set; }
        public PointsTableViewModel(INavigationService navigationService, IWebApiCalls webApiCalls, IPageDialogService pageDialogService, GenericInterface genericInterface)
        {
            _navigationService = navigationService;
            _webApiCalls = webApiCalls;
            _pageDialogService = pageDialogService;
            _genericInterface = genericInterface;
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
            // LoadData is async void, so the constructor returns before the fetch finishes.
            LoadData();
        }
        /// <summary>
        /// Goes back when the toast flag is "0". Otherwise it waits two seconds and resets the
        /// flag, so another tap is needed.
        /// </summary>
        private async void BackImgTapped()
        {
            try
            {
                if (Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    await _navigationService.GoBackAsync();
                }
                else
                {
                    await Task.Delay(2000);
                    Settings.SetValuewithKey("isToastVisible", "0");
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// The cached list is shown first, so the table appears even offline. Connectivity uses the
        /// same rule as the other pages: WiFi on Android trusts IsConnected, otherwise a
        /// reachability probe; other platforms use IsConnected.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                UpdatePointsTableList();

                bool bNetConn = false;
                if (Device.OS == TargetPlatform.Android)
                {
                    if (CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
                    {
                        bNetConn = CrossConnectivity.Current.IsConnected;
                    }
                    else
                    {
                        bNetConn = await CrossConnectivity.Current.IsRemoteReachable("https://www.google.com");
                    }


                }
                else
                {
                    bNetConn = CrossConnectivity.Current.IsConnected;


                }
                if (bNetConn)
                {


                    IsBusy = true;
                    var act = await _webApiCalls.GetActivities();
                    // A null reply keeps the earlier cache and the list already shown.
                    if (act != null)
                    {
                        Settings.PointsListData = act;
                        UpdatePointsTableList();
                    }
                    IsBusy = false;
                }
                else
                {
                    _genericInterface.ShowToast("Check your Network Connection");
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Rebuilds the bound collection from the cache, and does nothing while the cache is null.
        /// </summary>
        private void UpdatePointsTableList()
        {
            try
            {
                if (Settings.PointsListData != null)
                {
                    obsPointsList = new ObservableCollection<Activity>(Settings.PointsListData);
                }

            }
            catch (Exception) { }
        }
        #endregion
        /// <summary>
        /// Each connectivity change runs LoadData again, which shows the cache and then fetches
        /// again if the network is up.
        /// </summary>
        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            LoadData();
        }
        #region INavigationAware implementation
        /// <summary>
        /// Unsubscribes from connectivity changes when the page is left, matching the subscription
        /// in OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                Settings.SetValuewithKey("isToastVisible", "0");
                CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            }
            catch (Exception) { }

        }
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
        #endregion
    }
}
