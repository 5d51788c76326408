/*
 * Draws the in-game HUD text and icons over the level. It shows a health label, one health icon
 * per remaining player health point, the level name when the level has one, and a mm:ss timer when
 * the level has achievements. LoadContent lays out fixed rectangles along the top from the level's
 * screen size, once, at construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MiraBex;


namespace ProjectX
{
    class HUD
    {
        #region Declarations

        SpriteFont font;

        Gameplay gameLevel;

        Rectangle hudRectangle;
        Rectangle healthRechtangle;
        Rectangle timeRectangle;
        Rectangle levelRectangle;

        Texture2D health;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public HUD(Gameplay gamelevel)
        {
            gameLevel = gamelevel;
            LoadContent();
        }

#region functions

        private void LoadContent()
        {
            font = MiraBex.MemoryContent.Fonts["Fonts\\Hud"];
            health = MemoryContent.Textures["Textures\\HUD\\A_1"];
            // On an 800-wide screen this box is 740 wide, which puts the time box at 740 / 2 - 50
            // = 320 and the level box at 150 + 10 = 160.
            hudRectangle = new Rectangle(10, 5, (int)gameLevel.ScreenSize.X - 60, 70);
            
            healthRechtangle = new Rectangle(hudRectangle.X, hudRectangle.Y, 150, hudRectangle.Height);
            timeRectangle = new Rectangle((hudRectangle.Width / 2) - 50, hudRectangle.Y, 150, hudRectangle.Height);

            levelRectangle = new Rectangle(healthRechtangle.Width + 10, hudRectangle.Y, 150, hudRectangle.Height);

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!string.IsNullOrEmpty(gameLevel.LevelName))
            {
                TextDrawer.DrawText(spriteBatch, font, "Health\n", healthRechtangle, TextHorizontalAlignment.Center, TextVerticalAlignment.Center, Color.White);
            }
            else
            {
                TextDrawer.DrawText(spriteBatch, font, "Health\n", healthRechtangle, TextHorizontalAlignment.Center, TextVerticalAlignment.Center, Color.White);
            }

            // Icons start one icon width plus 12 pixels right of the health box's left edge, and
            // below its top by the font's text height plus 10; each icon then steps right by its
            // own width.
            Vector2 point = new Vector2(healthRechtangle.Left + health.Width + 12, healthRechtangle.Y + font.MeasureString("Life").Y + 10);
            for (int i = 0; i < gameLevel.EntityManager.Player.Health; i++)
            {
                spriteBatch.Draw(health, point, Color.White);
                point.X += health.Width;
            }

            if (!string.IsNullOrEmpty(gameLevel.LevelName))
            {
                TextDrawer.DrawText(spriteBatch, font, "Level\n" + gameLevel.LevelName, levelRectangle, TextHorizontalAlignment.Center, TextVerticalAlignment.Center, Color.White);
            }

            if (gameLevel.HasAchievements)
            {
                #region show the time

                string theTime = "";
                // Minutes is only the minutes part of the TimeSpan, so 75 seconds shows 01:15 and
                // hours are not shown.
                theTime += gameLevel.Time.Minutes.ToString("00") + ":" + gameLevel.Time.Seconds.ToString("00");

                TextDrawer.DrawText(spriteBatch, font, "Time\n" + theTime, timeRectangle, TextHorizontalAlignment.Center, TextVerticalAlignment.Center, Color.White);

                #endregion
            }
        }

    }
#endregion
}
