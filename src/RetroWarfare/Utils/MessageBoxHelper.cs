/*
 * Shows Android alert dialogs through a message-box style API. The main Show builds an AlertDialog
 * with a title, a message and the buttons chosen by MessageBoxButton. It reports the choice
 * through a bool callback: true for OK or Yes, false for Cancel or No. Two shorter overloads show
 * a single OK button with a callback that does nothing. Show returns once the dialog is displayed,
 * and the answer arrives later through the callback.
 */
using System;
using Android.App;
using Android.Content;

namespace RetroWarfare.Utils
{
    /// <summary>
    /// Button labels come from these names via ToString, so they appear exactly as spelled: "Ok",
    /// "Cancel", "Yes", "No".
    /// </summary>
    public enum MessageBoxButtonText
    {
        Ok,
        Cancel,
        Yes,
        No
    }
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public static class MessageBoxHelper
    {
        /// <summary>
        /// The button handlers invoke callback directly, so it must not be null for any button that
        /// calls it.
        /// </summary>
        public static void Show(Context context, Action<bool> callback, string messageBoxText, string caption, MessageBoxButton buttonType)
        {
            var dialog = new AlertDialog.Builder(context);
            dialog.SetTitle(caption);
            dialog.SetMessage(messageBoxText);
            switch (buttonType) 
            {
                case MessageBoxButton.OK :
                    dialog.SetPositiveButton(MessageBoxButtonText.Ok.ToString(), (object sender, DialogClickEventArgs e) => { callback(true); });
                    break;
                case MessageBoxButton.OKCancel :
                    // OK becomes the positive button, reporting true, and Cancel the negative one,
                    // reporting false.
                    dialog.SetPositiveButton(MessageBoxButtonText.Ok.ToString(), (object sender, DialogClickEventArgs e) => { callback(true); });
                    dialog.SetNegativeButton(MessageBoxButtonText.Cancel.ToString(), (object sender, DialogClickEventArgs e) => { callback(false); });
                    break;
                case MessageBoxButton.YesNo :
                    dialog.SetPositiveButton(MessageBoxButtonText.Yes.ToString(), (object sender, DialogClickEventArgs e) => { callback(true); });
                    dialog.SetNegativeButton(MessageBoxButtonText.No.ToString(), (object sender, DialogClickEventArgs e) => { callback(false); });
                    break;
                case MessageBoxButton.YesNoCancel :
                    // Cancel is neither answer, so it closes the dialog without calling back.
                    dialog.SetPositiveButton(MessageBoxButtonText.Yes.ToString(), (object sender, DialogClickEventArgs e) => { callback(true); });
                    dialog.SetNegativeButton(MessageBoxButtonText.No.ToString(), (object sender, DialogClickEventArgs e) => { callback(false); });
                    dialog.SetNeutralButton(MessageBoxButtonText.Cancel.ToString(), (object sender, DialogClickEventArgs e) => { });
                    break;
            }
            dialog.Show();
        }

        public static void Show(Context context, string messageBoxText)
        {
            // The caption is empty and the callback does nothing, so pressing OK only closes the
            // dialog.
            Show(context, (b) => { }, messageBoxText, "", MessageBoxButton.OK);
        }

        public static void Show(Context context, string messageBoxText, string caption)
        {
            // Same as above, but with a caption shown as the title.
            Show(context, (b) => { }, messageBoxText, caption, MessageBoxButton.OK);
        }
    }
}
