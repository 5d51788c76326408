/*
 * Builds the title screen's buttons and music checkbox, routes each click to a screen change, a
 * confirmation box or an audio toggle, and bobs the title image up and down. Update hides the
 * purchase button outside trial mode and shows the delete-save button only when a save holds data
 * in the full game. Navigation replaces this screen by adding the next one and removing itself,
 * while the purchase screen is added on top of it.
 */
using System;
using MiraBex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RetroWarfare.Utils;
namespace ProjectX
{
    class MainMenu : Form
    {
        Button starbutton;
        Button aboutButton;
        Button fullgame;
        CheckBox music;
        Button destruction;
        Button deleteSave;
        Texture2D background;
        Texture2D title;
        /// <summary>
        /// Milliseconds left before the title's next one-pixel step; Update refills it from
        /// maxwating, so the title moves about every 100 ms.
        /// </summary>
        int watingtime = 0;

        int maxwating = 100;

        public override void LoadContent()
        {
            string Path = @"Textures\Interface\";
            title = MemoryContent.Textures[@"Textures\Menu\A_9"];
            music = new CheckBox(new Vector2(740, 10), MemoryContent.Textures[Path + "B_1"], MemoryContent.Textures[Path + "B_2"], Color.White, 1, 1);
            // The box starts checked when audio is switched off or paused, and it is added as a
            // control only when audio is not disabled.
            music.setCheck(ScreenManager.AudioManager.Off||ScreenManager.AudioManager.IsPaused());
            music.Clicked += new MiraBex.control.ClickedEventHandler(music_Clicked);
            background = MemoryContent.Textures[@"Textures\Menu\A_3"];
            int xpos = 50;
            deleteSave = new Button(new Vector2(360, 230), MemoryContent.Textures[Path + "A_6"], MemoryContent.Textures[Path + "A_6"], Color.White, 1, 1);
            fullgame = new Button(new Vector2(550, 400), MemoryContent.Textures[Path + "A_2"], MemoryContent.Textures[Path + "A_2"], Color.White, 1, 1);
            starbutton = new Button(new Vector2(xpos, 140), MemoryContent.Textures[Path + "A_1"], MemoryContent.Textures[Path + "A_1"], Color.White, 1, 1);
            destruction = new Button(new Vector2(xpos, 200), MemoryContent.Textures[Path + "A_5"], MemoryContent.Textures[Path + "A_5"], Color.White, 1, 1);
            aboutButton = new Button(new Vector2(xpos, 260), MemoryContent.Textures[Path + "A_3"], MemoryContent.Textures[Path + "A_3"], Color.White, 1, 1);
            this.starbutton.Clicked += new MiraBex.control.ClickedEventHandler(this.button_Clicked);
            this.destruction.Clicked +=new MiraBex.control.ClickedEventHandler(this.destruction_Clicked);
            this.aboutButton.Clicked +=new MiraBex.control.ClickedEventHandler(this.about_Clicked);
            this.fullgame.Clicked +=new MiraBex.control.ClickedEventHandler(this.fullGame_Clicked);
            this.deleteSave.Clicked += new MiraBex.control.ClickedEventHandler(this.deleteSave_Clicked);
            if (!ScreenManager.AudioManager.Disabled)
            {
                AddControl("musicbox", music);
            }
            AddControl("startButton", starbutton);
            AddControl("destrcut", destruction);
            // Saves stamped with a version below 1.3 have their progress reset to level 1 and are
            // marked as 1.3.
            if(ScreenManager.SaveManager.Version<1.3f)
            {
                ScreenManager.SaveManager.CurrentLevel = 1;
                ScreenManager.SaveManager.Version = 1.3f;
            }
            AddControl("deleteSave", deleteSave);
            AddControl("fullGame", fullgame);
            AddControl("aboutButton", aboutButton);
            ScreenManager.AudioManager.LoadAndPlay("Intro");
            base.LoadContent();

        }

