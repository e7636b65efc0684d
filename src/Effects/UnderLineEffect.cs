/*
 * The effect is resolved by the name "com.landetec.velvonia.UnderlineEffect", which is
 * ResolutionGroupName followed by ".UnderlineEffect".
 */
using Xamarin.Forms;

namespace VELVONIA.Effects
{
    public class UnderlineEffect : RoutingEffect
    {
        public const string ResolutionGroupName = "com.landetec.velvonia";
        public UnderlineEffect() : base("com.landetec.velvonia.UnderlineEffect")
        {
        }
    }
}
