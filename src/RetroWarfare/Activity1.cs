/*
 * Android entry activity that hosts the game. It creates Game1, shows the game's view and starts
 * it, then passes itself, window focus and activity results on to the ScreenManager. The attribute
 * keeps the activity in landscape and lists the configuration changes it handles itself, so
 * rotation or keyboard changes do not recreate the activity and restart the game.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Microsoft.Xna.Framework;
using RetroWarfare;
using ProjectX;
using MiraBex;

namespace RetroWarfare
{
    [Activity(Label = "Retro Warfare 2", 
        MainLauncher = true, 
        Icon = "@drawable/icon",
        ScreenOrientation = ScreenOrientation.SensorLandscape,
        AlwaysRetainTaskState = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.ScreenSize)]
    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        Game1 game;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            game = new Game1();

            SetContentView(game.Services.GetService(typeof(View)) as View);

            game.Run();

            ScreenManager sm = GetScreenManager();
            // When no ScreenManager is the first component, the activity is simply not linked.
            if (sm != null)
                sm.Activity = this;
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            ScreenManager sm = GetScreenManager();
            if (sm != null)
            {
                // Results are forwarded only when the screen manager returns a PurchaseScreen;
                // otherwise they are dropped.
                PurchaseScreen SupporterScreen = sm.GetPurchaseScreen() as PurchaseScreen;
                if (SupporterScreen != null)
                    SupporterScreen.HandleActivityResult(requestCode, resultCode, data);
            }
            
        }

        /// <summary>
        /// Only the first game component is checked, so a ScreenManager elsewhere in the list is
        /// not found and null is returned.
        /// </summary>
        ScreenManager GetScreenManager()
        {
            ScreenManager sm = null;
            if (game.Components.Count > 0)
                if (game.Components[0] is ScreenManager)
                    sm = game.Components[0] as ScreenManager;
            return sm;
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            ScreenManager sm = GetScreenManager();
            // Focus changes are passed on only when a ScreenManager is found; the base call runs
            // either way.
            if (sm != null)
                sm.IsFocused = hasFocus;
            base.OnWindowFocusChanged(hasFocus);
        }
    }
}
