/*
 * Sets up a Xamarin.Forms news page whose title-bar text, back button and round logo are exposed
 * as two-way bindable properties. The constructor builds the XAML layout, hides the platform
 * navigation bar and fills in the starting title-bar values. Item taps on the list are deselected
 * right away, and Destroy, which Prism calls via IDestructible, removes the list's behaviors.
 */
using System.Linq;
using Xamarin.Forms;

namespace VELVONIA.Views
{
	public partial class News : ContentPage, Prism.Navigation.IDestructible
	{
        /// <summary>
        /// Bind the back button visibility property to the view
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(News), true, BindingMode.TwoWay, null, null);
        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }

        public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create("TitleBarText", typeof(string), typeof(News), "", BindingMode.TwoWay, null, null);
        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }

        public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(News), true, BindingMode.TwoWay, null, null);
        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }

        public News ()
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);

            IsBackBtnVisible = true;
            IsRoundLogoVisible = true;
            // The bindable default for TitleBarText is an empty string, so this is what gives the
            // page its visible title.
            TitleBarText = "News";
        }

        //Fixes the lost of selection from clicking on the list
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this early return stops that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null;
        }


        public void Destroy()
        {
            // Clearing the behaviors detaches them from lstNews when the page is destroyed.
            lstNews.Behaviors.Clear();
        }
    }
}
