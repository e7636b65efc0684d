namespace VELVONIA.Models
{
    /// <summary>
    /// A type of CPD activity a member can claim points for. Points is text, either a number such
    /// as "3" or a range such as "1 - 4".
    /// </summary>
    public class Activity
    {
        public int ActivityID { get; set; }
        public string Description { get; set; }
        public string Points { get; set; }
        public string Comments { get; set; }
    }
}
