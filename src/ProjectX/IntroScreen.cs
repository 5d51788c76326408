/*
 * Shows a single texture that fades in over three seconds and out over one second, then hands over
 * to the main menu. Update calls ExitScreen once ScreenState reports Active. KillScreen adds a
 * MainMenu before calling the base KillScreen.
 */
#region using

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MiraBex;

#endregion

namespace ProjectX
{
    public class IntroScreen : MiraBex.GameScreen
    {
        private Texture2D backgroundTexture;
        public IntroScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(3.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }
        public override void LoadContent()
        {
            backgroundTexture = MemoryContent.Textures["Textures\\MISC\\A_6"];
        }
        public override void UnloadContent()
        {
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (ScreenState == ScreenState.Active)
            {
                ExitScreen();
            }

            // Passes false for coveredByOtherScreen, so the screen keeps transitioning even while
            // another screen covers it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        public override void KillScreen()
        {
            ScreenManager.AddScreen(new MainMenu());
            base.KillScreen();
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The transition alpha is used as the grey level, so the texture brightens from black.
            // For example, 128 draws it at about half brightness.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
            spriteBatch.Draw(backgroundTexture, new Vector2(250,150),
                             new Color(fade, fade, fade));
            spriteBatch.End();
        }
    }
}
