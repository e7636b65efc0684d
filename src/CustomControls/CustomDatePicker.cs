/*
 * Plain class with an empty constructor; it extends no control.
 */
using Xamarin.Forms;

namespace VELVONIA.CustomControls
{
	class CustomDatePicker
	{
		public CustomDatePicker ()
		{
		}
	}
}
