/*
 * Forgotten-password page that hides the standard navigation bar and sets three one-way bindable
 * properties (back-button visibility, title text, round-logo visibility) in its constructor. It
 * handles the hardware back button itself, popping the page only when the stored "isToastVisible"
 * setting reads "0".
 */
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using VELVONIA.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        /// <summary>
        /// Defaults to true. OneWay means a binding on this property flows only from the source to
        /// the page.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create(
          propertyName: "IsBackBtnVisible",
          returnType: typeof(bool),
          declaringType: typeof(ForgotPassword),
          defaultValue: true,
          defaultBindingMode: BindingMode.OneWay);
        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }
        /// <summary>
        /// The default is an empty string, which the constructor replaces with the page title.
        /// </summary>
        public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create(
          propertyName: "TitleBarText",
          returnType: typeof(string),
          declaringType: typeof(ForgotPassword),
          defaultValue: "",
          defaultBindingMode: BindingMode.OneWay);
        public string TitleBarText
        {
            get
            {
                return (string)GetValue(TitleBarTextProperty);
            }
            set
            {
                SetValue(TitleBarTextProperty, value);
            }
        }
        public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create(
          propertyName: "IsRoundLogoVisible",
          returnType: typeof(bool),
          declaringType: typeof(ForgotPassword),
          defaultValue: true,
          defaultBindingMode: BindingMode.OneWay);
        public bool IsRoundLogoVisible
        {
            get
            {
                return (bool)GetValue(IsRoundLogoVisibleProperty);
            }
            set
            {
                SetValue(IsRoundLogoVisibleProperty, value);
            }
        }

        public ForgotPassword()
        {
            InitializeComponent();
            //Hide the default navigation bar
            NavigationPage.SetHasNavigationBar(this, false);

            IsBackBtnVisible = true;

            TitleBarText = "Forgot Password";
            IsRoundLogoVisible = true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Counts the pages on the application's main page navigation stack, not on this page's
            // own Navigation. With a count of 0, the press is swallowed and nothing happens.
            int cnt = Application.Current.MainPage.Navigation.NavigationStack.Count();
            if (cnt >= 1)
            {
                // If the setting is "0", the page pops. Any other value keeps the page in place
                // and, after 2000 ms, resets the setting to "0" so that a later press can pop.
                if (Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    Navigation.PopAsync();
                }
                else
                {
                    // This call is not awaited, so the handler returns at once while the delay
                    // runs on the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(2000);
                        Settings.SetValuewithKey("isToastVisible", "0");
                    });
                }
            }
            // Every branch returns true, which suppresses the platform's default back handling.
            // The back button therefore never closes the page except through the PopAsync above.
            return true;
        }
    }
}
