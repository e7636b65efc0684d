/*
 * Code-behind for a sign-in page that sets its title-bar state through three bindable properties,
 * fills in footer text, and wires a tap on the contact label to push a contact page. Through
 * Prism's INavigationAware callbacks, the page removes itself from the navigation stack when left,
 * unless the forgot-password key is passed, and resets a stored "isToastVisible" setting on
 * arrival. The back-button handler reads that same setting to decide between popping the page and
 * clearing the flag after two seconds.
 */
using VELVONIA.Effects;
using VELVONIA.ViewModels;
using Plugin.Connectivity;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VELVONIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage, INavigationAware
    {

        /// <summary>
        /// Defaults to true, but the constructor sets it to false for this page.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create(
                                               propertyName: "IsBackBtnVisible",
                                               returnType: typeof(bool),
                                               declaringType: typeof(Login),
                                               defaultValue: true,
                                               defaultBindingMode: BindingMode.OneWay);

        public bool IsBackBtnVisible
        {
            get { return (bool)GetValue(IsBackBtnVisibleProperty); }
            set { SetValue(IsBackBtnVisibleProperty, value); }
        }


        /// <summary>
        /// Defaults to an empty string, and the constructor replaces it with "Sign In".
        /// </summary>
        public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create(
                                              propertyName: "TitleBarText",
                                              returnType: typeof(string),
                                              declaringType: typeof(Login),
                                              defaultValue: "",
                                             defaultBindingMode: BindingMode.OneWay);

        public string TitleBarText
        {
            get { return (string)GetValue(TitleBarTextProperty); }
            set { SetValue(TitleBarTextProperty, value); }
        }

        public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create(
                                              propertyName: "IsRoundLogoVisible",
                                              returnType: typeof(bool),
                                              declaringType: typeof(Login),
                                              defaultValue: true,
                                              defaultBindingMode: BindingMode.OneWay);

        public bool IsRoundLogoVisible
        {
            get { return (bool)GetValue(IsRoundLogoVisibleProperty); }
            set { SetValue(IsRoundLogoVisibleProperty, value); }
        }


        public Login()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            IsBackBtnVisible = false;

            TitleBarText = "Sign In";

            IsRoundLogoVisible = false;

            // The year is read once when the page is built, so the text stays the same while this
            // instance lives.
            int value = DateTime.Now.Year;
            Copyright.Text = "Copyright © " + value + "  |  ";
            lblTerms.Text = "Terms & Conditions";

            // The tap handler is attached in code, and a single tap is enough to open the contact
            // page.
            var contactUsTapRecognizer = new TapGestureRecognizer();
            contactUsTapRecognizer.NumberOfTapsRequired = 1;
            contactUsTapRecognizer.Tapped += TapGestureRecognizer_ContactUs;
            Contact.GestureRecognizers.Add(contactUsTapRecognizer);
        }

        private async void TapGestureRecognizer_ContactUs(object sender, EventArgs e)
        {
            // Each tap pushes a new ContactUs instance onto this page's navigation stack.
            await Navigation.PushAsync(new ContactUs());
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            try
            {
                // Login stays on the stack only when the forgot-password key is present, so going
                // back from that flow returns here. Any exception thrown by RemovePage is
                // swallowed.
                if (!parameters.ContainsKey("GoToForgotPassword"))
                {
                    Navigation.RemovePage(this);
                }
            }
            catch (Exception Ex)
            {

            }
        }


        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Resetting the flag to "0" lets the first back press pop the page.
            Helpers.Settings.SetValuewithKey("isToastVisible", "0");
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            // This checks the stack of the application's main page, not the stack of this page.
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
            {
                if (Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    // PopAsync is not awaited, so its task is discarded.
                    Navigation.PopAsync();
                }

                else
                {
                    // While the flag is not "0", a back press does not pop. Instead the flag is
                    // cleared after 2000 ms, so a later press pops.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                    await Task.Delay(2000);

                        Helpers.Settings.SetValuewithKey("isToastVisible", "0");
                    });
                }
            }

            // Returning true cancels the platform's default back handling in every case.
            return true;
        }

    }
}
