/*
 * Drives a rolling crumpet enemy that chases the player when the player is near. Update checks
 * whether the player is within 150 pixels vertically and 300 horizontally and sets a unit
 * direction. It cancels that direction at a blocking tile ahead or after a sugar cube touch, picks
 * the roll or idle animation, and turns the direction into a move of 200 pixels per second.
 * HandleEntityCollisions kills the player on a deep side overlap and, on a sugar cube side
 * contact, pushes the crumpet out and sets the cube's stopMoving flag. Draw flips and spins the
 * sprite from the velocity and rotation left by Update.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    class EnemyCrumpet : Enemy
    {
        /// <summary>
        /// Spin angle in degrees passed to the animation draw; it steps 5 per frame while rolling
        /// and wraps between 0 and 360.
        /// </summary>
        float rotation;

        public EnemyCrumpet(Level level, Vector2 position, int direction)
        {
            this.level = level;
            enemyType = EnemyType.Crumpet;
            entityType = EntityType.Enemy;
            size.X = 64;
            size.Y = 64;
            faceDirection = direction;
            rotation = 0;
            // The animations are loaded before Reset is given the start position.
            Initialise();
            Reset(position);
        }
        public override void Initialise()
        {
            // All three animations use 64 by 64 frames at 0.1 seconds each; only the death
            // animation plays once instead of looping.
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Crumpet/CrumpetIdle"), (int)size.X, (int)size.Y, 0.1f, true);
            moveAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Crumpet/CrumpetRoll"), (int)size.X, (int)size.Y, 0.1f, true);
            dieAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Crumpet/CrumpetDeath"), (int)size.X, (int)size.Y, 0.1f, false);
            base.Initialise();
        }
        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Kept so that, if the crumpet ends the frame not moving, any spin added earlier in
            // the frame can be put back.
            float rot = rotation;

            // Front edge: half the bounds width ahead of position, in the facing direction.
            float circX = this.position.X + this.localBounds.Width / 2 * this.faceDirection;
            // Subtracting faceDirection here and adding it back in the tile test gives the front
            // edge's column when the direction is unchanged. With 64-pixel tiles and circX 200,
            // floor gives column 3 and tileX is 2. If the direction flips to -1 this frame, the
            // test reads column 1.
            int tileX = (int)Math.Floor(circX / this.level.GetTileSize().X) - this.faceDirection;
            int tileY = (int)Math.Floor(this.position.Y / this.level.GetTileSize().Y);

            float playerX = this.Level.GetPlayerPosition().X;
            float playerY = this.Level.GetPlayerPosition().Y;

            // The player must be at most 150 pixels above or below position.Y.
            if ((this.position.Y - 150 < playerY && playerY <= this.position.Y) ||
                (this.position.Y + 150 > playerY && playerY >= this.position.Y))
            {
                // Within 300 pixels to the right; a player exactly at position.X matches neither
                // side, so the crumpet stays put.
                if (this.position.X + 300 > playerX && playerX > this.position.X)
                {
                    this.velocity.X = 1;
                    // Spin is counted per frame, not per second, so the crumpet turns faster at
                    // higher frame rates.
                    this.rotation += 5;
                    if (rotation >= 360)
                        rotation = 0;
                    faceDirection = 1;
                }
                else if (this.position.X - 300 < playerX && playerX < this.position.X)
                {
                    this.velocity.X = -1;
                    this.rotation -= 5;
                    if (rotation <= 0)
                        rotation = 360;
                    faceDirection = -1;
                }
                else
                {
                    this.velocity.X = 0;
                }
            }
            else
            {
                this.velocity.X = 0;
            }

            // Stops when the column ahead has a solid tile one row above, or has no solid tile in
            // position's own row.
            if (this.Level.GetCollision(tileX + faceDirection, tileY - 1) || !this.Level.GetCollision(tileX + faceDirection, tileY))
            {
                this.velocity.X = 0;
            }

            // Set by a sugar cube touch in HandleEntityCollisions; it stops the crumpet for this
            // frame and is then cleared, as the milks clear it when their wait ends.
            if (collision)
            {
                velocity.X = 0;
                collision = false;
            }

            if (this.Velocity.X != 0)
            {
                animManager.PlayAnimation(moveAnimation);
            }
            else
            {
                animManager.PlayAnimation(idleAnimation);
                // Undoes this frame's spin when a wall, a missing tile or a sugar cube cancelled
                // the move.
                rotation = rot;
            }

            // After this line, velocity.X holds pixels for this frame rather than a direction: 1 ×
            // 1/60 s × 200 is about 3.3 pixels. Draw only reads its sign.
            this.velocity.X = this.velocity.X * seconds * 200;

            this.position.X += this.velocity.X;

            base.Update(gameTime);
        }

        public override void Die()
        {
            // The returned sound handle is kept in deathSound, and rotation is zeroed so the death
            // animation is drawn upright.
            deathSound = SoundManager.instance.PlaySound("CrumpetSquash");
            rotation = 0;
            base.Die();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A zero velocity leaves flip as it was, so an idle crumpet keeps facing its last
            // direction; the unflipped art faces left.
            if (Velocity.X < 0)
            {
                flip = SpriteEffects.None;
            }
            else if (Velocity.X > 0)
            {
                flip = SpriteEffects.FlipHorizontally;

            }
            animManager.Draw(gameTime, spriteBatch, Position, flip, rotation);
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = BoundingRectangle;

            switch (other.EntityType)
            {
                //Check collision with the player
                case EntityType.Player:
                    {
                        Player player = (Player)other;
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // Kills only when the overlap is deeper vertically than horizontally
                            // and more than 20 pixels wide: a depth of (25, -30) kills, but (15,
                            // -30) does not.
                            if (absDepthY > absDepthX && absDepthX > 20f)
                            {
                                player.Die();
                            }
                        }
                        previousBottom = bounds.Bottom;
                    }
                    break;
                case EntityType.Object:
                    {
                        Object obj = (Object)other;
                        if (obj.GetObjectType() == ObjectType.SugarCube)
                        {
                            Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, obj.BoundingRectangle);
                            if (depth != Vector2.Zero)
                            {
                                float absDepthX = Math.Abs(depth.X);
                                float absDepthY = Math.Abs(depth.Y);
                                // A side contact pushes the crumpet out by the horizontal depth,
                                // stops the cube and refreshes bounds; any other overlap clears
                                // the flag.
                                if (absDepthY > absDepthX)
                                {
                                    collision = true;
                                    Position = new Vector2(Position.X + depth.X, Position.Y);
                                    obj.stopMoving = true;
                                    bounds = BoundingRectangle;
                                }
                                else
                                    collision = false;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
