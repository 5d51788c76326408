/*
 * Holds a text string and SpriteFont beside a base control; it overrides no drawing, so
 * drawControl renders only the constructor's texture.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MiraBex{

    public class Label : control{
        private SpriteFont font {get; set;}
        private String textString {get; set;}

        public Label(Vector2 newPosition, Texture2D nexTex, Color newColor, byte newAlpha, float newScale, String contentText, SpriteFont sprF):
            base(newPosition, nexTex, newColor, newAlpha, newScale){
            textString = contentText;
            font = sprF;
        }
    }
}
