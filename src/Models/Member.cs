using System;

namespace VELVONIA.Models
{
    /// <summary>
    /// A member as sent to and returned by the member web service. Login answers MembershipID -1
    /// when the credentials do not match; the service never returns the password.
    /// </summary>
    public class Member
    {
        public int MembershipID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string AppDetails { get; set; }
        public DateTime AccreditedDate { get; set; }
        /// <summary>
        /// The latest anniversary of AccreditedDate that is not after today; the CPD year starts
        /// there.
        /// </summary>
        public DateTime CurrentAccreditedDate { get; set; }
    }
}
