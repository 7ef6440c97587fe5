/*
 * Defines a stationary knife hazard, a 32 by 90 sprite with one looping animation, that kills the
 * player on contact; Update and Draw only defer to the Hazard base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class HazardKnife : Hazard
    {
        public HazardKnife(Level level, Vector2 position)
        {
            this.level = level;

            hazardType = HazardType.Knife;

            size.X = 32;
            size.Y = 90;

            // size must be set before Initialise, which cuts the animation frames from it.
            Initialise();
            Reset(position);

        }

        public override void Initialise()
        {
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Knives/Knife"), (int)size.X, (int)size.Y, 0.1f, true);

            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = BoundingRectangle;

            switch (other.EntityType)
            {
                case EntityType.Player:
                    {
                        //For Player
                        Player p = (Player)other;
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, p.BoundingRectangle);
                        //If collided with player
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            //If there is collision on the x-axis, kill player
                            if (absDepthX > 10)
                            {
                                // Any overlap more than 10 pixels wide kills, from any side; the Y
                                // depth is computed but not used.
                                p.Die();
                            }
                        }

                        // Updated on every player check, touching or not.
                        previousBottom = bounds.Bottom;
                    }
                    break;
            }
        }
    }
}
