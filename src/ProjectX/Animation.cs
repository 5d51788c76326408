/*
 * Holds one sprite-sheet animation: a texture strip of square frames laid left to right, the
 * seconds each frame stays on screen, and whether playback wraps. AnimationPlayer reads these
 * values to step through frames and cut them out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ProjectX
{
    class Animation
    {
        Texture2D texture;
        float frameTime;
        bool isLooping;

        public Texture2D Texture { get { return texture; } }

        public float FrameTime
        {
            get { return frameTime; }
            set { frameTime = value; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
        }

        /// <summary>
        /// Frames are counted by how many frame widths fit across the texture, so a 256 by 32 strip
        /// gives 8.
        /// </summary>
        public int FrameCount
        {
            get { return Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            get { return Texture.Height; }
        }

        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
