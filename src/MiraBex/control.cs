/*
 * Base class for touch widgets: it stores position, texture, scale and an alpha-scaled colour, and
 * keeps a screen hit rectangle and a full-texture source rectangle in step with them. It draws the
 * texture when visible. Each frame, update walks the touch collection and turns presses, moves and
 * releases inside the hit rectangle into Pressed, Moved, Clicked and Released events. A press
 * records the touch id, and a release with that id inside the rectangle raises Clicked then
 * Released. A release outside raises only Released, and TouchId 0 means no touch is held.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace MiraBex{
    /// <summary>
    /// Each raise builds a fresh instance from the touch position and id.
    /// </summary>
    public class TouchEventArgs : EventArgs{
        public TouchEventArgs(Vector2 position, int tId)
        {
            this.Position = position;
            this.touchId = tId;
        }

        public Vector2 Position;
        public int touchId;
    }
    
    public class control{

        public control(Vector2 newPosition, Texture2D newTexture, Color newColor, float newAlpha, float newScale){
            position = new Vector2(newPosition.X, newPosition.Y);
            texture = newTexture;
            alpha = newAlpha;
            // Colour is kept twice: the RGB base with full alpha, and the drawn colour scaled by
            // alpha, so changing Alpha can rebuild from the base.
            originalColor = new Color(newColor.R, newColor.G, newColor.B);
            color = new Color(newColor.R, newColor.G, newColor.B) * alpha;
            scale = newScale;
            // updateRects reads the texture size, so the texture must be non-null here and on
            // every later Texture assignment.
            updateRects();
        }

        private bool enabled = true;
        private float alpha;
        private bool unlocked;
        private Color color;
        private Color originalColor;
        private Vector2 position;
        private Rectangle rect, rect_full;
        private float scale;
        private Texture2D texture;
        private int touchId;
        private bool visible = true;
        private bool isPressed;

        public float Alpha
        {
            get{ return alpha; }
            set
            {
                alpha = value;
                // Rebuilds from originalColor, so a colour assigned through Color is replaced on
                // the next Alpha change; alpha 0.5 halves every channel of the base colour, A
                // included.
                color = new Color(originalColor.R, originalColor.G, originalColor.B) * value;
            }
        }
        public bool Unlocked{
            get{ return unlocked; }
            set{
                unlocked = value;
                // Unlocking also enables the control and locking disables it, so update then
                // ignores touches.
                enabled = value;
            }
        }
        public Color Color{
            get{ return color; }
            set{
                color = value;
            }
        }
        public bool Enabled{
            get{ return enabled; }
            set{ enabled = value; }
        }
        public Vector2 Position{
            get{ return position; }
            set{ 
                position = value;
                updateRects();
            }
        }
        public Rectangle BoundingBox{
            // Returns the source rectangle at the origin in texture pixels, not the scaled
            // on-screen hit area.
            get { return rect_full; }
        }
        public float Scale{
            get{ return scale; }
            set{ 
                scale = value;
                updateRects();
            }
        }
        public Texture2D Texture{
            get{ return texture; }
            set{ texture = value;
                updateRects();
            }
        }
        public int TouchId{
            get{return touchId;}
            set{ touchId = value; }
        }
        public bool Visible{
            get{ return visible; }
            set{ visible = value; }
        }
        public bool IsPressed
        {
            set { isPressed = value; }
            get { return isPressed; }
        }

        public delegate void ClickedEventHandler(object sender, TouchEventArgs e);
        public event ClickedEventHandler Clicked;

        public delegate void MovedEventHandler(object sender, TouchEventArgs e);
        public event MovedEventHandler Moved;

        public delegate void PressedEventHandler(object sender, TouchEventArgs e);
        public event PressedEventHandler Pressed;

        public delegate void ReleasedEventHandler(object sender, TouchEventArgs e);
        public event ReleasedEventHandler Released;

        public void onClick(object sender, TouchEventArgs e){

            if (Clicked != null)
            {
                Clicked(sender, new TouchEventArgs(e.Position, e.touchId));
            }

            // Set after the handlers run, so they still see the state before the click.
            isPressed = true;

        }
        
        public void onMoved(object sender, TouchEventArgs e){

            if (Moved != null)
            {
                Moved(sender, new TouchEventArgs(e.Position, e.touchId));
            }

        }
        
        public void onPushed(object sender, TouchEventArgs e){

            if (Pressed != null)
            {
                Pressed(sender, new TouchEventArgs(e.Position, e.touchId));
            }

            // Records which touch started the press; release handling only clicks for this id.
            TouchId = e.touchId;

            isPressed = true;

        }
        
        public void onReleased(object sender, TouchEventArgs e){

            if (Released != null)
            {
                Released(sender, new TouchEventArgs(e.Position, e.touchId));
            }

            // Zero marks that no touch is held, so the next release inside the rectangle raises
            // Released without a click.
            TouchId = 0;
        }
        
        public void update(TouchCollection currentState, Form refUI){

            if (enabled == false)
                return;

            foreach (TouchLocation location in currentState)
            {
     
                switch (location.State)
                {
                    case TouchLocationState.Released:
                    {
                        // Releases are skipped when nothing listens, which also skips the form
                        // reset below.
                        if (Released == null && Clicked == null)
                            break;

                            if (rect.Contains(new Point((int)location.Position.X, (int)location.Position.Y)))
                        {

                            // A click needs a held touch with the same id; with no touch held, a
                            // finger that slides in from outside and lifts raises only Released.
                            if (touchId != 0)
                            {
                                if (location.Id == touchId)
                                {
                                    onClick(this, new TouchEventArgs(location.Position, location.Id));
                                }
                            }

                            if (touchId == 0 || location.Id == touchId)
                                onReleased(this, new TouchEventArgs(location.Position, location.Id));

                        }
                        else
                        {
                            // A held touch lifted outside the rectangle raises Released without
                            // Clicked, so its handler can undo the pressed look.
                            if (touchId != 0)
                            {
                                if (location.Id == touchId)
                                {
                                    onReleased(this, new TouchEventArgs(location.Position, location.Id));
                                }
                            }
                        }

                        // Runs for every processed release location, whether or not it hit this
                        // control.
                        refUI.ResetAllControls();

                        break;
                    }

                    case TouchLocationState.Pressed:
                    {
                        if (Pressed == null && Clicked == null)
                            break;

                        if (rect.Contains(new Point((int)location.Position.X, (int)location.Position.Y)))
                        {
                            onPushed(this, new TouchEventArgs(location.Position, location.Id));
                        }

                        break;
                    }

                    case TouchLocationState.Moved:
                    {
                        if (Moved == null)
                            break;

                        if (rect.Contains(new Point((int)location.Position.X, (int)location.Position.Y)))
                        {
                            onMoved(this, new TouchEventArgs(location.Position, location.Id));
                        }

                        break;
                    }
                }

            }
        }
        
        private void updateRects(){
            // The hit rectangle is the scaled texture at the position, truncated to whole pixels:
            // a 64x32 texture at scale 1.5 placed at (10.7, 20) gives (10, 20, 96, 48).
            rect = new Rectangle((int)position.X, (int)position.Y, (int)(texture.Width*scale), (int)(texture.Height*scale));
            rect_full = new Rectangle(0, 0, texture.Width, texture.Height);
        }
        
        public virtual void drawControl(SpriteBatch spritebatch){

            if (visible){
                // Draws the whole texture through rect_full, scaled about its top-left corner.
                spritebatch.Draw(texture, position, rect_full, color,
                    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }
        }
    }
}
