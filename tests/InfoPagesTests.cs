/*
 * Checks the information pages. The points table lists activities with their points, both about
 * pages open links, and the news list opens a notification. Each tapped link is recorded with its
 * full scheme. News has no menu entry, so it is reached through Prism's navigation service
 * resolved from the app's Unity container.
 */
using System.Linq;
using PhoneHost;
using Prism.Navigation;
using Unity;
using VELVONIA.Models;
using Xunit;

public class InfoPagesTests : AppTest
{
    [Fact]
    public void PointsTableListsTheActivitiesWithTheirPoints()
    {
        SignIn(Alice, AlicePassword);
        Press("Points Table");
        WaitFor("PointsTable");
        WaitFor(() => Rows<Activity>().Count == 7, "the seven activities");
        Assert.Contains(Rows<Activity>(), a => a.Description == "Attendance at a non-DRAVIREN technical event" && a.Points == "1 - 4");
    }

    [Fact]
    public void AboutOpensItsLinksAndGoesBack()
    {
        SignIn(Alice, AlicePassword);
        Press("About velvoNia");
        WaitFor("About");
        Phone.Log.Clear();
        // The labels show bare hosts and addresses; the recorded links add http, https or mailto,
        // so each label carries its own target.
        foreach (var label in new[] { "velvonia.institute.example/velvoniaWeb/Public/apphelp.aspx", "training.example.", "info@training.example.", "bit.ly/2laurV7" })
            Phone.Tap(label);
        Assert.Equal(new[] { "http://velvonia.institute.example/velvoniaWeb/Public/apphelp.aspx", "http://training.example.", "mailto:info@training.example.", "https://bit.ly/2laurV7" },
            Phone.Recorded("Link"));
        Press("Back.png");
        WaitFor("Dashboard");
    }

    [Fact]
    public void AboutAppShowsTheVersionAndOpensItsLinks()
    {
        SignIn(Alice, AlicePassword);
        Press("About App");
        WaitFor("AboutApp");
        // The version line is built from the app assembly version read as major.minor.build.
        Assert.Contains("v1.0.0", Phone.Texts);
        Phone.Tap("www.northwind-apps.example");
        Phone.Tap("contact@northwind-apps.example");
        Assert.Equal(new[] { "http://www.vendor.example", "mailto:contact@vendor.example" }, Phone.Recorded("Link"));
    }

    [Fact]
    public void NewsOpensTheNotificationTapped()
    {
        SignIn(Alice, AlicePassword);
        App.Container.Resolve<INavigationService>().NavigateAsync("News");
        WaitFor("News");
        Assert.Equal(5, Rows<NotificationModel>().Count);
        // Row 1 is the second of the five notifications.
        Phone.TapRow(1);
        WaitFor("Notification");
        Assert.Contains("Lorem ipsum dolor sit amet", Phone.Texts);
        Assert.Contains("hello lorem ipsum hon met", Phone.Texts);
        Press("Back.png");
        WaitFor("News");
    }
}
