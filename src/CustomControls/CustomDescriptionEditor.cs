/*
 * Editor subclass with no added members; it behaves like Editor.
 */
using Xamarin.Forms;

namespace VELVONIA.CustomControls
{
    public class CustomDescriptionEditor : Editor
    {
        public CustomDescriptionEditor()
        {
        }
    }
}
