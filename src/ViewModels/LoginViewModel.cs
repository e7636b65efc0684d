/*
 * Drives the sign-in screen: it checks the entered credentials, checks connectivity, asks whether
 * to update when the server reports a newer app version, and then signs in. The Login button and
 * the Forgot Password link each run a command. Each command first clears its own enabled flag, so
 * a second tap does nothing while the first is still running. LoginBtnClicked does the local
 * checks and the version prompt, then hands off to LoginApp. LoginApp calls the login service,
 * saves the member's details through Settings and opens the Dashboard. OnNavigatedTo turns both
 * flags back on whenever the page is shown again.
 */
using System;
using System.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Plugin.Connectivity;
using VELVONIA.Helpers;
using Version.Plugin;
using VELVONIA.ServiceCalls;
using VELVONIA.Models;
using Xamarin.Forms;
using System.Collections.Generic;
using Prism.Commands;
using System.Globalization;

namespace VELVONIA.ViewModels
{
    public class LoginViewModel : BindableBase, INavigationAware
    {
        private INavigationService _navigationService;
        private IPageDialogService _pageDialogService;
        private GenericInterface _genericInterface;
        private IWebApiCalls _webApiCalls;

        public DelegateCommand TermsTappedCommand { get; set; }
        public DelegateCommand PrivacyTappedCommand { get; set; }
        public DelegateCommand LoginBtnClickedCommand { get; set; }
        public DelegateCommand ForgotPasswordTappedCommand { get; set; }

        private string _EmailAddress;
        /// <summary>
        /// Re-entry guard for the Forgot Password link; it is cleared on tap and set again only in
        /// OnNavigatedTo.
        /// </summary>
        public bool ForgotPwdEnabled {
            get{ return _ForgotPwdEnabled; }
            set{ SetProperty (ref _ForgotPwdEnabled, value); }
        }

        private bool _ForgotPwdEnabled;
        public bool IsBusy {
            get{ return _IsBusy; }
            set{ SetProperty (ref _IsBusy, value); }
        }

        private bool _IsBusy;
        /// <summary>
        /// Re-entry guard for the Login button. Every failure path sets it back to true, and so
        /// does choosing to update. A successful login leaves it false until OnNavigatedTo runs
        /// again.
        /// </summary>
        public bool LoginBtnEnabled {
            get{ return _LoginBtnEnabled; }
            set
            {
                SetProperty (ref _LoginBtnEnabled, value);
            }
        }

        private bool _LoginBtnEnabled;
        public string Password {
            get{ return _Password; }
            set{ SetProperty (ref _Password, value); }
        }

        private string _Password;
        public string EmailAddress {
            get{ return _EmailAddress; }
            set{ SetProperty (ref _EmailAddress, value); }
        }
        /// <summary>
        /// Holds the message from the last failed ValidateInputFields call, which LoginBtnClicked
        /// shows as a toast.
        /// </summary>
        private string strValidate="";
  
        public LoginViewModel (INavigationService navigationService, IPageDialogService pageDialogService, GenericInterface genericInterface,IWebApiCalls webApiCalls)
		{
			_navigationService = navigationService;
			_pageDialogService = pageDialogService;
			_genericInterface =genericInterface;
            _webApiCalls = webApiCalls;
            TermsTappedCommand = new DelegateCommand(TermsTapped);
            PrivacyTappedCommand = new DelegateCommand(PrivacyTapped);
            LoginBtnClickedCommand = new DelegateCommand(LoginBtnClicked);
            ForgotPasswordTappedCommand = new DelegateCommand (ForgotPasswordTapped);
		   
		}

