/*
 * Backs an about page whose commands either navigate back or hand fixed URIs (a help page, web
 * links and a mail link) to the platform through Device.OpenUri. Prism calls the INavigationAware
 * hooks, and only OnNavigatedTo does any work: it enables the about-app button and writes a
 * settings value each time the page is shown. Each handler catches and discards every exception,
 * so a failure leaves the page as it was.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation;
using System.Net.Http;
using Prism.Services;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Prism.Commands;
using Xamarin.Forms;
using VELVONIA.Helpers;

namespace VELVONIA.ViewModels
{
    public class AboutViewModel : BindableBase, INavigationAware
    {
        private INavigationService _navigationService;
        #region Properties
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand AboutAppClickedCommand { get; set; }
        public DelegateCommand LinktoTappedCommand { get; set; }
        public DelegateCommand MailtoTappedCommand { get; set; }
        public DelegateCommand LinkTappedCommand { get; set; }
        #region IsAboutAppBtnEnabled
        /// <summary>
        /// Starts false and is set true only in OnNavigatedTo, so anything bound to it sees false
        /// until navigation to this page has completed.
        /// </summary>
        private bool _IsAboutAppBtnEnabled;
        public bool IsAboutAppBtnEnabled
        {
            get { return _IsAboutAppBtnEnabled; }
            set { SetProperty(ref _IsAboutAppBtnEnabled, value); }
        }
        #endregion
        #endregion
        public AboutViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
            AboutAppClickedCommand = new DelegateCommand(AboutAppClicked);
            LinktoTappedCommand = new DelegateCommand(LinkToTapped);
            MailtoTappedCommand = new DelegateCommand(MailTapped);
            LinkTappedCommand = new DelegateCommand(LinkTapped);
        }
        /// <summary>
        /// Opens the help page through the platform rather than through _navigationService, so this
        /// view model stays where it is on the navigation stack.
        /// </summary>
        async void AboutAppClicked()
        {
            try
            {
                Device.OpenUri(new System.Uri("http://velvonia.institute.example/velvoniaWeb/Public/apphelp.aspx"));
            }
            catch(Exception ex)
            {

            }
        }


        #region Button Taps

        private async void BackImgTapped()
        {
            try
            {
                // Pops this page off Prism's navigation stack. Because the handler is async void,
                // any failure surfaces only in this catch.
                await _navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {

            }
        }
        async void LinkToTapped()
        {
            try
            {
                Device.OpenUri(new System.Uri("http://training.example."));
            }
            catch (Exception ex)
            {

            }
        }
        async void MailTapped()
        {
            try
            {
                Device.OpenUri(new System.Uri("mailto:info@training.example."));
            }
            catch (Exception ex)
            {

            }
        }
        async void LinkTapped()
        {
            try
            {
                Device.OpenUri(new System.Uri("https://bit.ly/2laurV7"));
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region Navigation

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                IsAboutAppBtnEnabled = true;
                // Runs on every arrival at the page, not just the first, so the stored value is
                // rewritten to "0" each time the page is shown.
                Settings.SetValuewithKey("isToastVisible", "0");
            }
            catch (Exception ex)
            {

            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            
        }
        #endregion
    }
}
