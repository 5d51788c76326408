/*
 * Push button built on control: a press inside it swaps to the pushed texture, dims it, shrinks it
 * and shifts it so it stays centred. The matching release restores the up texture, alpha, scale
 * and saved position and clears IsPressed. A click plays the optional sound when Form.sounds is
 * on. The base update raises these handlers in the order press, then click, then release.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace MiraBex{
    public class Button:control{
        public Button(Vector2 newPosition, Texture2D newTexture, Texture2D newTexturePushed, Color newColor, float newAlpha, float newScale):
            base(newPosition, newTexture, newColor, newAlpha, newScale){
            
            // Keeps the resting scale apart from the base Scale, which is lowered while pressed
            // and set back from this value on release.
            this.scale = newScale;
            this.pushEffect = 0.1f;

            upTexture = newTexture;
            pushedTexture = newTexturePushed;

            Moved += new MovedEventHandler(buttonMoved);
            Pressed += new PressedEventHandler(buttonPressed);
            Released += new ReleasedEventHandler(buttonReleased);
            Clicked += new Button.ClickedEventHandler(buttonClicked);
            
            originalPosition = Position;
            Texture = upTexture;
        }
        
        private Vector2 originalPosition;
        private Texture2D pushedTexture;
        private float pushEffect;
        private SoundEffect sfx;
        
        public Texture2D upTexture;
        private float scale;
        
        public void buttonClicked(object sender, TouchEventArgs e){
            
            if (Form.sounds && sfx != null)
                sfx.Play();

        }
        public void buttonMoved(object sender, TouchEventArgs e)
        {
        }

        public void buttonPressed(object sender, TouchEventArgs e){

            
            // The base sets IsPressed only after raising Pressed, so this check sees the state
            // before the current press. With pushEffect 0.1, alpha becomes 0.7 and scale drops by
            // 0.1. For a 200x80 texture at scale 1 the drawn size shrinks by 20x8, so moving by
            // 10x4 keeps it centred.
            if(!IsPressed && Enabled){
                this.Texture = pushedTexture;
                this.Alpha = 1.0f - this.pushEffect*3;
                this.Scale = this.scale - this.pushEffect;
                originalPosition = Position;
                this.Position = this.Position + new Vector2(this.upTexture.Width*(pushEffect/2), this.upTexture.Height*(pushEffect/2));
            }
        }
        

        public void buttonReleased(object sender, TouchEventArgs e){
            if (sender == this && IsPressed)
            {
                this.Texture = upTexture;
                this.Alpha = 1f;
                this.Scale = this.scale;
                this.Position = originalPosition;
                IsPressed = false;
            }
        }
        
        public void setPushEffect(float newPushEffect){
            pushEffect = newPushEffect;
        }
        
        public void setSoundEffect(ref SoundEffect fx){
            sfx = fx;
        }
        
        /// <summary>
        /// The first argument becomes the pushed texture and the second the up texture, which is
        /// shown at once.
        /// </summary>
        public void setTextures(Texture2D tex1, Texture2D tex2){
            this.pushedTexture = tex1;
            this.upTexture = tex2;
            this.Texture = this.upTexture;
        }
    }
}
