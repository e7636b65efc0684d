using System;
using Xamarin.Forms;

namespace VELVONIA.Classes
{
    public class HelperClass
    {
        /// <summary>
        /// Handles one message, then unsubscribes before re-sending it so the send does not reenter
        /// this handler. Later messages are ignored by this instance.
        /// </summary>
        public HelperClass()
        {
            //Listener for keyboard events
            MessagingCenter.Subscribe<HelperClass>(this, "SetKeyboardHeight", (sender) =>
            {
                MessagingCenter.Unsubscribe<HelperClass>(this, "SetKeyboardHeight");
                //pass the event on to those who need it
                MessagingCenter.Send<HelperClass>(this, "SetKeyboardHeight");
            });
        }
    }
}
