namespace VELVONIA.Models
{
    /// <summary>
    /// The member's CPD standing for the current year. The texts may contain "&lt;br/&gt;" line
    /// breaks.
    /// </summary>
    public class MyCPDScore
    {
        public int PointsRequired { get; set; }
        public string CongratulationsText { get; set; }
        public string PointsRequiredText { get; set; }
        public string PlanToGetLinkText { get; set; }
    }
}
