/*
 * Shows the member's activity records. It gets its first list from the yearly-data service and
 * appends further records from the activity-list service. The constructor seeds MyActivity from
 * the Settings cache, then starts LoadData and GetMoreRecords without awaiting either, so the two
 * run side by side. Both append to MyActivity and then call UpdateMyActivityList, which fetches
 * the yearly data again and rebuilds the bound obsMyActivity from the Settings cache. The page
 * subscribes to connectivity changes while it is shown, and each change runs LoadData again.
 */
using VELVONIA.Helpers;
using VELVONIA.Models;
using VELVONIA.ServiceCalls;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELVONIA.ViewModels
{
    public class MyActivityViewModel : BindableBase, INavigationAware
    {
        private INavigationService _navigationService;
        private IWebApiCalls _webApiCalls;
        private IPageDialogService _pageDialogService;
        private IEventAggregator _eventAggregator;
        private GenericInterface _genericInterface;
        /// <summary>
        /// MyActivity collects every fetched record. obsMyActivity is the bound list and is
        /// replaced as a whole on each update.
        /// </summary>
        private List<YearlyData> _MyActivity;
        private ObservableCollection<YearlyData> _obsMyActivity;
        private bool _IsBusy;
        private bool _IsLoading;
        public  ICommand LoadMyActivityListCommand { get; private set; }

        /// <summary>
        /// Set when a fetch returns nothing, which stops MyActivityItemAppearing from asking for
        /// more. UpdateMyActivityList clears it again.
        /// </summary>
        private bool _NoMoreItemsToLoad;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { SetProperty(ref _IsLoading, value); }
        }
        public bool NoMoreItemsToLoad
        {
            get { return _NoMoreItemsToLoad; }
            set { SetProperty(ref _NoMoreItemsToLoad, value); }
        }
        private bool _IsBackButtonEnabled;

        public bool IsBackButtonEnabled
        {
            get { return _IsBackButtonEnabled; }
            set { SetProperty(ref _IsBackButtonEnabled, value); }
        }


        /// <summary>
        /// StartIndex and EndIndex give the current page window, and each change is also written to
        /// Settings as a string.
        /// </summary>
        private int _StartIndex;
        public int StartIndex
        {
            get { return _StartIndex; }
            set { SetProperty(ref _StartIndex, value); }
        } 
        private int _EndIndex;
        public int EndIndex
        {
            get { return _EndIndex; }
            set { SetProperty(ref _EndIndex, value); }
        }   
        public ObservableCollection<YearlyData> obsMyActivity
        {
            get { return _obsMyActivity; }
            set { SetProperty(ref _obsMyActivity, value); }
        }

        public List<YearlyData> MyActivity
        {
            get { return _MyActivity; }
            set { SetProperty(ref _MyActivity, value); }
        }
        public DelegateCommand<object> MyActivityItemTappedCommand { get; set; }
        public DelegateCommand BackImgTappedCommand { get; set; }
       

        public MyActivityViewModel(INavigationService navigationService, IWebApiCalls webApiCalls, IPageDialogService pageDialogService, IEventAggregator eventAggregator, GenericInterface genericInterface)
        {
            try
            {
                _navigationService = navigationService;
                _webApiCalls = webApiCalls;
                _pageDialogService = pageDialogService;
                _eventAggregator = eventAggregator; 
                _genericInterface = genericInterface;
                NoMoreItemsToLoad = false;
                BackImgTappedCommand = new DelegateCommand(BackImgTapped);
                LoadMyActivityListCommand = new Command(() => { this.RefreshMyActivityList(); });
                         
                // A cached list from an earlier visit is reused, so new records are appended to it
                // and do not start from empty.
                if(Settings.MyActivityListData==null)
                {
                    MyActivity = new List<YearlyData>();
                }
                else
                {
                MyActivity = Settings.MyActivityListData;  
                }

                // Neither call is awaited, and LoadData is async void, so both requests are in
                // flight at the same time.
                LoadData();
                GetMoreRecords();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Page step: 0 until the first paging request, then 5.
        /// </summary>
        private int iAppElementCounter = 0 ;

        /// <summary>
        /// Pages in the next window when the last visible item appears, as long as more items may
        /// exist and no load is running. From StartIndex 0 the first call keeps StartIndex 0 and
        /// sets EndIndex 4; the next call gives 5 to 9, then 10 to 14.
        /// </summary>
        private void MyActivityItemAppearing(YearlyData oYearlyData)
        {

                if (!NoMoreItemsToLoad && oYearlyData == obsMyActivity[obsMyActivity.Count - 1] && !IsLoading)
                    {

					StartIndex = StartIndex + iAppElementCounter;
					Settings.SetValuewithKey("StartIndex", StartIndex.ToString());
                    iAppElementCounter =5;
					EndIndex = StartIndex + iAppElementCounter - 1;
						Settings.SetValuewithKey("EndIndex", EndIndex.ToString());
                        GetMoreRecords();
                    }
		
			}
        /// <summary>
        /// While this flag is false, IsLoading is set around the fetch in GetMoreRecords.
        /// </summary>
        bool bConstructorCalled = false;
        /// <summary>
        /// Waits a second, fetches the activity list and appends every item to MyActivity. It then
        /// caches the whole collected list and refreshes the bound list. An empty or null reply
        /// sets NoMoreItemsToLoad instead.
        /// </summary>
        public async Task GetMoreRecords()
        {
            if(!bConstructorCalled)
            {
            IsLoading = true;            
            }
            // A fixed one-second pause before each fetch.
            await Task.Delay(1000);

            List<YearlyData> myactivityList = await _webApiCalls.GetMyActivityList();
            if (myactivityList != null && myactivityList.Count != 0)
            {

                foreach (var item in myactivityList.ToList())
                {
                    MyActivity.Add(item);
                }
                Settings.MyActivityListData = MyActivity;
                UpdateMyActivityList();
            }
            else
            {
                NoMoreItemsToLoad = true;
            }
            if(!bConstructorCalled)
            {               
            IsLoading = false;
            }
                 
                if(bConstructorCalled)
                {
                    bConstructorCalled = false;

                }


        }       
        /// <summary>
        /// Only shows the loading indicator for one second; it fetches nothing.
        /// </summary>
        public async Task RefreshMyActivityList()
        {         
            IsLoading = true;
            await Task.Delay(1000);
            IsLoading = false;           
        }
        /// <summary>
        /// Goes back only when the toast flag is "0". Otherwise it waits two seconds and resets the
        /// flag, so a second tap is needed to leave the page.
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
            catch (Exception)
            {
            }
        }


		/// <summary>
		/// After the connectivity check, it fetches the member's yearly data using the MembershipID
		/// saved at login. The results are appended to MyActivity and the bound list is rebuilt. An
		/// empty reply shows a hint toast, and having no network shows a network toast. IsBusy is
		/// set only on the networked path.
		/// </summary>
		private async void LoadData()
		{
			try{

            bool bNetConn = false;
            if (Device.OS == TargetPlatform.Android)
            {
                if(CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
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
                var list = await _webApiCalls.GetMembersYearlyData(new Member{MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID"))});

                if (list != null && list.Count != 0)
				{

                    foreach (var item in list)
                    {
                        MyActivity.Add(item);
                    }
                    // The cache here gets only the freshly fetched list, not the collected
                    // MyActivity, unlike GetMoreRecords.
                    Settings.MyActivityListData = list;
                    UpdateMyActivityList();
				}
				else
				{
				    NoMoreItemsToLoad = true;
				    _genericInterface.ShowToast("You have not submitted any claims. Navigate to Claim Points to submit a request");
				}
			
				IsBusy = false;
                }
                else
                {
                    _genericInterface.ShowToast("Check your Network Connection");
                }
			}
			catch(Exception )
			{
			}
        }
        /// <summary>
        /// Makes a second yearly-data call, stores the reply in Settings and builds obsMyActivity
        /// from it. The bound list therefore shows the server reply and not MyActivity.
        /// </summary>
        private async void UpdateMyActivityList()
        {
            try
            {
                NoMoreItemsToLoad = false;
                Settings.MyActivityListData = await _webApiCalls.GetMembersYearlyData(new Member { MembershipID = Convert.ToInt32(Settings.GetValuewithKey("MembershipID")) });
                obsMyActivity = new ObservableCollection<YearlyData>(Settings.MyActivityListData);
            }
            catch (Exception)
            {
              
            }
        }
        
        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            LoadData();
        }
            
        #region INavigationAware implementation
        /// <summary>
        /// Unsubscribes so that connectivity changes stop triggering loads once the page is left.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }
        /// <summary>
        /// Subscribes on each arrival, which OnNavigatedFrom undoes.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                Settings.SetValuewithKey("isToastVisible", "0");
            CrossConnectivity.Current.ConnectivityChanged+= Current_ConnectivityChanged;
            }catch(Exception ){}
        }
        #endregion
        #region INavigatingAware implementation
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
        #endregion
    }
}
