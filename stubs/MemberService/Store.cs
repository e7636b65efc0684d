// Stand-in for the app's member web service (the product's own server, which can't be had here).
// This file holds the in-memory state, loaded from seed.json at start, and the rules of each call.
// The calls take and answer the app's VELVONIA.Models classes, which the app sends and reads as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using VELVONIA.Models;

namespace MemberService;

/// <summary>A call's request was unusable: answered 400 with the message.</summary>
public sealed class BadRequestException(string message) : Exception(message);

/// <summary>A member, claim or address the call names does not exist: answered 404.</summary>
public sealed class NotFoundException(string message) : Exception(message);

// ---- Wire shapes ----
// The calls read and answer the app's own VELVONIA.Models classes (compiled in from src/Models);
// only the parts with no twin there are declared here.

/// <summary>GetMyCurrentYearData's request: the member and an optional 0-based, inclusive range of rows.</summary>
public class ActivityListIn
{
    public int MembershipID { get; set; }
    public int? StartIndex { get; set; }
    public int? EndIndex { get; set; }
}

/// <summary>
/// The attachment fields that SavePointRequest and SaveContactData read from the same JSON body
/// as their model (PointsRequest, ContactModel).
/// </summary>
public class AttachmentsIn
{
    public byte[] ImageData { get; set; }
    public byte[] FileData { get; set; }
    public string ActualFileName { get; set; }
    public string ActualImageName { get; set; }
    public string DateFormat { get; set; }
}

public class ErrorLogIn
{
    public string Message { get; set; }
    public string StackTrace { get; set; }
    public string UserId { get; set; }
}

// ---- Stored state ----

public class MemberRecord
{
    public int MembershipID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string EmailAddress { get; set; }
    public string Password { get; set; }
    public string AppDetails { get; set; }
    public int AccreditedDaysAgo { get; set; }
    [JsonIgnore] public DateTime AccreditedDate { get; set; }

    /// <summary>The latest anniversary of AccreditedDate that is not after today.</summary>
    [JsonIgnore]
    public DateTime CurrentAccreditedDate
    {
        get
        {
            DateTime today = DateTime.Today;
            if (AccreditedDate > today) return AccreditedDate;
            DateTime anniversary = AccreditedDate.AddYears(today.Year - AccreditedDate.Year);
            return anniversary > today ? AccreditedDate.AddYears(today.Year - AccreditedDate.Year - 1) : anniversary;
        }
    }
}

public class ClaimRecord
{
    public int PointsRequestID { get; set; }
    public int MembershipID { get; set; }
    public int ActivityID { get; set; }
    public string Points { get; set; }
    public string Status { get; set; }
    public string Description { get; set; }
    public string DeclineReason { get; set; }
    public int StartDaysAgo { get; set; }
    public int EndDaysAgo { get; set; }
    [JsonIgnore] public DateTime StartDate { get; set; }
    [JsonIgnore] public DateTime EndDate { get; set; }
    [JsonIgnore] public string ImageName { get; set; }
    [JsonIgnore] public int ImageSize { get; set; }
    [JsonIgnore] public string FileName { get; set; }
    [JsonIgnore] public int FileSize { get; set; }
}

public class VersionInfo
{
    public string Version { get; set; }
    public string IosLink { get; set; }
    public string AndroidLink { get; set; }
}

/// <summary>A mail the real service would send, kept for the run instead.</summary>
public record Mail(DateTime At, string To, string Subject, string Body, string Attachments);

public record ContactRecord(DateTime At, string Kind, int MembershipID, string Name, string EmailAddress, string Subject, string Message, string Attachments);

public record ErrorLogRecord(DateTime At, string UserId, string Message, string StackTrace);

/// <summary>
/// The service's state for one run. Not thread-safe by itself: Program runs each call under a
/// lock on the store.
/// </summary>
public class Store
{
    public const int PointsPerYear = 10;

    public VersionInfo LatestVersion { get; set; }
    public List<MemberRecord> Members { get; set; } = new();
    public List<Activity> Activities { get; set; } = new();
    public List<ClaimRecord> Claims { get; set; } = new();
    [JsonIgnore] public List<Mail> Mails { get; } = new();
    [JsonIgnore] public List<ContactRecord> Contacts { get; } = new();
    [JsonIgnore] public List<ErrorLogRecord> ErrorLog { get; } = new();

