/*
 * Shows one full-screen credits image and waits for the back button, which replaces this screen
 * with the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using MiraBex;

namespace ProjectX
{
    class Credits : GameScreen
    {
        Texture2D background;

        public override void LoadContent()
        {
            background = MiraBex.MemoryContent.Textures["Textures\\Menu\\A_7"];
            
            base.LoadContent();
        }

        public override void  HandleInput(InputState input)
        {
            if (input.IsBackButton())
            {
                ScreenManager.AddScreen(new MainMenu());
                ScreenManager.RemoveScreen(this);
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.Scale);
            // The image is stretched to 800 by 480, the size the screen manager is created with,
            // then transformed by ScreenManager.Scale in the batch.
            spriteBatch.Draw(background, new Rectangle(0,0,800,480), Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }

    }
}
