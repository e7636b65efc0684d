/*
 * Backs an about screen that offers three commands, for going back, opening a web page and
 * starting an email, plus a version label that is built once at construction. Prism injects the
 * navigation service and the GenericInterface instance, and the constructor wires each command to
 * a private handler. Every handler wraps its single call in a catch that discards any exception,
 * so a failed open or navigation leaves the screen unchanged.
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

namespace VELVONIA.ViewModels
{
    public class AboutAppViewModel : BindableBase
    {
        private INavigationService _navigationService;
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand WebSiteTappedCommand { get; set; }
        public DelegateCommand EmailTappedCommand { get; set; }
        #region AppVersion
        private string _AppVersion;
        public string AppVersion
        {
            get { return _AppVersion; }
            set { SetProperty(ref _AppVersion, value); }
        }
        #endregion
        GenericInterface _genericInterface;

        public AboutAppViewModel(INavigationService navigationService, GenericInterface genericInterface)
        {
            try
            {
                _genericInterface = genericInterface;
                _navigationService = navigationService;
                BackImgTappedCommand = new DelegateCommand(BackImgTapped);
                WebSiteTappedCommand = new DelegateCommand(WebSiteTapped);
                EmailTappedCommand = new DelegateCommand(EmailTapped);
                // The label is read once here and is never refreshed, so a value of 1.2 becomes
                // "v1.2". If reading it throws, AppVersion stays null, but the commands above are
                // already assigned.
                AppVersion = "v" + _genericInterface.AppVersion;
            }
            catch (Exception ex)
            {

            }
        }

        private void EmailTapped()
        {
            try
            {
                Xamarin.Forms.Device.OpenUri(new System.Uri("mailto:contact@vendor.example"));
            }
            catch (Exception ex)
            {

            }
        }
        private void WebSiteTapped()
        {
            try
            {
                Xamarin.Forms.Device.OpenUri(new System.Uri("http://www.vendor.example"));
            }
            catch (Exception ex)
            {

            }
        }

        private async void BackImgTapped()
        {
            try
            {
                // Pops this page off Prism's navigation stack. Because the handler is async void,
                // an error from GoBackAsync can only land in this catch.
                await _navigationService.GoBackAsync();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
