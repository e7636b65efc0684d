namespace VELVONIA.Views
{
    using Xamarin.Forms;
	using VELVONIA.Helpers;

	public partial class Home : ContentPage
	{
		/// <summary>
		/// Each property is registered as one-way with defaults of true, an empty string and true,
		/// so these values hold until the constructor or a binding source sets them.
		/// </summary>
		public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(Home), true, BindingMode.OneWay);
		public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create("TitleBarText", typeof(string), typeof(Home), "", BindingMode.OneWay);
		public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(Home), true, BindingMode.OneWay);

		public bool IsBackBtnVisible
		{
			get { return (bool)base.GetValue(Home.IsBackBtnVisibleProperty); }
			set { base.SetValue(Home.IsBackBtnVisibleProperty, value); }
		}

		public string TitleBarText
		{
			get { return (string)base.GetValue(Home.TitleBarTextProperty); }
			set { base.SetValue(Home.TitleBarTextProperty, value); }
		}

		public bool IsRoundLogoVisible
		{
			get { return (bool)base.GetValue(Home.IsRoundLogoVisibleProperty); }
			set { base.SetValue(Home.IsRoundLogoVisibleProperty, value); }
		}

		public Home()
		{
            InitializeComponent();
			// Turns off the NavigationPage bar for this page when it is hosted in a
			// NavigationPage.
			NavigationPage.SetHasNavigationBar(this, false);
			IsBackBtnVisible = true;
			IsRoundLogoVisible = true;
			// The title bar shows whatever Settings returns for the "UserName" key, read once when
			// the page is constructed.
			TitleBarText = Settings.GetValuewithKey("UserName");
		}
	}
}