        private void deleteSave_Clicked(object sender, TouchEventArgs e)
        {
            MessageBoxHelper.Show(this.ScreenManager.Activity, SaveMessageBoxResponse, "Delete saved game progress ?", "Delete save", MessageBoxButton.YesNo);
        }
        /// <summary>
        /// Receives the Yes/No result of the delete dialog; on Yes it clears level progress and the
        /// three flags, writes the save, then loads a new MainMenu through MemoryLoader.
        /// </summary>
        private void SaveMessageBoxResponse(bool result)
        {
            if (result)
            {
                this.ScreenManager.SaveManager.CurrentLevel = 1;
                this.ScreenManager.SaveManager.TheKiller = false;
                this.ScreenManager.SaveManager.Untouchable = false;
                this.ScreenManager.SaveManager.SpeedofLight = false;
                this.ScreenManager.SaveManager.Save();

                MemoryLoader.Load(ScreenManager, 10, new MainMenu());
            }
        }
        private void destruction_Clicked(object sender, TouchEventArgs e)
        {
            // Trial players get the purchase screen layered over the menu, and the menu stays in
            // place.
            if (ScreenManager.IsTrial)
            {
                ScreenManager.AddScreen(new PurchaseScreen());
                return;
            }
            this.ScreenManager.AddScreen(new CaveOfDeath());
            this.ScreenManager.RemoveScreen(this);
        }

        private void music_Clicked(object sender, TouchEventArgs e)
        {
            // Toggles from the audio manager's current pause state, not from the checkbox's
            // checked value.
            if (this.ScreenManager.AudioManager.IsPaused())
                ScreenManager.AudioManager.Resume();
            else
                ScreenManager.AudioManager.Pause();
        }

        
        private void button_Clicked(object sender, TouchEventArgs e)
        {
            this.ScreenManager.AddScreen(new LevelSelect());
            this.ScreenManager.RemoveScreen(this);
        }

        private void about_Clicked(object sender, TouchEventArgs e)
        {
            this.ScreenManager.AddScreen(new Credits());
            this.ScreenManager.RemoveScreen(this);
        }
        private void fullGame_Clicked(object sender, TouchEventArgs e)
        {
            this.ScreenManager.AddScreen(new PurchaseScreen());

        }
         /// <summary>
         /// y is the title's vertical position in pixels and GoingDown its direction of travel.
         /// </summary>
         int y = 10;
        bool GoingDown = true;
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            fullgame.Visible = ScreenManager.IsTrial;
            deleteSave.Visible = ScreenManager.SaveManager.SaveContainsData() && !ScreenManager.IsTrial;
            // One step per countdown: y rises from 10 to 20, where GoingDown flips and the second
            // branch runs in the same call, taking y straight back to 19; at 10 it flips again.
            // The title is therefore drawn between 10 and 19.
            if (watingtime > 0)
            {
                // ElapsedGameTime.Milliseconds is only the milliseconds component, which covers
                // frame times under one second.
                watingtime -= gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                if (this.GoingDown)
                {
                    this.y++;
                    if (y >= 20)
                    {
                        this.GoingDown = false;
                    }
                }
                if (!this.GoingDown)
                {
                    this.y--;
                    if (y <= 10)
                    {
                        this.GoingDown = true;
                    }
                }
                watingtime = this.maxwating;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void HandleInput(InputState input)
        {
            if (input.IsBackButton())
            {
                // Back asks for confirmation, and Answer exits the game only on Yes.
                MessageBoxHelper.Show(ScreenManager.Activity, Answer, "Are you sure you want to quit the game ?", "Are you sure", MessageBoxButton.YesNo);
            }
            base.HandleInput(input);
        }
        void Answer(bool result)
        {
            if (result)
            {

                ScreenManager.Game.Exit();


            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
            ScreenManager.SpriteBatch.Draw(background, new Rectangle(0, 0, 800, 480), Color.White);
            // The title is drawn at 1.3 times its texture size, 170 pixels from the left, at the
            // bobbing y.
            ScreenManager.SpriteBatch.Draw(title, new Rectangle(170, y, (int)(title.Width * 1.3), (int)(title.Height * 1.3)), Color.White);

            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
