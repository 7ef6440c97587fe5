/*
 * A stationary rotor hazard with a looping 96x30 animation. It reacts only to the player, killing
 * the player when the overlap is deep on both axes. Update and Draw simply defer to Hazard.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class HazardRotor : Hazard
    {
        public HazardRotor(Level level, Vector2 position)
        {
            // level is set before Initialise because the animation is loaded through
            // level.Content.
            this.level = level;
            hazardType = HazardType.Rotor;
            size.X = 96;
            size.Y = 30;
            Initialise();
            this.Reset(position);
        }

        public override void Initialise()
        {
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Rotor/Rotor"), (int)size.X, (int)size.Y, 0.1f, true);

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
            Rectangle bounds = this.BoundingRectangle;
            switch (other.EntityType)
            {
                case EntityType.Player:
                    Player player = (Player)other;

                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                    if (depth != Vector2.Zero)
                    {
                        float absoluteDepthX = Math.Abs(depth.X);
                        float absoluteDepthY = Math.Abs(depth.Y);

                        // Grazes up to 10 horizontally or 20 vertically are forgiven, so touching
                        // the sprite's edge is not fatal.
                        if (absoluteDepthX > 10 && absoluteDepthY > 20)
                        {
                            // Both axes must pass: depth (12, 25) kills, but (12, 15) or (8, 25)
                            // does not.
                            player.Die();
                        }
                    }
                    previousBottom = bounds.Bottom;
                    break;
                // Enemies, objects and any other entity types pass through the rotor unaffected.
                default:
                    break;
            }
        }
    }
}
