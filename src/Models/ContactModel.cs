namespace VELVONIA.Models
{
    /// <summary>
    /// A help request from the contact page. The attachments travel as base64 text in the JSON.
    /// </summary>
    public class ContactModel
    {
        public int MembershipID { get; set; }
        public string Name { get; set; }
        public string Subject { get; set; }
        public string EmailAddress { get; set; }
        public string Message { get; set; }
        public byte[] AttachImage { get; set; }
        public byte[] AttachDocument { get; set; }
    }
}
