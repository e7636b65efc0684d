/*
 * A Xamarin.Forms page that hides the platform navigation bar and exposes three one-way bindable
 * properties: back-button visibility, round-logo visibility and title-bar text. Its constructor
 * builds the XAML layout and then sets all three values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notification : ContentPage
    {
        /// <summary>
        /// Registered as "IsBackBtnVisible" with a default of true; the CLR wrapper below reads and
        /// writes through this key.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty =
            BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(Notification), true, BindingMode.OneWay);

        public bool IsBackBtnVisible
        {
            get
            {
                return (bool)GetValue(IsBackBtnVisibleProperty);
            }
            set
            {
                SetValue(IsBackBtnVisibleProperty, value);
            }
        }

        /// <summary>
        /// The default is an empty string, so TitleBarText reads "" rather than null until
        /// something sets it.
        /// </summary>
        public static readonly BindableProperty TitleBarTextProperty =
            BindableProperty.Create("TitleBarText", typeof(string), typeof(Notification), "", BindingMode.OneWay);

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

        public static readonly BindableProperty IsRoundLogoVisibleProperty =
            BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(Notification), true, BindingMode.OneWay);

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
        public Notification()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The two visibility values match their registered defaults, so only the title changes
            // from "".
            IsBackBtnVisible = true;
            IsRoundLogoVisible = true;
            TitleBarText = "Notification";
        }
    }
}
