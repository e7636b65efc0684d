// The start: does the phone head's part on this machine. It brings up the phone host stand-in,
// creates the app with the postId of its first argument (default -1), prints each page, toast,
// alert and opened link, and takes the user's actions from its input, one a line, until the
// input closes:
//   type N TEXT    types into the N-th text field (0 first)      tap TEXT     taps a label or image
//   row N          taps the N-th row of the list                 back         hardware back
//   date NAME M/d/yyyy  picks a date in the named date picker    reply TEXT   answers the next alert
//   file PATH      the file the user will choose next            go PAGE      navigates to a page
//   notification   taps the latest notification                  show         prints the labels and list rows
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using PhoneHost;
using Prism.Navigation;
using Unity;
using VELVONIA;

var postId = args.Length > 0 ? int.Parse(args[0]) : -1;
Phone.Logged += Console.WriteLine;
Phone.Start();
var head = new PhoneHead();
var app = new App(head, postId);
Phone.Launch(app);

var input = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
        input.Add(line);
    input.CompleteAdding();
}) { IsBackground = true }.Start();

while (!Phone.Ended && !input.IsCompleted)
{
    Phone.RunUntil(() => input.Count > 0 || input.IsCompleted || Phone.Ended, 1000);
    if (!input.TryTake(out var command))
        continue;
    var parts = command.Trim().Split(' ', 2);
    var rest = parts.Length > 1 ? parts[1] : "";
    try
    {
        switch (parts[0])
        {
            case "type": var field = rest.Split(' ', 2); Phone.Type(int.Parse(field[0]), field.Length > 1 ? field[1] : ""); break;
            case "tap": Phone.Tap(rest); break;
            case "row": Phone.TapRow(int.Parse(rest)); break;
            case "back": Phone.Back(); break;
            case "date": var date = rest.Split(' '); Phone.PickDate(date[0], DateTime.Parse(date[1], CultureInfo.InvariantCulture)); break;
            case "reply": Phone.Replies.Enqueue(rest); break;
            case "file": Phone.FileChoices.Enqueue(rest); break;
            case "go": app.Container.Resolve<INavigationService>().NavigateAsync(rest); break;
            case "notification": head.TapNotification(); break;
            case "show": Console.WriteLine(string.Join(" | ", Phone.Texts)); foreach (var row in Phone.Rows) Console.WriteLine(row); break;
            default: Console.WriteLine("? " + command); break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("! " + e.Message);
    }
}