    /// <summary>Reads the seed and turns its day offsets into dates counted back from today.</summary>
    public static Store Load(string path)
    {
        Store store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path))
            ?? throw new InvalidDataException("empty seed: " + path);
        // Unspecified kind, so the dates go out as plain local dates with no time-zone offset.
        DateTime today = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
        foreach (MemberRecord m in store.Members) m.AccreditedDate = today.AddDays(-m.AccreditedDaysAgo);
        foreach (ClaimRecord c in store.Claims)
        {
            c.StartDate = today.AddDays(-c.StartDaysAgo);
            c.EndDate = today.AddDays(-c.EndDaysAgo);
            c.Points ??= store.Activities.FirstOrDefault(a => a.ActivityID == c.ActivityID)?.Points;
        }
        return store;
    }

    // ---- Members and passwords ----

    public MemberRecord FindByEmail(string email) =>
        string.IsNullOrWhiteSpace(email) ? null
        : Members.FirstOrDefault(m => string.Equals(m.EmailAddress, email.Trim(), StringComparison.OrdinalIgnoreCase));

    public MemberRecord FindMember(int id) => Members.FirstOrDefault(m => m.MembershipID == id);

    MemberRecord RequireMember(int id)
    {
        if (id <= 0) throw new BadRequestException("MembershipID is required");
        return FindMember(id) ?? throw new NotFoundException("unknown member " + id);
    }

    static string Require(string value, string name) =>
        string.IsNullOrWhiteSpace(value) ? throw new BadRequestException(name + " is required") : value.Trim();

    /// <summary>The member without the password, or MembershipID -1 when nothing matches.</summary>
    public object Login(Member request)
    {
        string email = Require(request.EmailAddress, "EmailAddress");
        string password = Require(request.Password, "Password");
        MemberRecord m = FindByEmail(email);
        if (m == null || m.Password != password) return new { MembershipID = -1 };
        return new Member
        {
            MembershipID = m.MembershipID, FirstName = m.FirstName, LastName = m.LastName, EmailAddress = m.EmailAddress,
            AccreditedDate = m.AccreditedDate, CurrentAccreditedDate = m.CurrentAccreditedDate,
            Password = null // never answered
        };
    }

    public string EmailExist(Member request) =>
        FindByEmail(Require(request.EmailAddress, "EmailAddress")) == null ? "notfound" : "found";

    public string ResetPassword(Member request)
    {
        MemberRecord m = FindByEmail(Require(request.EmailAddress, "EmailAddress"))
            ?? throw new NotFoundException("Email address not found");
        string password = Require(request.Password, "Password");
        if (password.Length < 8) throw new BadRequestException("Password must be minimum 8 characters");
        m.Password = password;
        return "Your password has been updated successfully";
    }

    public string SendResetLink(Member request)
    {
        MemberRecord m = FindByEmail(Require(request.EmailAddress, "EmailAddress"))
            ?? throw new NotFoundException("Email address not found");
        string token = Guid.NewGuid().ToString("N");
        Record(new Mail(DateTime.Now, m.EmailAddress, "Reset your velvoNia CPD password",
            $"Dear {m.FirstName}, open https://members.example/reset-password?token={token} to choose a new password.", ""));
        return "Email to reset the password has been sent to the emailaddress";
    }

    // ---- Points ----

    /// <summary>A claim's points as a number; a range such as "1 - 4" counts 0.</summary>
    static int PointsOf(ClaimRecord c) => int.TryParse(c.Points?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int p) ? p : 0;

    public int ApprovedPointsSince(int membershipId, DateTime from) =>
        Claims.Where(c => c.MembershipID == membershipId && c.Status == "2" && c.StartDate >= from.Date).Sum(PointsOf);

    public MyVELVONIAScore GetMyScore(Member request)
    {
        MemberRecord m = RequireMember(request.MembershipID);
        return new MyVELVONIAScore { MyPoints = ApprovedPointsSince(m.MembershipID, request.AccreditedDate) };
    }

    public MyCPDScore GetMyCPDScore(Member request)
    {
        MemberRecord m = RequireMember(request.MembershipID);
        DateTime from = m.CurrentAccreditedDate;
        int points = ApprovedPointsSince(m.MembershipID, from);
        int required = Math.Max(0, PointsPerYear - points);
        string yearEnd = from.AddYears(1).ToString("d MMMM yyyy", CultureInfo.InvariantCulture);
        return new MyCPDScore
        {
            PointsRequired = required,
            CongratulationsText = $"Congratulations!<br/>You have earned the {PointsPerYear} CPD points required this year.",
            PointsRequiredText = $"CPD points still required<br/>before {yearEnd}",
            PlanToGetLinkText = required == 0 ? "Get more points" : "Plan now"
        };
    }

    // ---- Claims ----

    public List<Activity> GetActivities() => Activities;

    public string SavePointRequest(PointsRequest request, AttachmentsIn attachments)
    {
        if (request.MembershipID <= 0) throw new BadRequestException("MembershipID is required");
        if (request.ActivityID <= 0) throw new BadRequestException("ActivityID is required");
        DateTime start = ParseDate(request.StartDate, "StartDate");
        DateTime end = ParseDate(request.EndDate, "EndDate");
        MemberRecord m = FindMember(request.MembershipID);
        if (m == null) return "Error: unknown member";
        Activity activity = Activities.FirstOrDefault(a => a.ActivityID == request.ActivityID);
        if (activity == null) return "Error: unknown activity";
        if (end < start) return "Error: end date before start date";
        var claim = new ClaimRecord
        {
            PointsRequestID = Claims.Count == 0 ? 1 : Claims.Max(c => c.PointsRequestID) + 1,
            MembershipID = m.MembershipID,
            ActivityID = activity.ActivityID,
            Points = activity.Points,
            Status = "1",
            Description = request.Description ?? "",
            StartDate = start,
            EndDate = end,
            ImageName = attachments.ImageData == null ? null : attachments.ActualImageName ?? "image",
            ImageSize = attachments.ImageData?.Length ?? 0,
            FileName = attachments.FileData == null ? null : attachments.ActualFileName ?? "document",
            FileSize = attachments.FileData?.Length ?? 0
        };
        Claims.Add(claim);
        Console.WriteLine($"  stored claim {claim.PointsRequestID} for member {m.MembershipID}: activity {activity.ActivityID}, " +
            $"{claim.StartDate:yyyy-MM-dd}..{claim.EndDate:yyyy-MM-dd}, {Attachments(claim.ImageName, claim.ImageSize, claim.FileName, claim.FileSize)}");
        return $"OK,{claim.PointsRequestID},{activity.Description}";
    }

    static DateTime ParseDate(string text, string name)
    {
        if (string.IsNullOrWhiteSpace(text)) throw new BadRequestException(name + " is required");
        if (!DateTime.TryParseExact(text.Trim(), "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            throw new BadRequestException(name + " must be M/d/yyyy");
        return date;
    }

    /// <summary>All the member's claims, newest first (start date, then id).</summary>
    public List<YearlyData> GetMembersYearlyData(Member request) =>
        Rows(RequireMember(request.MembershipID), DateTime.MinValue);

    /// <summary>The claims since the current accreditation date; StartIndex..EndIndex (0-based, inclusive) when given.</summary>
    public List<YearlyData> GetMyCurrentYearData(ActivityListIn request)
    {
        MemberRecord m = RequireMember(request.MembershipID);
        if (request.StartIndex < 0 || request.EndIndex < 0) throw new BadRequestException("StartIndex and EndIndex must not be negative");
        List<YearlyData> rows = Rows(m, m.CurrentAccreditedDate);
        int first = request.StartIndex ?? 0;
        int last = Math.Min(request.EndIndex ?? int.MaxValue, rows.Count - 1);
        return first > last ? new List<YearlyData>() : rows.GetRange(first, last - first + 1);
    }

    List<YearlyData> Rows(MemberRecord m, DateTime from)
    {
        CultureInfo inv = CultureInfo.InvariantCulture;
        return Claims
            .Where(c => c.MembershipID == m.MembershipID && c.StartDate >= from)
            .OrderByDescending(c => c.StartDate).ThenByDescending(c => c.PointsRequestID)
            .Select(c => new YearlyData
            {
                PointsRequestID = c.PointsRequestID.ToString(inv),
                MembershipID = c.MembershipID.ToString(inv),
                ActivityDescription = Activities.FirstOrDefault(a => a.ActivityID == c.ActivityID)?.Description ?? "",
                Points = c.Points,
                Status = c.Status,
                StartDate = c.StartDate.ToString("M/d/yyyy", inv),
                EndDate = c.EndDate.ToString("M/d/yyyy", inv),
                Description = c.Description,
                DeclineReason = c.DeclineReason,
                Year = c.StartDate.Year.ToString(inv),
                FormattedDate = c.StartDate.ToString("dd MMM yyyy", inv),
                FormattedDateConversion = c.StartDate,
                WeekDay = c.StartDate.ToString("ddd", inv),
                Day = c.StartDate.ToString("dd", inv),
                Month = c.StartDate.ToString("MMM yyyy", inv)
            })
            .ToList();
    }

    // ---- Contact, app details, error log ----

    public bool EmailHelpRequired(ContactModel request)
    {
        string name = Require(request.Name, "Name");
        string email = Require(request.EmailAddress, "EmailAddress");
        string subject = Require(request.Subject, "Subject");
        string message = Require(request.Message, "Message");
        string attachments = Attachments(request.AttachImage == null ? null : "image", request.AttachImage?.Length ?? 0,
            request.AttachDocument == null ? null : "document", request.AttachDocument?.Length ?? 0);
        Contacts.Add(new ContactRecord(DateTime.Now, "Email_HelpRequired", request.MembershipID, name, email, subject, message, attachments));
        Record(new Mail(DateTime.Now, "help@velvonia.example", $"Help required: {subject}",
            $"From {name} <{email}> (member {request.MembershipID}): {message}", attachments));
        return true;
    }

    public string SaveContactData(ContactModel request, AttachmentsIn attachments)
    {
        string name = Require(request.Name, "Name");
        string email = Require(request.EmailAddress, "EmailAddress");
        string subject = Require(request.Subject, "Subject");
        string message = Require(request.Message, "Message");
        byte[] image = attachments.ImageData ?? request.AttachImage;
        byte[] file = attachments.FileData ?? request.AttachDocument;
        string attached = Attachments(image == null ? null : attachments.ActualImageName ?? "image", image?.Length ?? 0,
            file == null ? null : attachments.ActualFileName ?? "document", file?.Length ?? 0);
        Contacts.Add(new ContactRecord(DateTime.Now, "SaveContactData", request.MembershipID, name, email, subject, message, attached));
        Console.WriteLine($"  stored contact request {Contacts.Count} from {email}: \"{subject}\", {attached}");
        return "Your request has been saved";
    }

    public string SaveAppDetails(Member request)
    {
        MemberRecord m = RequireMember(request.MembershipID);
        m.AppDetails = Require(request.AppDetails, "AppDetails");
        Console.WriteLine($"  stored app details for member {m.MembershipID}: {m.AppDetails}");
        return "OK";
    }

    public bool ErrorlogEntry(ErrorLogIn request)
    {
        string message = Require(request.Message, "Message");
        ErrorLog.Add(new ErrorLogRecord(DateTime.Now, request.UserId, message, request.StackTrace));
        Console.WriteLine($"  stored error {ErrorLog.Count} from user {request.UserId ?? "-"}: {message}");
        return true;
    }

    public string CheckLatestVersion() =>
        $"{LatestVersion?.Version}*{LatestVersion?.IosLink}*{LatestVersion?.AndroidLink}";

    void Record(Mail mail)
    {
        Mails.Add(mail);
        Console.WriteLine($"  mail {Mails.Count} to {mail.To}: \"{mail.Subject}\" {mail.Body}" +
            (string.IsNullOrEmpty(mail.Attachments) ? "" : $" [{mail.Attachments}]"));
    }

    static string Attachments(string imageName, int imageSize, string fileName, int fileSize)
    {
        var parts = new List<string>();
        if (imageName != null) parts.Add($"image {imageName} ({imageSize} bytes)");
        if (fileName != null) parts.Add($"file {fileName} ({fileSize} bytes)");
        return parts.Count == 0 ? "no attachments" : string.Join(", ", parts);
    }
}
