/*
 * Plays a strip animation: PlayAnimation picks an Animation and rewinds it, and each Draw advances
 * the frame by the elapsed time before drawing it, so frames progress only while Draw is called.
 * Because this is a struct, its methods must be called on the stored field itself, since calling
 * them on a copy advances only the copy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace BananaSplit
{
    struct AnimationManager
    {
        Animation animation;

        int frameIndex;

        float time;

        public Animation Animation
        {
            get
            {
                return animation;
            }
        }

        public int FrameIndex { get { return frameIndex; } }

        public Vector2 Origin { get { return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight); } }

        public Vector2 Center { get { return new Vector2(Animation.FrameWidth / 2f, Animation.FrameHeight / 2f); } }

        public void PlayAnimation(Animation animation)
        {
            // Returning early for the same animation means calling this every frame does not
            // restart it.
            if (Animation == animation) { return; }
            this.animation = animation;
            frameIndex = 0;
            this.time = 0;
        }

        public bool HasAnimationFinished()
        {
            // True once the current frame is the last one, for example frame 3 of a 4-frame
            // animation.
            if ((frameIndex + 1) >= animation.FrameCount) { return true; }
            return false;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, float rot)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The loop catches up on long frames: with FrameTime 0.1 and 0.25 s accumulated, two
            // frames advance and 0.05 s carries over.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // Non-looping animations hold on their last frame.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Frames sit side by side in the texture, so frame 2 of a 64-wide strip starts at x =
            // 128.
            Rectangle source = new Rectangle(FrameIndex * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);
            float rotation = MathHelper.ToRadians(rot);

            // Lifting position by half the frame height and drawing around Center puts position at
            // the frame's bottom middle; rot is given in degrees.
            spriteBatch.Draw(Animation.Texture, position - new Vector2(0, Animation.FrameHeight / 2f), source, Color.White, rotation, Center, 1.0f, spriteEffects, 0.0f);
        }
    }
}
