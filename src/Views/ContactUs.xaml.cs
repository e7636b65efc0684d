/*
 * Defines a page that hides the standard navigation bar and exposes three bindable properties for
 * its title bar, giving them fixed values when it is constructed. It also takes over the hardware
 * back button. The page is popped only while the "isToastVisible" setting reads "0". Any other
 * value starts a two-second wait that sets the setting back to "0", so a later press can leave the
 * page.
 */
using System;
using Prism.Mvvm;
using Xamarin.Forms;
using VELVONIA.ViewModels;
using System.Linq;
using VELVONIA.Helpers;
using System.Threading.Tasks;

namespace VELVONIA.Views
{
    public partial class ContactUs : ContentPage
    {
        /// <summary>
        /// Registered on ContactUs with a default of true and one-way binding, so bound views only
        /// receive changes from the page.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty =
        BindableProperty.Create(propertyName: "IsBackBtnVisible",
        returnType: typeof(bool),
        declaringType: typeof(ContactUs),
        defaultValue: true,
        defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TitleBarTextProperty =
       BindableProperty.Create(propertyName: "TitleBarText",
       returnType: typeof(string),
       declaringType: typeof(ContactUs),
       defaultValue: "",
       defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IsRoundLogoVisibleProperty =
      BindableProperty.Create(propertyName: "IsRoundLogoVisible",
      returnType: typeof(bool),
      declaringType: typeof(ContactUs),
       defaultValue: true,
      defaultBindingMode: BindingMode.OneWay);

        public bool IsBackBtnVisible
         {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
         }


        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }

        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }

        #region protected variables
        ContactUsViewModel vm;
        #endregion

        #region Constructor
        public ContactUs()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            IsBackBtnVisible = true;
            TitleBarText = "Get In Touch";
            IsRoundLogoVisible = true;
        }
        #endregion

        #region Protected/Private Methods


        protected override bool OnBackButtonPressed()
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
            {
                // Any value other than exactly "0" falls to the else branch, which leaves the page
                // in place.
                if (Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    this.Navigation.PopAsync();
                }

                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The reset runs on the main thread after two seconds. Presses during that
                        // window only schedule another reset.
                        await Task.Delay(2000);
                        Settings.SetValuewithKey("isToastVisible", "0");
                    });
                }
            }
            // Returning true marks the press as handled, so the platform never performs its own
            // back navigation, even when the stack check fails.
            return true;
        }

        #endregion
    }
}
