/*
 * Checks the dashboard after sign-in. Each menu entry opens its page and Back returns. Logout asks
 * first and then clears the stored member and the cached activity list. The busy indicator
 * switches off even when no score arrives. Home derives the points still required from the score.
 * The back button waits out a toast, and on the dashboard it asks before ending the app. Toggling
 * Connectivity Offline off and on makes the app fetch again or show its network toast.
 */
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using VELVONIA.Helpers;
using VELVONIA.ViewModels;
using Xunit;

public class DashboardTests : AppTest
{
    [Fact]
    public void DashboardShowsTheMemberOpensEachOptionAndLogsOut()
    {
        SignIn(Alice, AlicePassword);
        WaitForText("12");
        Assert.Contains("Alice Marlow", Phone.Texts);
        WaitFor(() => Settings.myCPDScoreData != null, "the CPD score cached");
        // Each entry is opened and closed with the Back image before the next, so every tap starts
        // from Dashboard.
        foreach (var (option, page) in new[] { ("Alice Marlow", "Home"), ("Claim Points", "ClaimPointsList"), ("My Activity", "MyActivity"),
            ("Points Table", "PointsTable"), ("About velvoNia", "About"), ("About App", "AboutApp") })
        {
            Press(option);
            WaitFor(page);
            Press("Back.png");
            WaitFor("Dashboard");
        }
        // Answering "No" keeps the session, so the membership ID is still stored; after "Yes" it
        // reads empty and the cached list is null.
        Phone.Replies.Enqueue("No");
        Press("Logout");
        WaitForAlert("Do you really want to logout?");
        Assert.Equal("4101", Settings.GetValuewithKey("MembershipID"));
        Phone.Replies.Enqueue("Yes");
        Press("Logout");
        WaitFor("Login");
        Assert.Equal("", Settings.GetValuewithKey("MembershipID"));
        Assert.Null(Settings.MyActivityListData);
    }

    [Fact]
    public void DashboardStopsItsBusyIndicatorWhenNoScoreComes()
    {
        SignIn(Alice, AlicePassword);
        WaitFor(() => Settings.myCPDScoreData != null, "the CPD score cached");
        var dashboard = ViewModel<DashboardViewModel>();
        var busy = new List<bool>();
        dashboard.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(dashboard.IsBusy)) busy.Add(dashboard.IsBusy); };
        // The cached score is removed and the service URL points where nothing answers; flipping
        // connectivity makes the dashboard fetch again, and the busy flag must go true and then
        // false with no score.
        Settings.SetValuewithKey("myCPDScoreData", null);
        Settings.strWebServiceUrl = "http://api-staging.example/elsewhere/"; // no version, no score
        Plugin.Connectivity.CrossConnectivity.Current.Offline = true;
        Plugin.Connectivity.CrossConnectivity.Current.Offline = false;
        WaitFor(() => busy.SequenceEqual(new[] { true, false }), "the busy indicator on, then off");
    }

    [Theory]
    [InlineData(Alice, AlicePassword, "12", "0", "Congratulations!\nYou have earned the 10 CPD points required this year.")]
    [InlineData(Ben, BenPassword, "4", "6", "CPD points still required\nbefore ")]
    public void HomeShowsTheScoreAndWhatIsStillRequired(string email, string password, string score, string required, string status)
    {
        SignIn(email, password);
        WaitForText(score);
        WaitFor(() => Settings.myCPDScoreData != null, "the CPD score cached");
        Press(Settings.GetValuewithKey("UserName"));
        WaitFor("Home");
        var home = ViewModel<HomeViewModel>();
        Assert.Equal(score, home.Score.ToString());
        Assert.Equal(required, home.PointsRequired.ToString());
        Assert.StartsWith(status, home.PointsStatusText);
        Assert.Contains(Settings.GetValuewithKey("CurrentAccreditedDate") + " - Today", Phone.Texts);
        Press(home.PointsButtonText);
        WaitFor("ClaimPointsList");
    }

    [Fact]
    public void BackWaitsOutAToastAndTheDashboardAsksBeforeExiting()
    {
        SignIn(Alice, AlicePassword);
        Press("Points Table");
        WaitFor("PointsTable");
        // Right after the network toast a back press leaves PointsTable in place; after a longer
        // run the same press navigates.
        Plugin.Connectivity.CrossConnectivity.Current.Offline = true;
        WaitForToast("Check your Network Connection");
        Plugin.Connectivity.CrossConnectivity.Current.Offline = false;
        Phone.Back();
        Phone.Run(500);
        Assert.Equal("PointsTable", Page);
        Phone.Run(2000);
        Phone.Back();
        WaitFor("Dashboard");
        // On Dashboard, back asks to exit, and the queued "Yes" ends the app.
        Phone.Replies.Enqueue("Yes");
        Phone.Back();
        WaitForAlert("Do you really want to exit the app?");
        WaitFor(() => Phone.Ended, "the app to end");
    }
}
