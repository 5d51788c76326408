using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MiraBex
{
   /// <summary>
   /// Loading screen that waits until the earlier screens are gone and all MemoryContent assets are
   /// stored, then swaps itself for screensToLoad.
   /// </summary>
   public class MemoryLoader : Form
    {
        private const int minProgress = 0;
        /// <summary>
        /// This default is overwritten by memorycontent.Max in the constructor, before LoadContent
        /// builds the progress bar with it.
        /// </summary>
        private int MaxProgress = 100;

        string message = "";
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;
        ProgressBar progressbar;
        SpriteFont font;
        MemoryContent memorycontent;

        private MemoryLoader(ScreenManager screenManager, int loadingTime, GameScreen[] screensToLoad)
        {
            this.screensToLoad = screensToLoad;

            // loadingTime is accepted but not read; only this fixed half-second transition is
            // used.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            memorycontent = new MemoryContent(screenManager.Game.Content);

            MaxProgress = memorycontent.Max;
        }


        /// <summary>
        /// The current screens are told to exit once the loading screen is added; Draw later sees
        /// them gone when this screen is the only one left.
        /// </summary>
        public static void Load(ScreenManager screenManager, int loadingTime, params GameScreen[] screensToLoad)
        {
            GameScreen[] screens = screenManager.GetScreens();

            // Create and activate the loading screen.
            try
            {
                // The constructor already builds the static asset lookups. If construction or
                // AddScreen throws, the exception is swallowed, no loading screen appears and the
                // current screens stay.
                MemoryLoader loadingScreen = new MemoryLoader(screenManager, loadingTime, screensToLoad);
                screenManager.AddScreen(loadingScreen);

                // Tell all the current screens to transition off.
                foreach (GameScreen screen in screens)
                    screen.ExitScreen();
            }
            catch (Exception) { }


        }

        private string GetRandomMessages()
        {
            string[] msgs = new string[] { "If you like our game then please vote!", "Experiencing problems ? Mail us", "Check also our other games!" };
            // A fresh Random is seeded from the clock. Calls made within the same clock tick can
            // return the same tip.
            Random r = new Random();
         
            return msgs[r.Next(msgs.Length)];
        }

        public override void LoadContent()
        {

            



            string ImageLocation = "Textures\\Interface\\";

            // Loaded straight from the ContentManager, because the shared MemoryContent lookups
            // are still empty while this screen is being set up.
            Texture2D t1 = ScreenManager.Game.Content.Load<Texture2D>(ImageLocation + "E_1");
            Texture2D t2 = ScreenManager.Game.Content.Load<Texture2D>(ImageLocation + "E_2");

            progressbar = new ProgressBar(new Vector2(220, 180), t1, t2, Color.White, 1, 2, 0, MaxProgress, 0);
            AddControl("progress", progressbar);

            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts\\Hud");

            message = GetRandomMessages();

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // If all screens are gone and loading is complete, exit ourself and activate the next screens.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Both conditions must hold, so the next screens are added only after the old screens
            // have left and every asset is loaded.
            if (otherScreensAreGone && memorycontent.LoadCompleted)
            {
                ScreenManager.RemoveScreen(this);


                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }

           // This still runs on the frame the screen removes itself; once loading is complete it
           // returns 0, so the bar drops back to empty.
           progressbar.Progress = memorycontent.LoadNext();
        }

        public override void Draw(GameTime gameTime)
        {


            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // whether the screens are gone during Update. Suppose the previous screen
            // was transitioning off and we want to transition to a new screen. During
            // the Update pass, the previous screen would have already finished its
            // transition and gone away, but it is still visible on-screen during the
            // Draw pass. This could cause a load screen to pop up for just a single
            // frame in between the previous screen vanishing and the new screen being
            // ready to display. Checking for this condition at the bottom of the Draw
            // method avoids that problem, because even if the screen was removed during
            // the last Update pass, it will still be there to be drawn now.
            if (ScreenState == MiraBex.ScreenState.Active &&  ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, this.ScreenManager.Scale);
            
            // This is measured with the HUD font, so the text is drawn centred on (420, 350).
            Vector2 size = font.MeasureString(message);

            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "Loading...", new Vector2(220, 150), Color.White);
            this.ScreenManager.SpriteBatch.DrawString(font, message, new Vector2(420, 350), Color.Red, 0, new Vector2(size.X / 2, size.Y/2), 1, SpriteEffects.None, 0);
            this.ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);

        }
    }
}
