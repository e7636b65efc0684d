/*
 * A page for claiming points: the user picks a start date and an end date, can attach a photo or
 * document, and moves back through a guarded back button. Tapping a date row opens its DatePicker.
 * When the picker loses focus, the chosen date is written as month/day/year into a label and that
 * row's cancel frame is shown. Both pickers share the bUnfocusProgramatically flag, so a tap that
 * closes an open picker does not also write a date. A keyboard-height subscription exists only
 * while the page is on screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VELVONIA.Classes;
using VELVONIA.Helpers;
using Prism.Navigation;
using Xamarin.Forms;

namespace VELVONIA.Views
{
    public partial class ClaimYourPoints : ContentPage, INavigationAware
    {
        #region [Public Properties]

        /// <summary>
        /// Defaults here are a visible back button, an empty title and a visible round logo; the
        /// constructor then sets all three explicitly.
        /// </summary>
        public static readonly BindableProperty IsBackBtnVisibleProperty =
       BindableProperty.Create("IsBackBtnVisible", typeof(bool), typeof(ClaimYourPoints), true,
           BindingMode.OneWay, null, null, null, null, null);

        public static readonly BindableProperty TitleBarTextProperty =
                                                BindableProperty.Create("TitleBarText", typeof(string), typeof(ClaimYourPoints), "",
            BindingMode.OneWay, null, null, null, null, null);

        public static readonly BindableProperty IsRoundLogoVisibleProperty =
                        BindableProperty.Create("IsRoundLogoVisible", typeof(bool), typeof(ClaimYourPoints), true,
            BindingMode.OneWay, null, null, null, null, null);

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
        #endregion
        /// <summary>
        /// Set only while a tap closes a picker that is already open, so the Unfocused handler skips
        /// updating the label for that close; cleared as the picker opens again. Both pickers share
        /// this one flag.
        /// </summary>
        private bool bUnfocusProgramatically;
        public ClaimYourPoints()
        {
            InitializeComponent();


            // Hides the platform navigation bar.
            this.SetValue(Xamarin.Forms.NavigationPage.HasNavigationBarProperty, false);

            this.IsRoundLogoVisible = true;
            this.IsBackBtnVisible = true;
            this.TitleBarText = "Claim Your Points";


            // Both pickers accept dates from one year before the stored CurrentAccreditedDate up
            // to the moment the page is built, so neither range can pass the present.
            var dtCurrentAccreditedDate = Convert.ToDateTime(Settings.GetValuewithKey("CurrentAccreditedDate"));
            var dtDefaultStartDate = dtCurrentAccreditedDate.AddYears(-1);
            dtStartDate.MaximumDate = DateTime.Now;
            dtStartDate.MinimumDate = dtDefaultStartDate;

            dtEndDate.MaximumDate = DateTime.Now;
            dtEndDate.MinimumDate = dtDefaultStartDate;
        }

        /// <summary>
        ///  Open Action Sheet
        /// </summary>
        async void AttachImageTapped()
        {
            // DisplayActionSheet returns the text of the pressed button; "Dismiss" or a cancelled
            // sheet matches no branch, so no message is sent.
            String strVale = await DisplayActionSheet("Select Mode", "Dismiss", null, "Attach Pic From Camera",
"Attach Pic From Gallery", "Attach Document");

            if (strVale == "Attach Pic From Camera")
            {
                // Each choice is sent as a distinct message with this page as sender and no
                // payload.
                MessagingCenter.Send<ClaimYourPoints>(this, "ActionSheetCamera");
            }
            else if (strVale == "Attach Pic From Gallery")
            {
                MessagingCenter.Send<ClaimYourPoints>(this, "ActionSheetGallery");
            }
            else if (strVale == "Attach Document")
            {
                MessagingCenter.Send<ClaimYourPoints>(this, "ActionSheetDocument");
            }
        }

       

        private void DatePicker_DateSelected(Object sender, DateChangedEventArgs e)
        {
        }

        private void ListView_ItemTapped(Object sender, ItemTappedEventArgs e)
        {
        }

        private void StartDate_Tapped(object sender, EventArgs e)
        {
            // Cleared first so a tap on a closed picker leaves the flag off.
            bUnfocusProgramatically = false;
            if (dtStartDate.IsFocused)
            {               
                // Raised before Unfocus so dtStartDate_Unfocused skips writing a date for this
                // forced close.
                bUnfocusProgramatically = true;                
                dtStartDate.Unfocus();
            }

            dtStartDate.IsEnabled = true;
            // The focus call is queued on the main thread so it runs after this tap finishes. The
            // flag is cleared just before Focus, so the user's real close of the reopened picker
            // does update the labels.
            Device.BeginInvokeOnMainThread(() =>
            {
                bUnfocusProgramatically = false;
                dtStartDate.Focus();
            });
        }

        private void EndDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same sequence as StartDate_Tapped, applied to the end picker; it shares the flag
                // with the start picker.
                bUnfocusProgramatically = false;
                if (dtEndDate.IsFocused)
                {
                    bUnfocusProgramatically = true;
                    dtEndDate.Unfocus();
                }

                dtEndDate.IsEnabled = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    bUnfocusProgramatically = false;
                    dtEndDate.Focus();
                });
            }
            catch (Exception ex)
            {
            }
        }

        private void dtStartDate_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (!bUnfocusProgramatically)
                {
                    // Month and day are not zero-padded, so the fifth of March gives "3/5/"
                    // followed by the year.
                    var strDate = dtStartDate.Date.Month.ToString() + "/" + dtStartDate.Date.Day.ToString() + "/" + dtStartDate.Date.Year.ToString();
                    lblStartDate.Text = strDate;
                    frmCancelStartDate.IsVisible = true;
                    // When no end date is set yet, the end picker and its label take the start
                    // date, so both rows are filled after the first choice.
                    if (string.IsNullOrEmpty(lblEndDate.Text))
                    {
                        dtEndDate.Date = dtStartDate.Date;
                        lblEndDate.Text = strDate;
                        frmCancelEndDate.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void dtEndDate_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Unlike the start handler, this one never touches the start row.
                if (!bUnfocusProgramatically)
                {
                    var strDate = dtEndDate.Date.Month.ToString() + "/" + dtEndDate.Date.Day.ToString() + "/" + dtEndDate.Date.Year.ToString();
                    lblEndDate.Text = strDate;
                    frmCancelEndDate.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void frmCancelStartDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes this handler is attached to a Frame, which is then hidden.
                var frame = (Frame)sender;
                frame.IsVisible = false;
                // The picker returns to today and the label is set to null. That null is what
                // dtStartDate_Unfocused treats as "no end date" when it copies a start date.
                dtStartDate.Date = DateTime.Now;
                lblStartDate.Text = null;
            }
            catch (Exception ex)
            {
            }
        }

        private void frmCancelEndDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                var frame = (Frame)sender;
                frame.IsVisible = false;
                // Mirrors the start cancel. Clearing lblEndDate means the next start date chosen
                // will be copied here again.
                dtEndDate.Date = DateTime.Now;
                lblEndDate.Text = null;
            }
            catch (Exception ex)
            {
            }
        }

        private void btnReset_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only the cancel frames are hidden; the labels and picker dates keep their
                // values.
                frmCancelStartDate.IsVisible = false;
                frmCancelEndDate.IsVisible=false;
            }
            catch (Exception ex)
            {
            }
        }

        private async void txtDescription_Unfocused(object sender, FocusEventArgs e)
        {

            // On iOS only, the scroller returns to the top when the description loses focus,
            // undoing the keyboard scroll made in OnAppearing's handler.
            if (Device.OS == TargetPlatform.iOS)
            {
                await this.scrollerMain.ScrollToAsync(0, 0, true);
            }
        }

        async void txtDescription_Focused(object sender, FocusEventArgs e)
        {
           
        }

        public void OnNavigatedFrom(Prism.Navigation.NavigationParameters parameters)
        {
            // Removes this page from the navigation stack on leaving, so it is not returned to
            // later.
            Navigation.RemovePage(this);
        }

        public void OnNavigatedTo(Prism.Navigation.NavigationParameters parameters)
        {
            // Resets the flag that OnBackButtonPressed checks, so the first back press on arrival
            // pops the page.
            Helpers.Settings.SetValuewithKey("isToastVisible","0");
        }

        public void OnNavigatingTo(Prism.Navigation.NavigationParameters parameters)
        {
            
        }


        protected override bool OnBackButtonPressed()
        {
            // The count comes from the application's main page, not from this page's own
            // navigation.
            var pageCount = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count;
            if (pageCount >= 1)
            {
                // With isToastVisible at "0" the press pops the page. Any other value leaves the
                // page in place and resets the flag to "0" after two seconds, so a later press
                // pops.
                if (Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
                {
                    this.Navigation.PopAsync();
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
            // Returning true always suppresses the platform's default back handling, whatever
            // branch ran.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The handler subscribes here and unsubscribes in OnDisappearing, so each appearance
            // adds exactly one subscription.
            MessagingCenter.Subscribe<HelperClass>(this, "SetKeyboardHeight", async (sender) =>
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    // On iOS the scroller moves down by Settings.KeyboardHeight converted to an
                    // int, so a stored height of 300 scrolls to y = 300.
                    int iHeightKeboardHeight = Convert.ToInt32(Settings.KeyboardHeight);
                    await this.scrollerMain.ScrollToAsync(0, iHeightKeboardHeight, true);
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<HelperClass>(this, "SetKeyboardHeight");
        }
    }
}
