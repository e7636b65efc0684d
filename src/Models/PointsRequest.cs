using System;

namespace VELVONIA.Models
{
    /// <summary>
    /// A claim for CPD points. StartDate and EndDate are sent as month/day/year text without zero
    /// padding, for example "3/7/2025". Status: 1 pending, 2 approved, 3 rejected, 4 vetting team.
    /// </summary>
    public class PointsRequest
    {
        public int PointsRequestID { get; set; }
        public int MembershipID { get; set; }
        public int IIMSEventID { get; set; }
        public int ActivityID { get; set; }
        public string ActivityName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int EditedBy { get; set; }
        public DateTime EditedOn { get; set; }
        public string EventActivityName { get; set; }
    }
}
