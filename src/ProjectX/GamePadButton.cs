using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ProjectX
{
    /// <summary>
    /// View model of a Gamepad button
    /// </summary>
    public class GamePadButton
    {
        /// <summary>
        /// Updates a touch must stay hit before IsDown turns on. The press frame counts 1, the next
        /// counts 2, and IsDown is set on the third.
        /// </summary>
        const int holdmin = 2; //min amount of hits before registert hold.

        Texture2D texture;
        Vector2 location;
        Gamepad gamepad;

        /// <summary>
        /// Released/pressed/down flags are only cleared by Reset or by the next HandleInput call.
        /// </summary>
        bool isReleased;
        bool isPressed;
        bool isDown;
        // deze variable voorkomt dat de 2 down keer achter elkaar wordt verzonden
        bool ishit = false;
        // deze variable voorkomt dat als down is dat isDown dat uit word gezet omdat je dan maar 1 tap krijgt. 
        // in werkelijkheid is het andersom.

        int holdCounter = 0;


        ButtonType type;

        public bool IsReleased
        {
            get { return isReleased; }
        }
        
        public bool IsPressed
        {
            get { return isPressed; }
            set { isPressed = value; }
        }
        
        public bool IsDown
        {
            get { return isDown; }
        }

        public ButtonType Type
        {
            get { return type; }
        }

        public GamePadButton(Texture2D texture, Vector2 location, Gamepad gamepad, ButtonType type)
        {
            this.gamepad = gamepad;
            this.texture = texture;
            this.location = location;
            this.type = type;
        }

        /// <summary>
        /// The hit area is the texture rectangle grown by 35 px on every side; a 64x64 texture
        /// gives a 134x134 area.
        /// </summary>
        public Rectangle HitBounds
        {
            get
            {
                Rectangle rec = new Rectangle((int)location.X, (int)location.Y, texture.Width, texture.Height);
                rec.Inflate(35, 35);
                return rec;
            }
        }

        /// <summary>
        /// handles the input
        /// </summary>
        public bool HandleInput(TouchCollection touches)
        {
            bool hit = false;


            //if is released and is pressed then reset.
            if (!isReleased && isPressed)
                isPressed = false;

            //find out it any of the touch collention had hit the gamepad.
            for (int i = 0; i < touches.Count; i++)
            {
                Point point;
                TouchLocation location = touches[i];
                
                point = new Point((int)location.Position.X, (int)touches[i].Position.Y);

                if (HitBounds.Contains(point))
                {
                    hit = true;

                    // Moved touches leave the flags unchanged; only Pressed and Released change
                    // them.
                    switch (touches[i].State)
                    {
                        case TouchLocationState.Pressed:
                            isPressed = true;
                            isReleased = false;
                            ishit = true;
                            break;
                        case TouchLocationState.Released:
                            // Releasing stops the hold count but leaves IsDown set until Reset
                            // runs on a later frame.
                            isReleased = true;
                            isPressed = false;
                            ishit = false;
                            break;

                    }                    
                }
            }

            //dit is de hold
            if (ishit == true && holdCounter >= holdmin)
            {
                isDown = true;
            }
            else if (ishit == true && holdCounter < holdmin)
            {
                holdCounter++;
            }

            // False tells Gamepad to reset this button.
            return hit;
        }

        public void Reset()
        {
            holdCounter = 0;
            ishit = false;
            isReleased = false;
            isPressed = false;
            isDown = false;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            // Drawn over the whole inflated hit area, so the texture is stretched to it. It grows
            // 3 px more on the one pressed frame.
            Rectangle rec =  HitBounds;
            if (isPressed)
                rec.Inflate(3, 3);

            spritebatch.Draw(texture, rec, Color.White);
        }
    }
}
