/*
 * Shows the About page with its own title bar in place of the navigation bar, which it hides.
 * Three bindable properties drive that bar: back button visibility, title text and round logo
 * visibility. The page also takes over the hardware back button, so that leaving the page depends
 * on the isToastVisible setting.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        /// <summary>
        /// Bindable so that bindings can set and read it; OneWay carries values from the source to
        /// the page only, and the default is true.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty =
            BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(About), true, BindingMode.OneWay);
        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }

        public static readonly BindableProperty TitleBarTextProperty =
            BindableProperty.Create("TitleBarText", typeof(string), typeof(About), "", BindingMode.OneWay);
        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }

        public static readonly BindableProperty IsRoundLogoVisibleProperty =
            BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(About), true, BindingMode.OneWay);
        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }

        public About()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            IsBackBtnVisible = true;
            TitleBarText = "About velvoNia";
            IsRoundLogoVisible = true;
        }

        protected override bool OnBackButtonPressed()
        {
            if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
            {
                // A setting of "0" pops this page. Any other value keeps the page and resets the
                // setting to "0" two seconds later, so a back press after that leaves.
                if (Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    Navigation.PopAsync();
                }
                else
                {
                    // The delay is awaited inside the main-thread callback, so the thread is not
                    // blocked. A back press within those two seconds still finds the old value and
                    // is swallowed too.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(2000);
                        Helpers.Settings.SetValuewithKey("isToastVisible", "0");
                    });
                }
            }
            // Returning true in every branch tells Xamarin.Forms the press was handled, so the
            // platform never runs its own back action for this page.
            return true;
        }
    }
}
