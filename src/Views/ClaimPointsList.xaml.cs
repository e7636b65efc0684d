/*
 * Code-behind for a claim-points list page that hides the platform navigation bar and drives its
 * own title bar through three two-way bindable properties set in the constructor. Tapping a row
 * clears the selection so the same row can be tapped again. Prism calls Destroy to clear the
 * list's behaviors. The hardware back button pops only when a stored setting reads "0".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimPointsList : ContentPage, IDestructible
    {
        /// <summary>
        /// The defaults are true, empty and true; the constructor then sets the title to "Claim
        /// Points".
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(ClaimPointsList), true, defaultBindingMode: BindingMode.TwoWay);
        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }
        public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create("TitleBarText", typeof(string), typeof(ClaimPointsList), string.Empty, defaultBindingMode: BindingMode.TwoWay);
        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }
        public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(ClaimPointsList), true, defaultBindingMode: BindingMode.TwoWay);
        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }
        #region constructer
        public ClaimPointsList()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            IsBackBtnVisible = true;
            TitleBarText = "Claim Points";
            IsRoundLogoVisible = true;
            
        }   
        #endregion

        #region ListView event handler
        private void lvClaimPoints_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises ItemSelected again with a null item, and this check
            // ends that second call.
            if (e.SelectedItem == null)
                return;
            ((ListView)sender).SelectedItem = null;
        }
        #endregion


        #region on page dispose method
        public void Destroy()
        {
            lvClaimPoints.Behaviors.Clear();
        }

        #endregion

        #region back button method

        protected override bool OnBackButtonPressed()
        {
            var navigationStack = App.Current.MainPage.Navigation.NavigationStack;
            if (navigationStack.Count >= 1)
            {
                // For any other value, a press pops nothing and only resets the setting to "0"
                // after 2000 ms, so a later press pops the page.
                if (Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    Navigation.PopAsync();
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(2000);
                        Helpers.Settings.SetValuewithKey("isToastVisible", "0");
                    });
                }
            }
            // Returning true always cancels the platform's default back handling, even when
            // nothing was popped.
            return true;
        }

        #endregion
    }
}
