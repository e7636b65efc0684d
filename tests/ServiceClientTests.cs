/*
 * Calls WebApiCalls directly against the member service after a launch. It covers the reset link,
 * a password reset, login with an upper-cased email (so address matching ignores case), the
 * contact form, the error log and the connectivity check. It then points the service URL where
 * nothing answers, and the calls return false, null or an empty version string.
 */
using VELVONIA.Helpers;
using VELVONIA.Models;
using VELVONIA.ServiceCalls;
using Xunit;

public class ServiceClientTests : AppTest
{
    [Fact]
    public void OtherCallsWorkAgainstTheService()
    {
        Launch();
        var api = new WebApiCalls();
        Assert.NotNull(Await(api.SendResetLink(new Member { EmailAddress = Cara })));
        Assert.Null(Await(api.SendResetLink(new Member { EmailAddress = "nobody@members.example" })));
        Assert.NotNull(Await(api.ResetPassword(new Member { EmailAddress = Cara, Password = "Quay-Side-42" })));
        Assert.Equal(4103, Await(api.Login(new Member { EmailAddress = Cara.ToUpper(), Password = "Quay-Side-42" })).MembershipID);
        var contact = new ContactModel { Name = "Dana Reed", EmailAddress = "dana.reed@members.example", Subject = "Card", Message = "New card" };
        Assert.NotNull(Await(api.SaveContactData(contact, new byte[] { 1, 2 }, null, null, "photo", "M/d/yyyy")));
        Assert.True(Await(api.ErrorlogEntry("Boom", "at Dashboard", "4103")));
        Assert.True(Await(api.CheckForGoodConnectivity()));

        Settings.strWebServiceUrl = "http://api-staging.example/elsewhere/";
        Assert.False(Await(api.CheckForGoodConnectivity()));
        Assert.Null(Await(api.GetActivities()));
        Assert.Equal("", Await(WebApiCalls.CheckLatestVersion()));
    }
}
