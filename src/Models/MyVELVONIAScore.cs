namespace VELVONIA.Models
{
    /// <summary>
    /// The member's approved points since the date sent with the request.
    /// </summary>
    public class MyVELVONIAScore
    {
        public int MyPoints { get; set; }
    }
}
