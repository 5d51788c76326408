/*
 * Advances and draws one Animation, cutting square frames from its texture. Draw both adds elapsed
 * time and renders, so frames only advance while the animation is being drawn.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ProjectX
{
    struct AnimationPlayer
    {
        Animation animation;
        int frameIndex;
        float time;

        public Animation Animation { get { return animation; } }
        public int FrameIndex { get { return frameIndex; } }

        public Vector2 Origin
        {
            // The origin is the middle of the frame's bottom edge, so the position passed to Draw
            // marks that point.
            get { return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight); }
        }

        public void PlayAnimation(Animation animation)
        {
            // Choosing the animation already playing does nothing, so calling this every frame
            // does not restart it.
            if (Animation == animation)
                return;

            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
            SpriteEffects spriteEffects, Color color, float layerdepth)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Several frames can pass in one call: with FrameTime 0.1 and 0.25 s collected, two
            // frames advance and 0.05 s carries over. A looping animation wraps index 3 of 4
            // frames to 0; otherwise it holds at 3.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                if (Animation.IsLooping)
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                else
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
            }

            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Height,
                0, Animation.Texture.Height, Animation.Texture.Height);

            spriteBatch.Draw(animation.Texture, position, source, color, 0.0f, Origin, 1.0f, spriteEffects, layerdepth);
        }
    }
}
