/*
 * Shows a popup menu whose buttons depend on the style passed to the constructor. Pause offers
 * continue and main menu, Gameover offers main menu and try again, and Finish offers next mission,
 * main menu and replay. Each button is registered under a key, and all share one click handler.
 * That handler looks the clicked control up in Controls and raises Selected with the key as the
 * name. The back button raises "continue" while paused, and loads the main menu directly for the
 * other two styles.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MiraBex;

namespace ProjectX
{
    class InGameMenu : Form
    {
        public delegate void SelectedEventHandler(object sender, SelectedEventArgs e);
        /// <summary>
        /// Backing delegate for Selected. It is null until something subscribes.
        /// </summary>
        private SelectedEventHandler selectedEvent;
        private Texture2D backTexture;
        public MiraBex.Button Nextmission
        {
            get { return nextmission; }
            set { nextmission = value; }
        }
        private MiraBex.Button nextmission;
        public MiraBex.Button TryAgain
        {
            get { return tryAgain; }
            set { tryAgain = value; }
        }
        private MiraBex.Button tryAgain;
        public MiraBex.Button MainMenu
        {
            get { return mainMenu; }
            set { mainMenu = value; }
        }
        private MiraBex.Button mainMenu;
        public MiraBex.Button Replay
        {
            get { return replay; }
            set { replay = value; }
        }
        private MiraBex.Button replay;
        public MiraBex.Button Continue
        {
            get { return continueGame; }
            set { continueGame = value; }
        }
        private MiraBex.Button continueGame;
        /// <summary>
        /// Fixed at construction and read by both LoadContent and HandleInput.
        /// </summary>
        private InGameMenuStyle style;
        public InGameMenu(InGameMenuStyle style)
            : base()
        {
            this.style = style;
            IsPopup = true;
        }

        public override void LoadContent()
        {
            string path = "Textures\\Interface\\";
            string pathB = "Textures\\Menu\\";
            // Only the chosen style's buttons are created. The rest stay null, and their
            // properties return null.
            switch(style)
            {
                case InGameMenuStyle.Pause:
                    backTexture = MemoryContent.Textures[pathB + "A_6"];
                    continueGame = new MiraBex.Button(new Vector2(300, 180), MemoryContent.Textures[path + "D_1"],
                    MemoryContent.Textures[path + "D_1"], Color.White, 1f, 1f);
                    this.MainMenu = new MiraBex.Button(new Vector2(300, 240), MemoryContent.Textures[path + "D_2"],
                        MemoryContent.Textures[path + "D_2"], Color.White, 1f, 1f);

                    continueGame.Clicked += new MiraBex.control.ClickedEventHandler(clicked);
                    // The MainMenu property setter stores into mainMenu, so this handler attaches
                    // to the button just created.
                    mainMenu.Clicked += new MiraBex.control.ClickedEventHandler(clicked);

                    // These keys become the names that the listener's Selected handler switches
                    // on.
                    this.AddControl("continue", continueGame);
                    this.AddControl("mainMenu", this.MainMenu);
                   break;
                case InGameMenuStyle.Gameover:
                   backTexture = MemoryContent.Textures[pathB+"A_4"];
                   this.MainMenu = new MiraBex.Button(new Vector2(300, 180), MemoryContent.Textures[path + "D_2"],
                    MemoryContent.Textures[path + "D_2"], Color.White, 1f, 1f);
                    tryAgain = new MiraBex.Button(new Vector2(300, 240), MemoryContent.Textures[path + "D_3"],
                       MemoryContent.Textures[path + "D_3"], Color.White, 1f, 1f);

                    tryAgain.Clicked += new MiraBex.control.ClickedEventHandler(clicked);
                    mainMenu.Clicked += new MiraBex.control.ClickedEventHandler(clicked);

                    this.AddControl("tryAgain", tryAgain);
                    this.AddControl("mainMenu", this.MainMenu);
                   break;
                case InGameMenuStyle.Finish:
                   backTexture = MemoryContent.Textures[pathB + "A_5"];
                   nextmission = new MiraBex.Button(new Vector2(300, 180), MemoryContent.Textures[path + "D_4"],
                    MemoryContent.Textures[path + "D_4"], Color.White, 1f, 1f);
                    this.MainMenu = new MiraBex.Button(new Vector2(300, 240), MemoryContent.Textures[path + "D_2"],
                        MemoryContent.Textures[path + "D_2"], Color.White, 1f, 1f);
                    replay = new MiraBex.Button(new Vector2(300, 300), MemoryContent.Textures[path + "D_5"],
                           MemoryContent.Textures[path + "D_5"], Color.White, 1f, 1f);

                    nextmission.Clicked += new MiraBex.control.ClickedEventHandler(clicked);
                    mainMenu.Clicked += new MiraBex.control.ClickedEventHandler(clicked);
                    replay.Clicked += new MiraBex.control.ClickedEventHandler(clicked);

                    this.AddControl("nextMission", nextmission);
                    this.AddControl("mainMenu", this.MainMenu);
                    this.AddControl("replay", replay);
                   break;
            }
            base.LoadContent();
        }

        public event SelectedEventHandler Selected
        {
            add { selectedEvent += value; }
            remove { selectedEvent -= value; }
        }

        /// <summary>
        /// Custom EventRelay methode, used to relay the event from the owner form.
        /// </summary>
        void selected(object sender, SelectedEventArgs e)
        {
            // Listeners receive a fresh SelectedEventArgs that carries over only the Name.
            if (selectedEvent != null) selectedEvent(sender, new SelectedEventArgs(e.Name));
        }

        private void clicked(object sender, MiraBex.TouchEventArgs e)
        {
            // Scans every registered control to find the sender's key. Each matching key raises
            // Selected once.
            foreach (KeyValuePair<string, MiraBex.control> pair in Controls)
                if (pair.Value == sender) // compare reference, for referncetypes == is reference and vs equal
                    selected(sender, new SelectedEventArgs(pair.Key));
        }

        public override void HandleInput(InputState input)
        {
            // Only the Pause style answers the back button through Selected. Gameover and Finish
            // load the main menu directly, so listeners are not notified.
            if (input.IsBackButton())
            {
                switch (style)
                {
                    case InGameMenuStyle.Pause:
                        this.selected(null, new SelectedEventArgs("continue"));
                        break;
                    case InGameMenuStyle.Gameover:
                    case InGameMenuStyle.Finish:
                        MemoryLoader.Load(ScreenManager, 10, new MainMenu());
                        break;
                } 
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            if (backTexture != null)
            {
                // The panel is drawn before base.Draw, so the buttons appear on top of it.
                this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, this.ScreenManager.Scale);
                this.ScreenManager.SpriteBatch.Draw(backTexture, new Vector2(290, 90), Color.White);
                this.ScreenManager.SpriteBatch.End();
            }
            base.Draw(gameTime);
        }
    }
}
