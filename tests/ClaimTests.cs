/*
 * Drives the claim flow end to end on the phone host: sign in, open an activity from the Claim
 * Points list, fill dates and description, attach evidence, send, and find the claim on My
 * Activity. OpenClaim is the shared entry for most tests. Attach fills both phone queues before
 * tapping, because the tap opens an action sheet that consumes a reply and then a chooser that
 * consumes a file. The tests read the page's view model directly to check which attachment bytes
 * it holds.
 */
using System;
using System.IO;
using System.Linq;
using PhoneHost;
using SkiaSharp;
using VELVONIA.Models;
using VELVONIA.ViewModels;
using Xamarin.Forms;
using Xunit;

public class ClaimTests : AppTest
{
    /// <summary>
    /// WaitForToast checks for an exact entry in the recorded toasts, so this must match character
    /// for character, including the spaces around the line breaks.
    /// </summary>
    const string Saved = "Success! \n Your request is submitted for approval.\n A notification email has been sent.";

    void OpenClaim(string email, string password, int row)
    {
        SignIn(email, password);
        Press("Claim Points");
        WaitFor("ClaimPointsList");
        // The rows arrive after the page appears, so a row index only means a fixed activity once
        // all seven are listed.
        WaitFor(() => Rows<Activity>().Count == 7, "the seven activities");
        Phone.TapRow(row);
        WaitFor("ClaimYourPoints");
    }

