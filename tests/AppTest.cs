using System;
using System.IO;
using System.Linq;
using System.Threading;
using PhoneHost;
using VELVONIA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the real App the way the example does, on the phone host stand-in, against the
/// member service stand-in that run.sh starts; a fresh settings store for each test.</summary>
public abstract class AppTest : IDisposable
{
    readonly SynchronizationContext runner = SynchronizationContext.Current;

    protected const string Alice = "alice.marlow@members.example", AlicePassword = "Anchor#2024";
    protected const string Ben = "ben.okafor@members.example", BenPassword = "KeelLine88";
    protected const string Cara = "cara.lindqvist@members.example";

    protected PhoneHead Head;
    protected App App;

    protected AppTest()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "velvonia-tests", Guid.NewGuid().ToString()));
        Plugin.Connectivity.CrossConnectivity.Current.Offline = false;
    }

    /// <summary>Gives the test runner its own thread context back.</summary>
    public void Dispose() => SynchronizationContext.SetSynchronizationContext(runner);

    /// <summary>Starts the phone (this thread becomes its main thread) and the app on it; the
    /// settings store stays as the test left it.</summary>
    protected void Launch(int postId = -1)
    {
        Phone.Start();
        Head = new PhoneHead();
        App = new App(Head, postId);
        Phone.Launch(App);
    }

    protected void SignIn(string email, string password)
    {
        Launch();
        WaitFor("Login");
        Phone.Type(0, email);
        Phone.Type(1, password);
        Phone.Tap("LOGIN");
        WaitFor("Dashboard");
    }

    /// <summary>Taps, with what the phone showed before cleared, so the waits see only what follows.</summary>
    protected static void Press(string textOrImage)
    {
        Phone.Log.Clear();
        Phone.Tap(textOrImage);
    }

    protected static T Await<T>(System.Threading.Tasks.Task<T> task)
    {
        WaitFor(() => task.IsCompleted, "the call to finish");
        return task.Result;
    }

    protected static System.Collections.Generic.List<T> Rows<T>() =>
        (Phone.Find<Xamarin.Forms.ListView>().First().ItemsSource as System.Collections.Generic.IEnumerable<T>)?.ToList() ?? new System.Collections.Generic.List<T>();

    protected static void WaitForAlert(string message) =>
        WaitFor(() => Phone.Recorded("Alert").Any(a => a.StartsWith(message)), "the alert " + message);

    protected static string Page => Phone.CurrentPage?.GetType().Name;

    protected static T ViewModel<T>() => (T)Phone.CurrentPage.BindingContext;

    protected static void WaitFor(Func<bool> condition, string what) =>
        Assert.True(Phone.RunUntil(condition), $"Waited for {what}; the phone showed:\n{string.Join("\n", Phone.Log)}");

    protected static void WaitFor(string page) => WaitFor(() => Page == page, page);

    protected static void WaitForToast(string text) => WaitFor(() => Phone.Recorded("Toast").Contains(text), "the toast " + text);

    protected static void WaitForText(string text) => WaitFor(() => Phone.Texts.Contains(text), "the text " + text);
}
