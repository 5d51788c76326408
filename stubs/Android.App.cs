// Stand-in for the Android types of Android.App, Android.Content, Android.Content.PM, Android.OS,
// Android.Runtime, Android.Views and Android.Widget that the game uses. This machine has no
// Android: only the members the game calls are here. The launcher (Launcher.cs) does the OS's part.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        { }

        /// <summary>
        /// Game.Run blocks on the desktop until the game exits, so the window focus that Android
        /// reports after OnCreate is reported here, when the content view is set before Run.
        /// </summary>
        public void SetContentView(View view)
        {
            OnWindowFocusChanged(true);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        { }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        { }

        /// <summary>
        /// The host's calls into the activity (the OS makes them on Android).
        /// </summary>
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }

    /// <summary>
    /// Shows the dialog on the console and reads the chosen button's text from standard input;
    /// that button's handler runs. At the end of input no button is chosen.
    /// </summary>
    public class AlertDialog
    {
        public class Builder
        {
            string title;
            string message;
            readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context)
            { }

            public void SetTitle(string title)
            {
                this.title = title;
            }

            public void SetMessage(string message)
            {
                this.message = message;
            }

            public void SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
            }

            public void SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
            }

            public void SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
            }

            public void Show()
            {
                Console.WriteLine("[" + title + "] " + message);
                Console.WriteLine("Type one of: " + string.Join(" / ", buttons.ConvertAll(b => b.Key)));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    int i = buttons.FindIndex(b => string.Equals(b.Key, line.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (i >= 0)
                    {
                        buttons[i].Value(this, new DialogClickEventArgs());
                        return;
                    }
                }
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    { }

    public class Intent
    { }

    public class DialogClickEventArgs : EventArgs
    { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        SensorLandscape = 6
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.OS
{
    public class Bundle
    { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        { }
    }
}

namespace Android.Views
{
    public class View
    { }
}

namespace Android.Widget
{ }
