/*
 * Resets a member's password. ResetBtnClickedCommand runs ResetBtnClicked, which checks the email
 * format and that both passwords are filled, equal and at least 8 characters long. It then asks
 * the web API whether the email is registered, checks connectivity and sends the reset. Each
 * rejected step shows a toast and re-enables the button, and success navigates to Login.
 * bItem_Tapped blocks a second request once the reset call is under way, and OnNavigatedTo clears
 * that flag, enables the button and resets the shared isToastVisible setting.
 */
using System;
using Prism.Mvvm;
using Xamarin.Forms;
using Prism.Services;
using Prism.Commands;
using Prism.Navigation;
using VELVONIA.ServiceCalls;
using VELVONIA.Models;
using Plugin.Connectivity;
using System.Threading.Tasks;
using System.Linq;
using VELVONIA.Helpers;

namespace VELVONIA.ViewModels
{
    public class ForgotPasswordViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware
    {
        #region Public Properties
        public DelegateCommand BackImgTappedCommand { get; set; }
        public DelegateCommand ResetBtnClickedCommand { get; set; }

        /// <summary>
        /// Set just before the reset call. After a successful reset it stays set, along with the
        /// disabled button, until OnNavigatedTo runs again.
        /// </summary>
        bool bItem_Tapped = false;
        bool _IsResetPwdBtnEnabled;
        public bool IsResetPwdBtnEnabled
        {
            get { return _IsResetPwdBtnEnabled; }
            set { SetProperty(ref _IsResetPwdBtnEnabled, value); }
        }


        bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        string _EmailAddress;
        Prism.Navigation.INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        VELVONIA.ServiceCalls.IWebApiCalls _webApiCalls;
        GenericInterface _genericInterface;

        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { SetProperty(ref _EmailAddress, value); }
        }

        string _Password;
        public string Password
        {
            get { return _Password; }
            set { SetProperty(ref _Password, value); }
        }
        string _ConfirmPassword;
        public string ConfirmPassword
        {
            get { return _ConfirmPassword; }
            set { SetProperty(ref _ConfirmPassword, value); }
        }
        #endregion
        public ForgotPasswordViewModel(Prism.Navigation.INavigationService navigationService, IPageDialogService pageDialogService, VELVONIA.ServiceCalls.IWebApiCalls webApiCalls
            , GenericInterface genericInterface
            )
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _webApiCalls = webApiCalls;
            _genericInterface = genericInterface;

            BackImgTappedCommand = new DelegateCommand(BackImgTapped);
            ResetBtnClickedCommand = new DelegateCommand(ResetBtnClicked);            


        }
        private async void ResetBtnClicked()
        {
            try
            {
                if (!bItem_Tapped)
                {
                    IsResetPwdBtnEnabled = false;
                    string strregex = @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$";
                    // IsNullOrWhiteSpace already covers the IsNullOrEmpty case, and both run
                    // before Regex.IsMatch, which throws on null. Here a match means the address
                    // is accepted.
                    if (String.IsNullOrEmpty(EmailAddress) || String.IsNullOrWhiteSpace(EmailAddress) || !System.Text.RegularExpressions.Regex.IsMatch(EmailAddress, strregex))
                    {
                        _genericInterface.ShowToast("Please enter your velvoNia AVI registered email address");
                        IsResetPwdBtnEnabled = true;
                        return;
                    }
                    if (String.IsNullOrEmpty(Password) || String.IsNullOrWhiteSpace(Password) || String.IsNullOrEmpty(ConfirmPassword) || String.IsNullOrWhiteSpace(ConfirmPassword))
                    {
                        _genericInterface.ShowToast("Please enter your new password");
                        IsResetPwdBtnEnabled = true;
                        return;
                    }
                    if (Password != ConfirmPassword)
                    {
                        _genericInterface.ShowToast("Password and Confirm Password doesn't match.");
                        IsResetPwdBtnEnabled = true;
                        return;
                    }
                    // Length is checked only after the equality check. For example, "abc1234"
                    // typed twice passes the match check and fails here with 7 characters.
                    if (Password.Length < 8)
                    {
                        _genericInterface.ShowToast("Password must be minimum 8 characters");
                        IsResetPwdBtnEnabled = true;
                        return;
                    }
                    // Any reply other than the string "notfound" counts as a registered email.
                    // This lookup runs before the connectivity test.
                    if (await _webApiCalls.EmailExist(new Member() { EmailAddress = EmailAddress }) != "notfound")
                    {
                        #region Check Network
                        bool isConn = false;
                        // On Android without Wi-Fi, a remote host must answer. On Android with
                        // Wi-Fi, and on other platforms, IsConnected decides.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            if (CrossConnectivity.Current.ConnectionTypes.Contains(Plugin.Connectivity.Abstractions.ConnectionType.WiFi))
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
                        #endregion
                        if (isConn)
                        {
                            bItem_Tapped = true;
                            IsBusy = true;
                            // A null reply means failure and any non-null reply means success. On
                            // success, the guard and the disabled button stay as they are while
                            // the app navigates to Login.
                            if (await _webApiCalls.Reset(new Member() { EmailAddress = EmailAddress, Password = Password }) != null)
                            {
                                _genericInterface.ShowToast("Your password has been updated successfully");
                                IsBusy = false;
                                await _navigationService.NavigateAsync("Login");
                            }
                            else
                            {
                                _genericInterface.ShowToast("Internal Server Error");
                                IsBusy = false;
                                IsResetPwdBtnEnabled = true;
                                bItem_Tapped = false;
                            }
                        }
                        else
                        {
                            IsResetPwdBtnEnabled = true;
                            _genericInterface.ShowToast("Check your Network Connection");
                        }
                    }
                    else
                    {
                        IsResetPwdBtnEnabled = true;
                        _genericInterface.ShowToast("Please enter your velvoNia AVI registered email address");
                    }
                }

            }
            catch (Exception ex)
            {
                // Resets all three flags so the form can be tried again after any exception,
                // including one from the email lookup or the reset call.
                bItem_Tapped = false;
                IsBusy = false;
                IsResetPwdBtnEnabled = true;
                _genericInterface.ShowToast("Internal Server Error");
            }
        }

        /// <summary>
        /// Goes back only when isToastVisible is "0". Otherwise it waits 2000 ms and sets the flag
        /// to "0" without navigating, so a tap after that wait goes back.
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
            catch (Exception ex)
            {

            }
        }

        public async void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Runs each time the page appears, so the form is usable again even after a successful
            // reset left it locked.
            bItem_Tapped = false;
            IsResetPwdBtnEnabled = true;
            Settings.SetValuewithKey("isToastVisible", "0");
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
