/*
 * Keeps named animations for one entity and drives a single AnimationPlayer with whichever one was
 * last chosen. Entities register animations once, then call PlayAnimation and Draw each frame;
 * Draw advances and renders the current frame. The origin, frame index and last-frame queries
 * return neutral values until something is playing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ProjectX
{
    class AnimationManager
    {
        private Dictionary<string, Animation> animations;
        /// <summary>
        /// AnimationPlayer is a struct kept in this field, so calls on it update the field in
        /// place; its Animation stays null until PlayAnimation finds a known name.
        /// </summary>
        private AnimationPlayer animationplayer;

        public AnimationManager()
        {
            animations = new Dictionary<string, Animation>();
        }
        public void AddAnimation(string name, Texture2D texture, float frametime, bool islooping)
        {
            // A repeated name is ignored, so the first registration wins and later textures or
            // timings are dropped.
            if (!animations.ContainsKey(name))
                animations.Add(name, new Animation(texture, frametime, islooping));
        }
        /// <summary>
        /// Returns 0 for an unknown name, so callers that size bounds from it get an empty box.
        /// </summary>
        public int AnimationWidth(string name)
        {
            int width = 0;
            if (animations.ContainsKey(name))
                width = animations[name].FrameWidth;
            return width;
        }
        public Vector2 Origin
        {
            get
            {
                Vector2 origin = Vector2.Zero;
                if (animationplayer.Animation != null)
                    origin = animationplayer.Origin;
                return origin;
            }
        }
        public int FrameIndex
        {
            get
            {
                int index = 0;
                if (animationplayer.Animation != null)
                    index = animationplayer.FrameIndex;
                return index;
            }
        }
        /// <summary>
        /// True once the player reaches the last frame index; for a 4-frame animation that is index
        /// 3.
        /// </summary>
        public bool EndOfFrame()
        {
            bool endofframe = false;
            if (animationplayer.Animation != null)
            {
                endofframe = animationplayer.FrameIndex >= animationplayer.Animation.FrameCount - 1;
            }
            return endofframe;
        }
        public void PlayAnimation(string name)
        {
            if (animations.ContainsKey(name))
            {
                animationplayer.PlayAnimation(animations[name]);
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            if (animationplayer.Animation != null)
            {
                animationplayer.Draw(gameTime, spriteBatch, position, spriteEffects, Color.White, 0.0f);
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color, float layerdepth)
        {
            if (animationplayer.Animation != null)
            {
                animationplayer.Draw(gameTime, spriteBatch, position, spriteEffects, color, layerdepth);
            }
        }
    }
}
