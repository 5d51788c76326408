/*
 * Builds four on-screen touch buttons (A, B, backward and forward) from textures and keeps them in
 * one list for input and drawing. Update hands the frame's touches to every button and resets any
 * button that no touch is inside. A button's pressed and held state therefore only survives while
 * a finger stays on it. Positions come from the screen manager's viewport, so the manager must be
 * set before LoadContent runs, which the constructor does.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MiraBex;

namespace ProjectX
{
    public class Gamepad
    {
        #region declare

        const int OffSet = 10;

        GamePadButton buttonA;
        GamePadButton buttonB;
        GamePadButton buttonLeft;
        GamePadButton buttonRight;
        public Game game;
        
        List<GamePadButton> buttons = new List<GamePadButton>();

        #endregion
        
        #region properties

        public ScreenManager ScreenManager
        {
            get;
            set;
        }

        public GamePadButton A
        {
            get { return buttonA; }
        }

        public GamePadButton B
        {
            get { return buttonB; }
        }

        public GamePadButton Left
        {
            get { return buttonLeft; }
        }

        public GamePadButton Right
        {
            get { return buttonRight; }
        }

        public List<GamePadButton> Buttons
        {
            get { return buttons; }
        }


        #endregion
        public Gamepad(Game game, ScreenManager screenManager)
        {
            this.game = game;
            ScreenManager = screenManager;

            LoadContent();
     }

        public void LoadContent()
        {
            string Path  = "Textures\\Gamepad\\";

            Texture2D texture_a = game.Content.Load<Texture2D>(Path + "A");
            Texture2D texture_b = game.Content.Load<Texture2D>(Path + "B");
            Texture2D texture_right = game.Content.Load<Texture2D>(Path + "right");
            Texture2D texture_left = game.Content.Load<Texture2D>(Path + "left");

            // X holds the viewport height and Y holds the width, so below Y is used for horizontal
            // placement and X for vertical placement.
            Vector2 viewPortSize = new Vector2(ScreenManager.Viewport.Height, ScreenManager.Viewport.Width);

            //create gamepadButtons
            buttonA = new GamePadButton(texture_a, new Vector2(viewPortSize.Y - texture_a.Height - 50, viewPortSize.X - texture_a.Width - 30), this, ButtonType.A);
            // B sits left of A along the bottom: with square 100-pixel textures on an 800-wide
            // viewport, A's X is 800 - 100 - 50 = 650 and B's is 800 - 100 - 100 - 120 = 480.
            buttonB = new GamePadButton(texture_b, new Vector2(viewPortSize.Y - texture_b.Height - texture_a.Height - 120, viewPortSize.X - texture_b.Width - 30), this, ButtonType.B);
            buttonLeft = new GamePadButton(texture_left, new Vector2(40, viewPortSize.X - texture_left.Width - 30), this, ButtonType.BACKWARD);
            buttonRight = new GamePadButton(texture_right, new Vector2(40 + texture_left.Height + 90, viewPortSize.X - texture_right.Width - 30), this, ButtonType.FORWARD);

            buttons.Add(buttonA);
            buttons.Add(buttonB);
            buttons.Add(buttonLeft);
            buttons.Add(buttonRight);

        }

        public void Update(InputState input)
        {
            TouchCollection touchLocations = input.TouchState;

            if (touchLocations.Count > 0)
            {
                foreach (GamePadButton button in buttons)
                {
                    // HandleInput reports whether any touch landed in the button's inflated
                    // bounds; without a hit the button is reset, so its hold counter starts over.
                    if (!button.HandleInput(touchLocations))
                        button.Reset();
                }
            }
            else
            {
                foreach (GamePadButton button in buttons)
                {
                    button.Reset();
                }
            }
        }

        public void Draw(SpriteBatch spritebatch)
        {
            // Opens its own batch, so callers must call this outside any active Begin/End pair.
            spritebatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.Scale);
            foreach (GamePadButton button in buttons)
            {
                button.Draw(spritebatch);
            }
            spritebatch.End();
        }
    }
}
