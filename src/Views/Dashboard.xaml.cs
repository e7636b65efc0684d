/*
 * Hides its navigation bar and replaces hardware back handling, choosing what to do by the class
 * name of the page on top of the main navigation stack.
 */
#region Using Directives

using Xamarin.Forms;
using VELVONIA.ViewModels;
using System.Linq;

#endregion

namespace VELVONIA.Views {
	public partial class Dashboard : ContentPage {

		public Dashboard(){
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
		}

		protected override bool OnBackButtonPressed ()
		{
			if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 1) {
				var currentPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault ().GetType ().Name;
				// On the dashboard, a Yes answer closes the app through the platform service.
				if (currentPage == "Dashboard") {
					Device.BeginInvokeOnMainThread (async() => {
						var navigate = await DisplayAlert ("", "Do you really want to exit the app?", "Yes", "No");
						if (navigate) {
							DependencyService.Get<GenericInterface> ().KillApp ();
						}
					});
				} else if(currentPage == "ClaimPointsList" ||  currentPage == "MyActivity"){
					Navigation.PopAsync ();
				}
			}
			// Returning true stops default back navigation, so any other page ignores the button.
			return true;
		}
	}
}
