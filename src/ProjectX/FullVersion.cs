/*
 * Shows a popup with two buttons, registered under the keys "yes" and "no", and reports the
 * player's choice through the Selected event. Both buttons share one click handler, which finds
 * the clicked control's key in Controls and raises Selected with that key as the name. The back
 * button raises "no" with a null sender. LoadContent has to run before any click can arrive,
 * because it creates the buttons and wires them to the handler.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MiraBex;

namespace ProjectX
{
    class FullVersion : Form
    {
        #region // Variables
        public delegate void SelectedEventHandler(object sender, SelectedEventArgs e);
        /// <summary>
        /// Backing delegate for the Selected event. It stays null until a listener subscribes,
        /// which is why selected checks it before invoking.
        /// </summary>
        private SelectedEventHandler selectedEvent;
        private Texture2D backTexture;
        public MiraBex.Button Yes
        {
            get { return yes; }
            set { yes = value; }
        }
        private MiraBex.Button yes;
        public MiraBex.Button No
        {
            get { return no; }
            set { no = value; }
        }
        private MiraBex.Button no; 
        #endregion
        
        #region // Methods
        public FullVersion()
            :base()
            {
                IsPopup = true;
            }

        public override void LoadContent()
        {
            string path = "Textures\\Interface\\";
            string pathB = "Textures\\Menu\\";

            backTexture = MemoryContent.Textures[pathB + "A_10"];
            yes = new MiraBex.Button(new Vector2(300, 235), MemoryContent.Textures[path + "I_1"],
                  MemoryContent.Textures[path + "I_1"], Color.White, 1f, 1f);
            no = new MiraBex.Button(new Vector2(300, 295), MemoryContent.Textures[path + "I_2"],
                  MemoryContent.Textures[path + "I_2"], Color.White, 1f, 1f);

            // Both buttons feed the same handler, so the key they are registered under below is
            // the only thing that tells them apart.
            yes.Clicked += new MiraBex.control.ClickedEventHandler(clicked);
            no.Clicked += new MiraBex.control.ClickedEventHandler(clicked);

            this.AddControl("yes", yes);
            this.AddControl("no", no);

            // The beep plays once each time the popup loads its content.
            MemoryContent.SoundEffects["SFX\\Beep"].Play();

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
        private void selected(object sender, SelectedEventArgs e)
        {
            // Listeners receive a fresh SelectedEventArgs that carries over only the Name.
            if (selectedEvent != null) selectedEvent(sender, new SelectedEventArgs(e.Name));
        }

        private void clicked(object sender, MiraBex.TouchEventArgs e)
        {
            // Scans every registered control for the sender. A control added under two keys would
            // raise Selected once per key.
            foreach (KeyValuePair<string, MiraBex.control> pair in Controls)
                if (pair.Value == sender) // compare reference, for referncetypes == is reference and vs equal
                    selected(sender, new SelectedEventArgs(pair.Key));
        }

        public override void HandleInput(InputState input)
        {
            // The back button counts as choosing "no". Listeners get a null sender here, so they
            // must decide by e.Name alone.
            if (input.IsBackButton())
                this.selected(null, new SelectedEventArgs("no"));

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            if (backTexture != null)
            {
                // The screen behind is dimmed to two thirds of the transition alpha using integer
                // division. For example, 255 * 2 / 3 gives 170. The panel is then drawn under the
                // screen scale.
                this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
                this.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, this.ScreenManager.Scale);
                this.ScreenManager.SpriteBatch.Draw(backTexture, new Vector2(230, 110), Color.White);
                this.ScreenManager.SpriteBatch.End();
            }
            // Runs even when backTexture is null, so the buttons are still drawn without the
            // panel.
            base.Draw(gameTime);
        }
        #endregion
    }
}
