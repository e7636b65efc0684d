/*
 * Shows a news list and opens one item in a separate page. OnNavigatedTo builds a fixed list of
 * five notification items and binds it each time the page appears. Tapping an item passes its
 * Subject and Message as navigation parameters to the Notification page.
 */
using System;
using System.Collections.ObjectModel;
using VELVONIA.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace VELVONIA.ViewModels
{
    public class NewsViewModel : BindableBase, INavigationAware
    {
        #region INavigationAware implementation
        private INavigationService _navigationService;
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand<NotificationModel> NewsTappedCommand { get; set; }
        private ObservableCollection<NotificationModel> _obsNewsList;

        public ObservableCollection<NotificationModel> obsNewsList
        {
            get { return _obsNewsList; }
            set { SetProperty(ref _obsNewsList, value); }
        }

        public NewsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
            NewsTappedCommand = new DelegateCommand<NotificationModel>(NewsTapped);
        }
        /// <summary>
        /// Passes the tapped item's Subject and Message under the keys that NotificationViewModel
        /// reads. A null item throws on the property reads, and the catch ignores it.
        /// </summary>
        private async void NewsTapped(NotificationModel oNotificationModel)
        {
            try
            {
                NavigationParameters nPNotification = new NavigationParameters();
                nPNotification.Add("Subject", oNotificationModel.Subject);
                nPNotification.Add("Message", oNotificationModel.Message);
                await _navigationService.NavigateAsync("Notification", nPNotification);
            }
            catch (Exception ) { }
        }
        private async void BackImgTapped()
        {
            try
            {
                await _navigationService.GoBackAsync();
            }
            catch (Exception) { }
        }
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Resets the shared toast flag and replaces obsNewsList with a new five-item collection on
        /// every visit.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                Helpers.Settings.SetValuewithKey("isToastVisible", "0");

                ObservableCollection<NotificationModel> oNL = new ObservableCollection<NotificationModel>();
                // Each item sets Message, SendDate and Subject; the first has a long Subject.
                oNL.Add(new NotificationModel() { Message="hello lorem ipsum hon met",SendDate=new DateTime(2017,5,2),Subject="Lorem ipsum dolor sit amet, consectetuer adipiscing elit. Donec odio. Quisque volutpat mattis eros Lorem ipsum dolor sit amet, consectetuer adipiscing elit. Donec odio. Quisque volutpat mattis eros"});
                oNL.Add(new NotificationModel() { Message="hello lorem ipsum hon met",SendDate=new DateTime(2017,6,3),Subject="Lorem ipsum dolor sit amet"});
                oNL.Add(new NotificationModel() { Message="hello lorem ipsum hon met",SendDate=new DateTime(2017,7,4),Subject="Lorem ipsum dolor sit amet  mattis eros"});
                oNL.Add(new NotificationModel() { Message="hello lorem ipsum hon met",SendDate=new DateTime(2017,8,5),Subject="Quisque volutpat mattis eros"});
                oNL.Add(new NotificationModel() { Message="hello lorem ipsum hon met",SendDate=new DateTime(2017,9,6),Subject="Donec odio. Quisque volutpat mattis eros"});
                obsNewsList = oNL;

            }
            catch (Exception ) { }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
        #endregion

    }
}
