/*
 * Hosts a named set of touch controls on one screen: input is forwarded to each enabled control,
 * and visible controls are drawn in one sprite batch scaled by the screen manager. Subclasses add
 * controls, usually in LoadContent. They call the base HandleInput and Draw so the controls
 * receive touches and appear on screen. The Moved event lets other code react to new touches
 * before the controls do.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace MiraBex
{
    public class Form : GameScreen
    {
        public delegate void MovedEventHandler(object sender, TouchEventArgs e);

        public event MovedEventHandler Moved;

        public static bool sounds =  true;

        Dictionary<string, control> controls;

        public Dictionary<string, control> Controls
        {
            get { return controls; }
            set { controls = value; }
        }


        public Form()
        {
            controls = new Dictionary<string, control>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the name is already present, so each control
        /// needs a unique name.
        /// </summary>
        public void AddControl(string name, control control)
        {
            controls.Add(name, control);
        }

        public void ResetAllControls()
        {
            foreach(KeyValuePair<string, control> control in controls)
            {
                // Only controls whose TouchId is 0 receive a synthetic release, with position zero
                // and touch id 0.
                if (control.Value.TouchId == 0)
                {
                    control.Value.onReleased(control.Value, new TouchEventArgs(Vector2.Zero, 0));
                }
            }

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            TouchCollection touchLocations = input.TouchState;

            foreach (TouchLocation touch in touchLocations)
            {
                // Moved fires once per touch that is in the Pressed state this frame, before any
                // control sees the input.
                if (touch.State == TouchLocationState.Pressed && Moved != null)
                    Moved(this, new TouchEventArgs(touch.Position, touch.Id));
            }

            foreach (KeyValuePair<string, control> control in controls)
            {
                if (control.Value.Enabled)
                {
                    control.Value.update(input.TouchState, this);
                }
            }

            base.HandleInput(input);
        }

        public override void  Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.Scale);

            foreach (KeyValuePair<string, control> control in controls)
            {
                if(control.Value.Visible)
                    control.Value.drawControl(spriteBatch);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }



    }
}
