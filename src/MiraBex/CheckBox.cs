/*
 * Toggle control built on control: each click flips the checked flag and shows the on or off
 * texture, plus an optional sound when Form.sounds is on. Press and release give only visual
 * feedback, dimming, shrinking and shifting the current texture, then restoring alpha, scale and
 * the saved position. It starts with the flag false, showing the off texture passed to the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace MiraBex{
    public class CheckBox:control{
        
        private bool check {get; set;}
        private Texture2D checkTexture {get; set;}
        private Texture2D uncheckTexture {get; set;}
        
        private Vector2 originalPosition;
        
        private float pushEffect;
        private float scale;
        
        private SoundEffect sfx;

        public CheckBox(Vector2 newPosition, Texture2D texOff, Texture2D texOn, Color newColor, float newAlpha, float newScale)
            : base(newPosition, texOff, newColor, newAlpha, newScale)
        {
            this.scale = newScale;

            // At construction IsPressed is false and Enabled is true, so this block runs and wires
            // the handlers.
            if (!IsPressed && Enabled)
            {
                pushEffect = 0.1f;

                uncheckTexture = texOff;
                checkTexture = texOn;

                Moved += new MovedEventHandler(checkBoxMoved);
                Pressed += new PressedEventHandler(checkBoxPressed);
                Released += new ReleasedEventHandler(checkBoxReleased);
                Clicked += new CheckBox.ClickedEventHandler(checkBoxClicked);

                originalPosition = Position;
            }
        }
        
        public void checkBoxClicked(object sender, TouchEventArgs e){
            
            this.check = !this.check;
            
            textureCheckBox();
            
            if(Form.sounds!=false && sfx!=null)
                sfx.Play();
            
        }
        public void checkBoxMoved(object sender, TouchEventArgs e)
        {
        }
        
        public void checkBoxPressed(object sender, TouchEventArgs e){

                this.Alpha = 1.0f - this.pushEffect * 3;
                this.Scale = this.scale - this.pushEffect;
                originalPosition = Position;
                // Offsets by half the push effect of the current texture's size. With 0.1, a
                // 100x100 texture shrunk from scale 1 to 0.9 moves 5 pixels right and down to stay
                // centred.
                this.Position = this.Position + new Vector2(this.Texture.Width * (pushEffect / 2), this.Texture.Height * (pushEffect / 2));
        }
        
        public void checkBoxReleased(object sender, TouchEventArgs e){
            if (sender == this && IsPressed)
            {
                this.Alpha = 1.0f;
                this.Scale = this.scale;
                this.Position = originalPosition;
            }
        }
        
        public bool isChecked(){
            return check;
        }
        
        /// <summary>
        /// Sets the flag without raising Clicked, so no sound plays.
        /// </summary>
        public void setCheck(bool condition){
            this.check = condition;
            textureCheckBox();
        }
        
        public void setPushEffect(float newPushEffect){
            pushEffect = newPushEffect;
        }
        
        public void setSoundEffect(ref SoundEffect fx){
            sfx = fx;
        }
        
        /// <summary>
        /// Assigning through Texture also rebuilds the hit rectangle for the new texture's size.
        /// </summary>
        private void textureCheckBox(){
            if(check)
                this.Texture = checkTexture;
            else
                this.Texture = uncheckTexture;
        }
    }
}
