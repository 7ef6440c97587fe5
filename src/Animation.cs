using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    /// <summary>
    /// A class of Animations
    /// </summary>
    class Animation
    {
        /// <summary>
        /// Sprite-sheet animation: frames lie side by side in one row of the texture.
        /// </summary>
        Texture2D texture;
        float frameTime;
        bool isLooping;
        int frameWidth;
        int frameHeight;

        public Texture2D Texture { get { return texture; } }
        public float FrameTime { get { return frameTime; } }
        public bool IsLooping { get { return isLooping; } }
        /// <summary>
        /// Whole frames across the sheet; a 640-wide sheet with 64-wide frames gives 10, and any
        /// leftover width is ignored.
        /// </summary>
        public int FrameCount { get { return Texture.Width / FrameWidth; } }
        public int FrameWidth { get { return frameWidth; } }
        public int FrameHeight { get { return frameHeight; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="texture">The Animation Texture</param>
        /// <param name="frameW">Width of Animation Frame</param>
        /// <param name="frameH">Height of Animation Frame</param>
        /// <param name="frameTime">Time of each Animation Frame</param>
        /// <param name="isLooping">Does it loop</param>
        public Animation(Texture2D texture, int frameW, int frameH, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            frameWidth = frameW;
            frameHeight = frameH;
        }
    }
}
