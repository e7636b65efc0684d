/*
 * A content page whose hidden system navigation bar is replaced by a title bar bound to three
 * properties. Those properties are set in the constructor. Taps on list rows are cleared so that
 * no row stays highlighted. Hardware back presses are handled here: a stored "isToastVisible"
 * setting decides whether the page pops now or the setting is reset so that a later press pops.
 */
using Plugin.Connectivity;
using Plugin.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MyActivity : ContentPage
    {
		/// <summary>
		/// One-way bindable properties like this one let the page's XAML title bar bind to plain
		/// values set in code.
		/// </summary>
		public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(MyActivity), true, BindingMode.OneWay);
		public bool IsBackBtnVisible { get { return (bool)GetValue(IsBackBtnVisibleProperty); } set { SetValue(IsBackBtnVisibleProperty, value); } }

		public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create("TitleBarText", typeof(string), typeof(MyActivity), "", Xamarin.Forms.BindingMode.OneWay);
		public string TitleBarText { get { return (string)GetValue(TitleBarTextProperty); } set { SetValue(TitleBarTextProperty, value); } }

        public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(MyActivity), true, BindingMode.OneWay);
        public bool IsRoundLogoVisible { get { return (bool)GetValue(IsRoundLogoVisibleProperty); } set { SetValue(IsRoundLogoVisibleProperty, value); } }

        public MyActivity ()
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.IsBackBtnVisible = true;
            this.IsRoundLogoVisible = true;
            this.TitleBarText = "My Activity";
		}

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem raises ItemSelected again with a null item, and this check
            // ends that second call.
            if (e.SelectedItem == null) return;

            ((ListView)sender).SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {

			if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
            {

                // When the setting is "0" the page pops at once.
                if (VELVONIA.Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    Navigation.PopAsync();

                }
                else
                {
                    // For any other value, the setting is set to "0" after two seconds, so a back
                    // press after that delay pops the page.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(2000);
                        VELVONIA.Helpers.Settings.SetValuewithKey("isToastVisible", "0");


                    });
                }

            }
           
            // Returning true marks the back press as handled, so the page leaves only through the
            // PopAsync call above.
            return true;
        }
    }
}
