/*
 * A banana pickup that the player collects by overlapping it. The constructor loads its animation
 * and places it. On the first contact with the player it credits the profile, marks itself
 * collected, starts the player's pickup effect and plays a sound. From then on it is no longer
 * drawn.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    class ObjectBananaPickup : Object
    {
        bool collected;

        public ObjectBananaPickup(Level level, Vector2 position)
        {
            this.level = level;
            objectType = ObjectType.Banana;
            size.X = 32;
            size.Y = 60;
            Initialise();
            Reset(position);
        }

        public override void Initialise()
        {
            idle = new Animation(level.Content.Load<Texture2D>("Sprites/Pickups/Banana1"), 24, 60, 0.1f, true);
            animManager.PlayAnimation(idle);

            Velocity = new Vector2(0, 0);
            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Horizontal velocity is cleared after the base update, so no sideways speed carries
            // into the next frame.
            velocity.X = 0;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!collected)
            {
                animManager.Draw(gameTime, spriteBatch, position, SpriteEffects.None, 0.0f);
            }
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = this.BoundingRectangle;

            switch (other.EntityType)
            {
                case EntityType.Player:
                    Player player = (Player)other;
                    // Determine collision depth (with direction) and magnitude.
                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                    // Overlap lasts many frames, so the collected flag keeps one banana from being
                    // counted more than once.
                    if (depth != Vector2.Zero && !collected)
                    {
                        PlayerProfile.instance.CollectBanana();
                        collected = true;
                        player.PickupBanana();
                        deathSound = SoundManager.instance.PlaySound("BananaPickup");
                    }

                    // Save the new bounds bottom.
                    previousBottom = bounds.Bottom;
                    break;
            }
        }
    }
}
