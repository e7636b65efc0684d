/*
 * String constants shared across the app, in three kinds: user-facing validation and status text,
 * short page identifiers (the On... group), and markers for which page a navigation came from.
 * Being const, each value is copied into the calling code when that code is compiled, so any
 * assembly that uses one must be rebuilt after a value changes. Some text is built by joining
 * constants with numbers at run time, so leading and trailing spaces inside the values matter.
 */
namespace VELVONIA.Classes
{
    public static class Messages
    {
        public const string NoDRAVIREN = "You have not submitted any claims. Navigate to Claim Points to submit a request";
        public const string DRAVIRENNotSelected = "Please select DRAVIREN event";
        public const string ActivityNotSelected = "Please select activity type";
        public const string StartDateNotSelected = "Please select Start Date";
        public const string EndDateNotSelected = "Please select End Date";
        public const string StartDateGreater = "Start Date cannot be greater than End Date";
        public const string StartDateGreaterThanToday = "Start Date cannot be a Future Date";
        public const string EndDateGreaterThanToday = "End Date cannot be a Future Date";
        public const string DescriptionNotEntered = "Please enter Description";
        public const string AntecedentsNotEntered = "Please enter Antecedents";
        /// <summary>
        /// The 5MB limit is only stated in this text; nothing in this class checks a file size.
        /// </summary>
        public const string FileSizeLarge = "Filesize is too large, should be less than 5MB";
        public const string MembershipIDNotEntered = "Please enter your DRAVIREN registered email address and password";
        public const string PasswordNotEntered = "Please enter Password";
        public const string UserNotPresent = "Invalid User";
        public const string NoConnectivity = "Check your Network Connection";
        public const string LowConnectivity = "Low internet connectivity";
        /// <summary>
        /// These values are identifiers, not prose. Some repeat values found further down:
        /// OnAboutCPD and PointTableFromAboutCPD are both "AboutCPD", OnUpcomingEvents and
        /// PointTableFromUpcomingEvent are both "UpcomingEvents", and OnMenu and
        /// UpcomingEventsFromMenu are both "Menu". A plain string comparison therefore cannot tell
        /// those pairs apart.
        /// </summary>
        public const string OnAboutApp = "AboutApp";
        public const string OnAboutCPD = "AboutCPD";
        public const string OnActivityType = "ActivityType";
        public const string OnClaimCPDPoints = "ClaimCPDPoints";
        public const string OnClaimPoints = "ClaimPoints";
        public const string OnContact = "Contact";
        public const string OnCPDActivity = "CPDActivity";
        public const string OnLogin = "Login";
        public const string OnMenu = "Menu";
        public const string OnMyCPDPoints = "MyCPDPoints";
        public const string OnPointsTable = "PointsTable";
        public const string OnUpcomingEvents = "UpcomingEvents";
        public const string OnDRAVIRENEvents = "DRAVIRENEvents";
        public const string OnBackYes = "Yes";
        public const string OnBackNo = "No";
        /// <summary>
        /// The embedded "\n" sequences split the message over three lines when it is shown.
        /// </summary>
        public const string DataSaved = "Success! \n Your request is submitted for approval.\n A notification email has been sent.";
        public const string DataNotSaved = "Error occured while saving data";
        public const string ConfirmAttachments = "You have not attached any evidence for your claim. \n Do you wish to proceed?";
        /// <summary>
        /// Three fragments for one sentence: Label1, then a count, then either Label2 (plural
        /// "points") or Label3 (singular "point"). For example, "This includes " + "3" + Label2
        /// gives "This includes 3 points carried over from preceeding year."; a count of 1 needs
        /// Label3 to read correctly. This class does not choose between them.
        /// </summary>
        public const string CarriedOverPointsLabel1 = "This includes ";
        public const string CarriedOverPointsLabel2 = " points carried over from preceeding year.";
        public const string CarriedOverPointsLabel3 = " point carried over from preceeding year.";
        public const string NoPdf = "Only pdf allowed";
        public const string NoPrecedingYearPoints = "Preceding Year Points: N/A";
        public const string NoCurrentYearPoints = "You have not submitted any claim requests in the current year. Please submit your claim request using the 'Claim CPD points' on the Main Menu page.";
        /// <summary>
        /// Prompt text for picker selections.
        /// </summary>
        public const string IIMSLS = "Select an Large Yacht and Small craft training Event";
        public const string IIMSC = "Select an Conference and other Functions";
        public const string IIMSS = "Select an Online Seminar";
        public const string NonDRAVIREN = "Select a Non DRAVIREN Activity";
        public const string ContactOption = "Select your option";
        /// <summary>
        /// These record which page started a navigation. The three UpcomingEventsFrom... values are
        /// all different from each other, so the target page can tell its callers apart.
        /// </summary>
        public const string PointTableFromAboutCPD = "AboutCPD";
        public const string PointTableFromUpcomingEvent = "UpcomingEvents";
        public const string UpcomingEventsFromMenu = "Menu";
        public const string UpcomingEventsFromMyCPDPointsPlanNow = "MyCPDPoints Plan Now";
        public const string UpcomingEventsFromMyCPDPointsGetMore = "MyCPDPoints Get More Points";
        public const string InternalError = "Internal Server Error";
        /// <summary>
        /// The trailing space separates the label from the number that is appended after it.
        /// </summary>
        public const string TotalPoints = "Total points: ";
        public const string InvalidEmailAddress = "Please enter your velvoNia AVI registered email address and password";
        public const string InvalidPassword = "Please enter your new password";
        public const string InvalidEmail = "Please enter your velvoNia AVI registered email address";
        public const string MatchPassword = "Password and Confirm Password doesn't match.";
        public const string ResetPasswordNoEmailAddress = "Email address not found";
        public const string ResetPasswordMailSent = "An email with instructions on how to change your password has been sent to your account";
        /// <summary>
        /// The 8-character minimum is only message text here.
        /// </summary>
        public const string PasswordChar = "Password must be minimum 8 characters";
        public const string PasswordUpdated = "Your password has been updated successfully";
        public const string PasswordLink = "Email to reset the password has been sent to the emailaddress";
        
    }
}
