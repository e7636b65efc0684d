/*
 * Xamarin.Forms page for the "About App" screen, with the NavigationPage bar hidden and three
 * two-way bindable properties that the constructor sets. Back presses are intercepted. When the
 * stored "isToastVisible" setting is "0", the page pops itself. Otherwise the press is swallowed
 * and the setting is reset to "0" after two seconds, so a later press can pop.
 */
using System;
using VELVONIA.Helpers;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Threading.Tasks;
using VELVONIA.ViewModels;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutApp : ContentPage
    {
        #region -------------Properties--------------
        /// <summary>
        /// Defaults to true; the constructor assigns true again after InitializeComponent.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty =
 BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(AboutApp),
 true, BindingMode.TwoWay);
        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string until the constructor sets "About App".
        /// </summary>
        public static readonly BindableProperty TitleBarTextProperty =
         BindableProperty.Create("TitleBarText", typeof(string), typeof(AboutApp),
         "", BindingMode.TwoWay);
        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }


        public static readonly BindableProperty IsRoundLogoVisibleProperty =
		 BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(AboutApp),
		 true, BindingMode.TwoWay);
        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }
        #endregion

        public AboutApp()
        {
            InitializeComponent();
            // Turns off the NavigationPage bar for this page only.
            NavigationPage.SetHasNavigationBar(this, false);
			this.IsBackBtnVisible = true;
			this.TitleBarText = "About App";
			this.IsRoundLogoVisible = true;
        }

        #region ---------------Functionality--------------

        protected override bool OnBackButtonPressed()
        {
            if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
            {
                // Any value other than exactly "0", including whatever an unset key yields, takes
                // the delayed-reset branch.
                if (VELVONIA.Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    Navigation.PopAsync();
                }
                else
                {
                    // The delay is awaited inside the main-thread callback, so it does not block
                    // the UI; presses during the two seconds are swallowed too.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(2000);
                        VELVONIA.Helpers.Settings.SetValuewithKey("isToastVisible", "0");
                    });


                }


            }

            // Returning true always consumes the press, so the platform's default back handling
            // never runs.
            return true;
        }
        #endregion
    }
}
