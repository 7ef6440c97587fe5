/*
 * A patrolling milk enemy that walks in its facing direction and turns around at obstacles. In
 * front of it, it looks for a solid tile at body height, a missing floor tile, or a flagged object
 * collision. On any of these it idles for MaxWaitTime, then reverses direction. Contact with the
 * player beyond small depths kills the player, and objects that overlap it push it back and are
 * told to stop.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace BananaSplit
{
    class EnemySourMilkSpecial : Enemy
    {
        public EnemySourMilkSpecial(Level level, Vector2 position)
        {
            this.level = level;
            enemyType = EnemyType.SourMilkSpecial;
            entityType = EntityType.Enemy;
            size.X = 64;
            size.Y = 64;
            Initialise();
            this.Reset(position);
        }
        public override void Initialise()
        {
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilkSpecial/MilkRedIdle"), (int)size.X, (int)size.Y, 0.1f, true);
            moveAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilkSpecial/MilkRedWalk"), (int)size.X, (int)size.Y, 0.1f, true);
            dieAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilkSpecial/MilkRedDeath"), (int)size.X, (int)size.Y, 0.1f, false);
            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //obstacle management
            float enemyMidPos = Position.X + (localBounds.Width / 2) * faceDirection;
            int tileX = (int)Math.Floor(enemyMidPos / this.level.GetTileSize().X) - faceDirection;
            int tileY = (int)Math.Floor(Position.Y / this.level.GetTileSize().Y);


            #region WaitTimer
            // While the timer is running the enemy stands still. The turn happens on the update
            // where the timer reaches zero.
            if (waitTime > 0)
            {
                // Math.Max clamps the timer at zero so it never goes negative and the turn branch
                // runs exactly once.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0)
                {
                    faceDirection = -faceDirection;
                    // Clearing collision here stops the same object contact from starting a new
                    // pause right after the turn.
                    collision = false;
                }

            }
            #endregion WaitTimer
            else
            {
                // Row tileY is treated as the floor ahead and row tileY-1 as the space it would
                // walk into. A wall, a drop or an object contact all start the same idle-and-turn
                // pause.
                if (this.Level.GetCollision(tileX + faceDirection, tileY - 1) 
                    || !this.Level.GetCollision(tileX + faceDirection, tileY)
                    || collision)
                {
                    animManager.PlayAnimation(idleAnimation);
                    // If the new direction is also blocked, the next pass finds the obstacle
                    // again, so the enemy keeps pausing and turning on the spot.
                    waitTime = MaxWaitTime;

                } //end if obstacle in front of him

                else
                {
                    animManager.PlayAnimation(moveAnimation);
                    // Velocity is this frame's displacement and is added directly to position.
                    velocity.X = faceDirection * MoveSpeed * elapsed;
                    position += velocity;
                }
            }
            base.Update(gameTime);
        }

        public override void Die()
        {
            deathSound = SoundManager.instance.PlaySound("MilkSquash");
            base.Die();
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
                        //dies when hit
                        if (absoluteDepthX > 20 || absoluteDepthY > 10)
                        {
                            player.Die();
                        }
                    }
                    previousBottom = bounds.Bottom;
                    break;
                case EntityType.Object:

                    Object obj = (Object)other;

                    Vector2 objDepth = RectangleExtensions.GetIntersectionDepth(bounds, obj.BoundingRectangle);
                    if (objDepth != Vector2.Zero)
                    {
                        float absoluteDepthX = Math.Abs(objDepth.X);
                        float absoluteDepthY = Math.Abs(objDepth.Y);
                        // Same object handling as the muffin: it is moved back along X by the
                        // horizontal depth, and the object is told to stop moving.
                        if (absoluteDepthY > absoluteDepthX)
                        {
                            collision = true;
                            this.Position = new Vector2(Position.X + objDepth.X, Position.Y);
                            obj.stopMoving = true;

                            bounds = BoundingRectangle;
                        }
                        else { collision = false; }
                    }
                    break;
            }
        }
    }
}
