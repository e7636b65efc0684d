/*
 * Checks where the app starts. With no stored member it opens Login whatever the post id. A
 * signed-in member with -1 gets Dashboard alone. Post ids -901 and -902 push My Activity or Claim
 * Points above Dashboard, giving a stack of two.
 */
using PhoneHost;
using VELVONIA.Events;
using Xunit;

public class LaunchTests : AppTest
{
    [Theory]
    [InlineData(false, -1, "Login", 1)]
    [InlineData(false, -902, "Login", 1)]
    [InlineData(true, -1, "Dashboard", 1)]
    [InlineData(true, -901, "MyActivity", 2)]
    [InlineData(true, -902, "ClaimPointsList", 2)]
    public void StartRoutesByStoredMemberAndPostId(bool signedIn, int postId, string page, int depth)
    {
        if (signedIn)
            SignIn(Alice, AlicePassword);
        // The second launch restarts the phone and the app on the settings store that the sign-in
        // left.
        Launch(postId);
        WaitFor(page);
        Assert.Equal(depth, App.MainPage.Navigation.NavigationStack.Count);
        Assert.Equal(depth == 2 ? "Dashboard" : page, App.MainPage.Navigation.NavigationStack[0].GetType().Name);
    }

    [Fact]
    public void TappedNotificationOpensClaimPointsOrLogin()
    {
        SignIn(Alice, AlicePassword);
        Head.Notify("Claim not sent", -902);
        Head.TapNotification();
        WaitFor("ClaimPointsList");
        Assert.Equal(new[] { "Dashboard", "ClaimPointsList" }, System.Linq.Enumerable.Select(App.MainPage.Navigation.NavigationStack, p => p.GetType().Name));

        // With the membership ID removed, the same notification tap leads to Login.
        VELVONIA.Helpers.Settings.SetValuewithKey("MembershipID", null);
        Head.Notify("Claim not sent", -902);
        Head.TapNotification();
        WaitFor("Login");
    }
}
