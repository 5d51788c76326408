/*
 * Floating text that rises 2 pixels each update from its spawn height and deletes itself once it
 * is 100 pixels above it, which takes 50 updates. TextEntity does the drawing.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ProjectX;

namespace ProjectX
{
    class PopUpText : TextEntity
    {
        private float posy;
        public PopUpText(Vector2 pos, string text)
            : base(pos, text)
        {
            // The starting Y, kept to measure the rise.
            posy = pos.Y;
        }

        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            float newPosy = Position.Y;
            newPosy -= 2;
            Position = new Vector2(Position.X, newPosy);
            if (newPosy - posy <= -100)
            {
                Delete();
            }

            base.Update(gameTime, gamepad);
        }
    }
}
