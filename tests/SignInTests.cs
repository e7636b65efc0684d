/*
 * Checks the screens before sign-in: login, forgot password and contact us. Validation messages
 * arrive as toasts rather than alerts. A successful login stores the member, but an empty string
 * is kept for the password.
 */
using System.Linq;
using PhoneHost;
using VELVONIA.Helpers;
using Xamarin.Forms;
using Xunit;

public class SignInTests : AppTest
{
    [Fact]
    public void SignInStoresTheMemberAndOpensTheDashboard()
    {
        SignIn(Alice, AlicePassword);
        Assert.Equal("4101", Settings.GetValuewithKey("MembershipID"));
        Assert.Equal("Alice Marlow", Settings.GetValuewithKey("UserName"));
        Assert.Equal("", Settings.GetValuewithKey("Password"));
        // Dashboard is the only page on the stack, so back from it cannot return to Login.
        Assert.Single(App.MainPage.Navigation.NavigationStack);
        Assert.Empty(Phone.Recorded("Alert"));
    }

    [Fact]
    public void SignInRefusesEmptyFieldsAWrongPasswordAndNoNetwork()
    {
        // Each press shows the next check: both fields empty, then only the password missing, a
        // wrong password, no network, and a service that answers nothing, which also reads as an
        // invalid user.
        Launch();
        Press("LOGIN");
        WaitForToast("Please enter your velvoNia AVI registered email address and password");
        Phone.Type(0, Alice);
        Press("LOGIN");
        WaitForToast("Please enter Password");
        Phone.Type(1, "Wrong-Password");
        Press("LOGIN");
        WaitForToast("Invalid User");
        Plugin.Connectivity.CrossConnectivity.Current.Offline = true;
        Phone.Type(1, AlicePassword);
        Press("LOGIN");
        WaitForToast("Check your Network Connection");
        Plugin.Connectivity.CrossConnectivity.Current.Offline = false;
        Settings.strWebServiceUrl = "http://api-staging.example/elsewhere/"; // no version, no member
        Press("LOGIN");
        WaitForToast("Invalid User");
        Assert.Equal("Login", Page);
    }

    [Fact]
    public void ForgotPasswordResetsThePasswordAndReturnsToLogin()
    {
        Launch();
        Press("Click Here");
        WaitFor("ForgotPassword");
        Phone.Type(0, Cara);
        // The new password and its confirmation match and are at least 8 characters long, and the
        // login that follows proves the service took it.
        Phone.Type(1, "Harbour-Light-7");
        Phone.Type(2, "Harbour-Light-7");
        Press("RESET PASSWORD");
        WaitForToast("Your password has been updated successfully");
        WaitFor("Login");
        Phone.Type(0, Cara);
        Phone.Type(1, "Harbour-Light-7");
        Press("LOGIN");
        WaitFor("Dashboard");
    }

    /// <summary>
    /// Each row breaks one check. An address the service does not know gets the same message as a
    /// malformed one, and "short" has 5 of the 8 characters needed.
    /// </summary>
    [Theory]
    [InlineData("not-an-email", "Long-Enough-1", "Long-Enough-1", "Please enter your velvoNia AVI registered email address")]
    [InlineData(Cara, "", "", "Please enter your new password")]
    [InlineData(Cara, "Long-Enough-1", "Long-Enough-2", "Password and Confirm Password doesn't match.")]
    [InlineData(Cara, "short", "short", "Password must be minimum 8 characters")]
    [InlineData("nobody@members.example", "Long-Enough-1", "Long-Enough-1", "Please enter your velvoNia AVI registered email address")]
    public void ForgotPasswordChecksEachField(string email, string password, string confirm, string toast)
    {
        Launch();
        Press("Click Here");
        WaitFor("ForgotPassword");
        Phone.Type(0, email);
        Phone.Type(1, password);
        Phone.Type(2, confirm);
        Press("RESET PASSWORD");
        WaitForToast(toast);
        Assert.Equal("ForgotPassword", Page);
    }

    [Fact]
    public void ContactUsChecksTheFormSendsItAndClearsIt()
    {
        Launch();
        Press("Contact Us");
        WaitFor("ContactUs");
        Press("SEND");
        WaitForToast("Please enter your name");
        Phone.Type(0, "Dana Reed");
        // An address with nothing after the @ is refused as invalid.
        Phone.Type(1, "dana.reed@");
        Press("SEND");
        WaitForToast("Please enter a valid email address");
        Phone.Type(1, "dana.reed@members.example");
        Phone.Type(2, "Lost card");
        Phone.Type(3, "Please send a new membership card.");
        Press("SEND");
        WaitForToast("Email was sent successfully");
        // After a successful send every input field on the form is emptied.
        Assert.All(Phone.Find<InputView>(), field => Assert.True(string.IsNullOrEmpty(field.Text)));
        Press("Back.png");
        WaitFor("Login");
    }
}
