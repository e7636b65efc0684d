/*
 * Checks the app's value converters and its settings cache directly, without opening pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using VELVONIA;
using VELVONIA.Converters;
using VELVONIA.Helpers;
using VELVONIA.Models;
using Xamarin.Forms;
using Xunit;

public class RulesTests : AppTest
{
    /// <summary>
    /// Codes 1 to 4 pick the four images; an unknown code gives an empty string and a blank one
    /// gives null.
    /// </summary>
    [Theory]
    [InlineData("1", "pending.png")]
    [InlineData("2", "approved.png")]
    [InlineData("3", "rejected.png")]
    [InlineData("4", "vettingteam.png")]
    [InlineData("7", "")]
    [InlineData(" ", null)]
    public void StatusImageFollowsTheStatusCode(string status, string image) =>
        Assert.Equal(image, new ActivityStatusImgConverter().Convert(status, typeof(ImageSource), null, null));

    /// <summary>
    /// The plural follows the text, so "1 - 4" reads Points; a value that is not a string, such as
    /// int 1, gives "".
    /// </summary>
    [Theory]
    [InlineData("1", "Point")]
    [InlineData("1 - 4", "Points")]
    [InlineData(1, "")]
    public void PointOrPointsFollowsTheText(object points, string label) =>
        Assert.Equal(label, new SingleOrMultiPointConverter().Convert(points, typeof(string), null, null));

    /// <summary>
    /// Only an int score is shown; the string "12" shows as 0. The converter is not public, so it
    /// is created through reflection after the phone starts.
    /// </summary>
    [Theory]
    [InlineData(12, "12")]
    [InlineData("12", "0")]
    public void ScoreLineShowsAnIntScoreElseZero(object score, string shown)
    {
        Phone.Start();
        var converter = (IValueConverter)Activator.CreateInstance(typeof(App).Assembly.GetType("VELVONIA.Converters.FormattedStringScoreConverter"));
        var line = (FormattedString)converter.Convert(score, typeof(FormattedString), null, null);
        Assert.Equal(new[] { "Your velvoNia CPD Score is  ", shown }, line.Spans.Select(s => s.Text));
    }

    /// <summary>
    /// A fresh store reads null lists and an empty ID. Setting a key to null removes it, so it
    /// reads null again and ContainsKey is false.
    /// </summary>
    [Fact]
    public void CachedListsReadAbsentUntilWrittenAndAfterANull()
    {
        Assert.Null(Settings.myCPDScoreData);
        Assert.Null(Settings.MyActivityListData);
        Assert.Equal("", Settings.GetValuewithKey("MembershipID"));
        Settings.MyActivityListData = new List<YearlyData> { new YearlyData { Status = "1" } };
        Assert.Equal("1", Settings.MyActivityListData.Single().Status);
        Settings.SetValuewithKey("MyActivityListData", null);
        Assert.Null(Settings.MyActivityListData);
        Assert.False(Settings.ContainsKey("MyActivityListData"));
    }
}
