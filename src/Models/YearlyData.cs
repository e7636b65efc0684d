/*
 * One activity record in a member's yearly data, stored by Settings as JSON under
 * "MyActivityListData". Every field is text except FormattedDateConversion. Status and Points take
 * the string values that ActivityStatusImgConverter ("1" to "4") and SingleOrMultiPointConverter
 * ("1") test for.
 */
using System;

namespace VELVONIA.Models
{
    public class YearlyData
    {
        public string PointsRequestID { get; set; }
        public string MembershipID { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Description { get; set; }
        public string DeclineReason { get; set; }
        public string Antecedents { get; set; }
        public string Status { get; set; }
        public string Year { get; set; }
        public string DRAVIRENEventDescription { get; set; }
        public string DRAVIRENLocation { get; set; }
        public string ActivityDescription { get; set; }
        public string Points { get; set; }
        public string FormattedDate { get; set; }
        public System.DateTime FormattedDateConversion { get; set; }
        public string WeekDay{ get; set; }
        public string Month { get; set; }
        public string Day { get; set; }
    }
}
