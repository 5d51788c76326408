/*
 * An entity that draws a fixed string in black at its position, using a font fetched in
 * LoadContent, so LoadContent must run before Draw. Subclasses such as PopUpText move the text by
 * changing Position.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ProjectX;
using MiraBex;

namespace ProjectX
{
    class TextEntity :BaseEntity
    {
        protected string text;
        protected SpriteFont font;
        public TextEntity(Vector2 pos, string text)
            : base()
        {
            Type = EntityType.Text;
            Position = pos;
            this.text = text;
        }

        public override void LoadContent()
        {
            font = MemoryContent.Fonts["Fonts\\tut"];
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(font, text, Position, Color.Black);
            base.Draw(gameTime,spriteBatch);
        }
    }
}