    /// <summary>
    /// The GUID prefix makes each file unique while the name still ends as given, so the extension
    /// the app checks and the file name it shows are the ones passed in.
    /// </summary>
    static string TempFile(string name, byte[] content)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "-" + name);
        File.WriteAllBytes(path, content);
        return path;
    }

    /// <summary>
    /// The label is either the empty prompt or, once a PDF is attached, its file name, so the match
    /// also accepts a label ending in .pdf. The log is cleared so the waits that follow see only
    /// this attach.
    /// </summary>
    static void Attach(string choice, string file)
    {
        Phone.FileChoices.Enqueue(file);
        Phone.Replies.Enqueue(choice);
        Phone.Log.Clear();
        Phone.Tap(Phone.Find<Label>().First(l => l.Text == "Click to send attachment" || l.Text.EndsWith(".pdf")));
    }

    [Fact]
    public void ClaimPointsListOpensClaimYourPointsWithTheActivity()
    {
        // Row 2 is the third activity; its description and the singular "1 Point" label should
        // appear on the claim page.
        OpenClaim(Alice, AlicePassword, 2);
        Assert.Contains("Completion of a DRAVIREN online seminar", Phone.Texts);
        Assert.Contains("1 Point", Phone.Texts);
    }

    [Fact]
    public void ClaimWithAGalleryPhotoComesBackOnMyActivityAsPending()
    {
        OpenClaim(Ben, BenPassword, 0);
        // The camera choice is taken first: the media plugin reports no camera, so the app answers
        // with an alert and the form stays usable.
        Phone.Replies.Enqueue("Attach Pic From Camera");
        Press("Click to send attachment");
        WaitForAlert(":( No camera available.");
        Phone.PickDate("dtStartDate", DateTime.Today.AddDays(-3));
        Phone.PickDate("dtEndDate", DateTime.Today.AddDays(-2));
        Phone.Type(0, "Harbour safety conference");
        // A 2000 by 1500 photo must come back 1280 wide, so the app scales large gallery photos
        // down before keeping the bytes.
        using (var bitmap = new SKBitmap(2000, 1500))
        using (var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
            Attach("Attach Pic From Gallery", TempFile("photo.jpg", jpeg.ToArray()));
        var claim = ViewModel<ClaimYourPointsViewModel>();
        WaitFor(() => claim.byteImgArray != null, "the photo attached");
        Assert.Equal(1280, SKBitmap.DecodeBounds(claim.byteImgArray).Width);
        Press("SEND");
        WaitForToast(Saved);
        WaitFor("MyActivity");
        // Status "1" is the pending code, and the start date is compared in invariant M/d/yyyy
        // form without leading zeros.
        WaitFor(() => Rows<YearlyData>().Any(r => r.Description == "Harbour safety conference" && r.Status == "1"
            && r.StartDate == DateTime.Today.AddDays(-3).ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture)), "the claim on My Activity");
    }

    [Fact]
    public void MyActivityListsTheMembersClaimsWithTheirStatus()
    {
        SignIn(Ben, BenPassword);
        Press("My Activity");
        WaitFor("MyActivity");
        // Waits for at least five rows, then checks that each row has one membership ID and that
        // the distinct statuses, sorted as strings, are exactly 1 to 4.
        WaitFor(() => Rows<YearlyData>().Count >= 5, "Ben's claims");
        Assert.All(Rows<YearlyData>(), r => Assert.Equal("4102", r.MembershipID));
        Assert.Equal(new[] { "1", "2", "3", "4" }, Rows<YearlyData>().Select(r => r.Status).Distinct().OrderBy(s => s));
    }

    [Fact]
    public void ClaimChecksShowTheLastFailingRule()
    {
        // Each step fixes one thing and expects the next message: no start date, then an end date
        // cleared by its cancel frame, then an end date before the start, then a description of
        // only a space.
        OpenClaim(Alice, AlicePassword, 0);
        Press("SEND");
        WaitForAlert("Please select Start Date");
        Phone.Type(0, "Workshop");
        Phone.PickDate("dtStartDate", DateTime.Today.AddDays(-2));
        Phone.Tap(Phone.CurrentPage.FindByName<Frame>("frmCancelEndDate"));
        Press("SEND");
        WaitForAlert("Please select End Date");
        Phone.PickDate("dtEndDate", DateTime.Today.AddDays(-5));
        Press("SEND");
        WaitForAlert("Start Date cannot be greater than End Date");
        Phone.PickDate("dtEndDate", DateTime.Today.AddDays(-1));
        // A lone space counts as no description.
        Phone.Type(0, " ");
        Press("SEND");
        WaitForAlert("Please enter Description");
    }

    [Fact]
    public void NoEvidencePromptKeepsTheFormOnNoAndSendsOnYes()
    {
        OpenClaim(Alice, AlicePassword, 1);
        Phone.PickDate("dtStartDate", DateTime.Today.AddDays(-1));
        Phone.Type(0, "Seminar without evidence");
        // "No" answers the no-evidence prompt; the page and its typed text must survive a short
        // run afterwards.
        Phone.Replies.Enqueue("No");
        Press("SEND");
        WaitForAlert("You have not attached any evidence for your claim.");
        Phone.Run(200);
        Assert.Equal("ClaimYourPoints", Page);
        Assert.Equal("Seminar without evidence", ViewModel<ClaimYourPointsViewModel>().DetailsEditor);
        Phone.Replies.Enqueue("Yes");
        Press("SEND");
        WaitForToast(Saved);
        WaitFor("MyActivity");
    }

    [Fact]
    public void AttachmentsKeepAPdfRefuseWordAndLargeFilesAndAPhotoReplacesThePdf()
    {
        OpenClaim(Alice, AlicePassword, 0);
        // A .doc is refused by type. A PDF of exactly 5 × 1048576 = 5242880 bytes is refused as
        // too large, so the limit excludes 5 MB itself. A 2048-byte PDF is kept and its name
        // shown.
        Attach("Attach Document", TempFile("minutes.doc", new byte[100]));
        WaitForAlert("Only pdf allowed");
        Attach("Attach Document", TempFile("big.pdf", new byte[5 * 1048576]));
        WaitForAlert("Filesize is too large, should be less than 5MB");
        var pdf = TempFile("certificate.pdf", new byte[2048]);
        Attach("Attach Document", pdf);
        WaitForText(Path.GetFileName(pdf));
        // The PDF bytes sit in bFileArray; attaching a gallery photo fills byteImgArray and
        // empties bFileArray, so only one attachment is held at a time.
        Assert.Equal(2048, ViewModel<ClaimYourPointsViewModel>().bFileArray.Length);
        using (var bitmap = new SKBitmap(40, 30))
        using (var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
            Attach("Attach Pic From Gallery", TempFile("photo.jpg", jpeg.ToArray()));
        WaitFor(() => ViewModel<ClaimYourPointsViewModel>().byteImgArray != null, "the photo attached");
        Assert.Null(ViewModel<ClaimYourPointsViewModel>().bFileArray);
    }
}
