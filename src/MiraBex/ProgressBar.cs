/*
 * Draws a container texture and, over it, a cropped part of a bar texture sized by progress over
 * MaxValue. Values come in through Progress, which rejects anything outside MinValue..MaxValue.
 * drawControl clamps again, can ease a separate smoothed position toward the target on each draw,
 * and crops horizontally or vertically. Its touch handlers are empty, so input causes no change of
 * its own.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MiraBex{
    public class ProgressBar : control{
        private bool horizontal;
        private float maxValue;
        private float minValue;
        private float progress;
        private float progressPositionSmooth;
        private bool smooth;
        private bool smoothAccel;
        private float smoothAccelSteps;
        private float smoothSpeed;
        private Texture2D barTex { get; set; }
        private Texture2D containerTex { get; set; }

        public bool Horizontal
        {
            get{ return horizontal; }
            set{ horizontal = value; }
        }
        public float MaxValue
        {
            get{ return maxValue; }
            set{ maxValue = value; }
        }
        public float MinValue
        {
            get{ return minValue; }
            set{ minValue = value; }
        }
        public float Progress
        {
            get { return progress; }
            // Moving the smoothed position too makes a change show at once. Easing in drawControl
            // only runs while the two differ, as after construction, where the smoothed position
            // starts at 0 and the target at pos.
            set { 
                if(value >= minValue && value <= maxValue)
                {
                    progress = value;
                    progressPositionSmooth = value;
                }
            }
        }
        public bool Smooth
        {
            get{ return smooth; }
            set{ smooth = value; }
        }
        public bool SmoothAccel
        {
            get{ return smoothAccel; }
            set{ smoothAccel = value; }
        }
        public float SmoothAccelSteps{
            get{ return smoothAccelSteps; }
            set{
                // Rejects zero and negatives because this value divides the remaining gap on every
                // eased draw.
                if(value>0)
                    smoothAccelSteps = value;
            }
        }
        public float SmoothSpeed
        {
            get{ return smoothSpeed; }
            set{ smoothSpeed = value; }
        }

        public ProgressBar(Vector2 newPosition, Texture2D containerT, Texture2D barT, Color newColor, float newAlpha, float newScale, float minVal, float maxVal, float pos)
            : base(newPosition, containerT, newColor, newAlpha, newScale)
        {
            horizontal = true;
            smoothAccelSteps = 10;
            smoothSpeed = 1;

            minValue = minVal;
            maxValue = maxVal;
            progress = pos;

            containerTex = containerT;
            barTex = barT;

            // The empty handlers make the events non-null, so control.update still tracks touches
            // on the bar and runs the form reset on release.
            Moved += new MovedEventHandler(progressBarMoved);
            Pressed += new PressedEventHandler(progressBarPressed);
            Released += new ReleasedEventHandler(progressBarReleased);
            Clicked += new ProgressBar.ClickedEventHandler(progressBarClicked);

        }
        

        public void progressBarClicked(object sender, TouchEventArgs e)
        {
        }
        public void progressBarMoved(object sender, TouchEventArgs e)
        {
        }

        public void progressBarPressed(object sender, TouchEventArgs e)
        {
        }

        public void progressBarReleased(object sender, TouchEventArgs e)
        {
        }

        public override void drawControl(SpriteBatch spritebatch)
        {
            base.drawControl(spritebatch);

            // The lower clamp here is 0, not minValue.
            if(progress > maxValue) {
                progress = maxValue;
            }
            else if(progress < 0){
                progress = 0;
            }

            float progressPosition;

            if (smooth)
            {
            
                if(smoothAccel){
                        if(progressPositionSmooth < progress){
                            // Moves a fixed fraction of the remaining gap per draw: a gap of 50
                            // with 10 steps moves 5, then 4.5, then 4.05, slowing as it closes.
                            progressPositionSmooth += Math.Abs(progress - progressPositionSmooth)/smoothAccelSteps;
                        }
                            
                        if(progressPositionSmooth > progress){
                            progressPositionSmooth -= Math.Abs(progress - progressPositionSmooth)/smoothAccelSteps;
                        }
                }
                    else{
                        if(progressPositionSmooth < progress){
                            // Steps by smoothSpeed units per draw call, so the pace follows the
                            // frame rate.
                            progressPositionSmooth += smoothSpeed;
                        }
                            
                        if(progressPositionSmooth > progress){
                            progressPositionSmooth -= smoothSpeed;
                        }
                    }
                    progressPosition = progressPositionSmooth;
            }
            else
            {
                progressPosition = progress;
            }
                
            // BoundingBox is the container texture's full rectangle at the origin, so the crop is
            // in container pixels: width 200, progress 30 and maxValue 60 give a 100-pixel width.
            Rectangle rect = this.BoundingBox;
            
            // With maxValue 0 or below, the ratio is skipped and the whole rectangle is used.
            if (maxValue > 0){
                if (horizontal){
                    rect.Width = (int)(rect.Width * progressPosition / maxValue);
                 }
                else{
                    rect.Height = (int)(rect.Height * progressPosition / maxValue);
                }
            }
            
            // The rectangle is the source area read from barTex, so the bar is cut from its left
            // or top edge and drawn at the container's position and scale.
            spritebatch.Draw(barTex, Position, rect, Color, 0, Vector2.Zero, Scale, SpriteEffects.None, 0);
        }
    }
}