        /// <summary>
        /// Runs only while ForgotPwdEnabled is true, and clears the flag before navigating so a
        /// double tap opens the page once. Any navigation exception is swallowed, which leaves the
        /// link disabled until the page is shown again.
        /// </summary>
        private  async void ForgotPasswordTapped()
        {
            try
            {
                // Navigate to Forgot Password Page
                if(ForgotPwdEnabled)
                {
                ForgotPwdEnabled = false;
                await _navigationService.NavigateAsync("ForgotPassword"+"?GoToForgotPassword="+"Yes");
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens a fixed external page in the system browser; any failure is ignored.
        /// </summary>
        private void TermsTapped()
        {
            try
            {
				Device.OpenUri(new Uri("https://www.institute.example/contact/terms-and-conditions/"));
            }
            catch (Exception)
            {
            }
        }
        private void PrivacyTapped()
        {
            try
            {
				Device.OpenUri(new Uri("https://www.institute.example/contact/privacy-policy/"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Order of checks: guard flag, then input validation, then a connectivity test, then the
        /// server's latest-version check, and finally LoginApp. Any exception, including an
        /// installed version string that System.Version.Parse cannot read, lands in the catch
        /// below, which re-enables the button and shows the network toast.
        /// </summary>
        private async void LoginBtnClicked()
        {
            try
            {
                if (LoginBtnEnabled)
                {
                    // The button is disabled before any await so that taps during the async work
                    // are ignored.
                    LoginBtnEnabled=false;

                    if (ValidateInputFields())
                    {
                        bool bNetConn = false;
                        // On Android a WiFi connection is trusted from IsConnected alone. Without
                        // WiFi, a reachability probe to a public host decides. Other platforms use
                        // IsConnected.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            if(CrossConnectivity.Current.ConnectionTypes.Contains(Plugin.Connectivity.Abstractions.ConnectionType.WiFi))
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
                        // The reply is split on '*'. Part 0 is the latest version, part 1 is the
                        // link used on iOS and part 2 is the link used on Android; for example,
                        // "2.1.0*A*B" gives ["2.1.0", "A", "B"].
                        string []strSplit=(await WebApiCalls.CheckLatestVersion()).Split('*');

                        // An empty version part skips the update prompt and goes straight to
                        // login.
                        if (strSplit[0] != "")
                        {
                            var sVersion = CrossVersion.Current.Version;

                                // TryParse keeps a malformed server version from prompting. For
                                // example, a server version of 2.1.0 against an installed 2.0.5
                                // compares greater, so the prompt is shown; an equal or lower
                                // version logs in directly.
                                if (System.Version.TryParse(strSplit[0], out System.Version oLatestVersion) && oLatestVersion > System.Version.Parse(sVersion))
                            {
                                var message ="Update available. Do you want to update the app?";

                                var bNeedsUpdate = await _pageDialogService.DisplayAlertAsync("",message, "Show", "Ignore");
                                    if (bNeedsUpdate)
                                    {
                                    LoginBtnEnabled = true;
                                    string appURL="";

                                        // The link is chosen only when the installed package name
                                        // matches the one expected for the current platform.
                                        var sAppPackage =(DependencyService.Get<GenericInterface>()).GetPackageName();
                                        if (Device.OS == TargetPlatform.Android)
                                        {
                                            if(sAppPackage == "com.landetec.velvonia")
                                            {
                                                appURL=strSplit[2];

                                            }
                                        }
                                        else
                                        {
                                            if(sAppPackage == "com.landetec.velvoniaProd")
                                            {
                                                appURL=strSplit[1];
                                            }
                                        }
                                    Device.OpenUri(new Uri(appURL));
                                        // Choosing to update opens the store link and skips login
                                        // entirely.
                                        return;
                                    }
                                    else
                                    {
                                        // LoginApp is async void and is not awaited, so this
                                        // handler returns while the login request is still
                                        // running.
                                        LoginApp();
                                    }
                            }
                            else
                            {
                               LoginApp();

                            }

                        }
                        else
                        {
                            LoginApp();
                        }
                        }
                        else
                        {
                            LoginBtnEnabled = true;
                            _genericInterface.ShowToast("Check your Network Connection");
                            return;

                        }



                    }
                    else
                    {
                        LoginBtnEnabled = true;
                      _genericInterface.ShowToast(strValidate);                      
                    }

                }
            }
            catch (Exception)
            {
                LoginBtnEnabled = true;
                _genericInterface.ShowToast("Check your Network Connection");
            }
        }

        /// <summary>
        /// Sends the entered credentials to the login service. A null member or a MembershipID of
        /// -1 is treated as a rejected login. On success the member details go into Settings,
        /// device and app details are reported, and the app moves to the Dashboard. IsBusy is
        /// cleared only after the navigation await finishes.
        /// </summary>
        public async void LoginApp()
         {
			IsBusy = true;

			var oMember = await _webApiCalls.Login(new Member{EmailAddress=EmailAddress,Password=Password});

            if (oMember != null)
            {
                if (oMember.MembershipID != -1)
                {    
                    // Each name gets only its first character upper-cased, so "anna" and "smith"
                    // become "Anna Smith".
                    Settings.SetValuewithKey("UserName" ,ToUpperFirstLetter(oMember.FirstName) +" "+ToUpperFirstLetter(oMember.LastName));
                    Settings.SetValuewithKey("MembershipID" ,oMember.MembershipID.ToString());
                    Settings.SetValuewithKey("EmailAddress" ,oMember.EmailAddress.ToString());
                    // The saved password key is cleared on every successful login.
                    Settings.SetValuewithKey("Password", null);
                    Settings.SetValuewithKey("AccreditedDate", oMember.AccreditedDate.ToString());

                    // Formatted as the day number without padding, the month name in the current
                    // culture, and the year, separated by spaces.
                    var sAccreditedDate = oMember.CurrentAccreditedDate.Day.ToString()+" "+DateTimeFormatInfo.CurrentInfo.GetMonthName(oMember.CurrentAccreditedDate.Month) +" "+oMember.CurrentAccreditedDate.Year.ToString();
                    Settings.SetValuewithKey("CurrentAccreditedDate", sAccreditedDate);

					string sDevice = "";
					string sVersion = "";
					string sAppDetails = "";
					if(Device.RuntimePlatform == "Android")
					{
						sDevice = "Android";
						

					}else
					{
						sDevice = "IOS";
					}
					sVersion = CrossVersion.Current.Version;

					// Combines the platform name, the device OS version, a fixed app label and the
					// installed app version into one string.
					sAppDetails = sDevice +" "+Plugin.DeviceInfo.CrossDeviceInfo.Current.Version+ " App: velvoNia CPD "+ sVersion;

					// Called through the static WebApiCalls and not awaited, so navigation does
					// not wait for this report.
					WebApiCalls.SaveAppDetails (new Member{ MembershipID = oMember.MembershipID,
                                                            AppDetails = sAppDetails });

                    // Settings must be written before this navigation, because the Dashboard and
                    // later pages read the MembershipID from them.
                    await _navigationService.NavigateAsync("Dashboard");
                }

                else
                {

					LoginBtnEnabled = true;
                    _genericInterface.ShowToast("Invalid User");

                }
			}
			else
			{
				LoginBtnEnabled = true;
                _genericInterface.ShowToast("Invalid User");

			}

			IsBusy = false;		
		}
        /// <summary>
        /// Checks the email first and then the password. It stops at the first empty field, leaves
        /// the matching message in strValidate and returns false.
        /// </summary>
        private bool  ValidateInputFields()
        {
            if (string.IsNullOrEmpty(EmailAddress) || string.IsNullOrEmpty(EmailAddress))
            {
                 strValidate="Please enter your velvoNia AVI registered email address and password";
                return false;
            }
            if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Password))
            {
                strValidate="Please enter Password";
                return false;
            }          

            return true;
        }
        /// <summary>
        /// Upper-cases only the first character and leaves the rest as it is; null or empty input
        /// returns an empty string.
        /// </summary>
        private string ToUpperFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;
            // convert to char array of the string
            char[] letters = source.ToCharArray();
            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);
            // return the array made of the new char array
            return new string(letters);
        }
       
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        
        }

        /// <summary>
        /// Re-enables both guards each time the page appears, for example after coming back from
        /// Forgot Password.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                LoginBtnEnabled = true;
                ForgotPwdEnabled = true;
                // Resets the shared toast flag that the back handlers on other pages check before
                // they go back.
                Settings.SetValuewithKey("isToastVisible","0");
            
            }
            catch (Exception )
            {
            }
        }

        public async void OnNavigatingTo(NavigationParameters parameters)
        {
            
        }

    }
}
