/*
 * Shows an achievements page with a background, three achievement icons and one button that starts
 * a level. Each icon is drawn fully lit when its matching save flag is set and dimmed otherwise.
 * LoadContent builds the button and reads the flags once, so the icons reflect the save state at
 * the time the screen was loaded. The back button swaps this screen for the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MiraBex;

namespace ProjectX
{
    class CaveOfDeath : Form
    {
        Button playlevel;

        Color enabledColor = Color.White;
        /// <summary>
        /// Black with alpha 50 of 255, so a locked achievement shows as a faint dark shape.
        /// </summary>
        Color disabledColor = new Color(0,0,0,50);

        bool speedoflight;
        bool untochable;
        bool thekiller;

        Texture2D background;
        Texture2D theKillerTexture;

        Texture2D playButton;


        public override void LoadContent()
        {
         
            background = MemoryContent.Textures["Textures\\Menu\\A_8"];

            theKillerTexture = MemoryContent.Textures["Textures\\Achievements\\A_1"];

            playButton = MiraBex.MemoryContent.Textures["Levels\\img\\Level_X"];

            playlevel = new Button(new Vector2(360, 130), playButton, playButton, Color.White, 1.0f, 1f);
            playlevel.Clicked += playlevel_Clicked;
            // The key is fixed, so a second LoadContent call on the same screen would throw from
            // the dictionary.
            Controls.Add("playlevel", playlevel);
             
            base.LoadContent();

             thekiller = ScreenManager.SaveManager.TheKiller;
             speedoflight = ScreenManager.SaveManager.SpeedofLight;
             untochable = ScreenManager.SaveManager.Untouchable;

             ScreenManager.AudioManager.LoadAndPlay("Intro");
        }

        void playlevel_Clicked(object sender, TouchEventArgs e)
        {
            MemoryLoader.Load(ScreenManager, 10, new Gameplay(99, true));            
        }

        public override void HandleInput(InputState input)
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

            spriteBatch.Begin (SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.Scale);
            spriteBatch.Draw (background, new Rectangle (0, 0, 800, 480), Color.White);

			spriteBatch.Draw(theKillerTexture, new Vector2 (40, 140), thekiller ? enabledColor : disabledColor);
            spriteBatch.Draw(MiraBex.MemoryContent.Textures["Textures\\Achievements\\A_2"], new Vector2(40, 240), untochable ? enabledColor : disabledColor);
            spriteBatch.Draw(MiraBex.MemoryContent.Textures["Textures\\Achievements\\A_3"], new Vector2(40, 340), speedoflight ? enabledColor : disabledColor);            
                        
            spriteBatch.End ();

            // Form.Draw opens its own batch after this one ends, so the play button is drawn over
            // the background and icons.
            base.Draw(gameTime);
        }
    }
}
