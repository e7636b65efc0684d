using System;

namespace VELVONIA.Models
{
    /// <summary>
    /// A news item shown on the News page and opened on the Notification page.
    /// </summary>
    public class NotificationModel
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public DateTime SendDate { get; set; }
    }
}
