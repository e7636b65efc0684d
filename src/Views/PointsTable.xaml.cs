/*
 * A Xamarin.Forms page whose three two-way bindable properties hold title-bar state (back button
 * shown, title text, round logo shown), set in the constructor after the built-in navigation bar
 * is hidden. It also clears list selections as soon as they happen and decides what the hardware
 * back button does.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace VELVONIA.Views
{
  public partial class PointsTable : ContentPage
  {
    public static readonly BindableProperty IsBackBtnVisibleProperty = BindableProperty.Create(nameof(IsBackBtnVisible), typeof(bool)
      , typeof(PointsTable), true, BindingMode.TwoWay);

    public static readonly BindableProperty TitleBarTextProperty = BindableProperty.Create(nameof(TitleBarText), typeof(string)
      , typeof(PointsTable), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty IsRoundLogoVisibleProperty = BindableProperty.Create(nameof(IsRoundLogoVisible), typeof(bool)
      , typeof(PointsTable), true, BindingMode.TwoWay);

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

    public PointsTable()
    {
      InitializeComponent();
      NavigationPage.SetHasNavigationBar(this, false);
      IsBackBtnVisible = true;
      TitleBarText = "Points Table";
      IsRoundLogoVisible = true;
    }

    private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      // Clearing SelectedItem below raises ItemSelected again with null, and this guard ends that
      // second call.
      if (e.SelectedItem == null)
        return;

      ((ListView)sender).SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
      if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 1)
      {
        // Back pops the page only while the stored flag is "0". Otherwise this press does nothing
        // at once, and the flag is reset to "0" after 2000 ms, so a later press pops.
        if (Helpers.Settings.GetValuewithKey("isToastVisible") == "0")
        {
          Navigation.PopAsync();
        }
        else
        {
          Device.BeginInvokeOnMainThread(async () =>
          {
            await System.Threading.Tasks.Task.Delay(2000);
            Helpers.Settings.SetValuewithKey("isToastVisible", "0");
          });
        }
      }
      // Returning true marks every press as handled, so default back navigation never runs.
      return true;
    }
  }
}
