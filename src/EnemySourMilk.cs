/*
 * Defines a patrolling enemy that walks along a platform and stops and turns when the next tile is
 * a wall or a drop, or when it bumps into an object. It also kills the player on a deep enough
 * side hit. Update reads the collision flag that HandleEntityCollisions sets, so an object contact
 * on one frame starts the pause-and-turn on a later Update. The wait timer splits each Update into
 * three cases: counting down while idle, starting a wait, or walking.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace BananaSplit
{
    class EnemySourMilk : Enemy
    {

        /// <summary>
        /// Size must be set before Initialise, which cuts the animation frames from it; Reset then
        /// places the enemy.
        /// </summary>
        public EnemySourMilk(Level level, Vector2 position)
        {
            this.level = level;

            enemyType = EnemyType.SourMilk;
            entityType = EntityType.Enemy;

            size.X = 64;
            size.Y = 64;

            Initialise();
            Reset(position);

        }

        public override void Initialise()
        {
            // Idle and walk loop; the death animation plays once.
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilk/MilkIdle"), (int)size.X, (int)size.Y, 0.1f, true);
            moveAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilk/MilkWalk"), (int)size.X, (int)size.Y, 0.1f, true);
            dieAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/SourMilk/MilkDeath"), (int)size.X, (int)size.Y, 0.1f, false);

            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Leading edge of the body in the facing direction; Width / 2 is integer division done
            // before the multiply, so a width of 41 gives 20.
            float posx = Position.X + localBounds.Width / 2 * faceDirection;

            // tileX is shifted back by faceDirection and the checks below add it again, so they
            // test the column holding the leading edge. E.g. with 32-pixel tiles, Position.X 100,
            // width 40, facing right: posx 120, floor(120/32) = 3, tileX = 2, tested column 3.
            int tileX = (int)Math.Floor(posx / level.GetTileSize().X) - faceDirection;
            int tileY = (int)Math.Floor(Position.Y / level.GetTileSize().Y);

            if (waitTime > 0)
            {
                //Wait a certain amount of time before moving left or right
                waitTime = Math.Max(0, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Turning happens only as the timer runs out, and clearing collision here lets the
                // enemy walk off instead of starting another wait from the old contact.
                if (waitTime <= 0)
                {
                    faceDirection = -faceDirection; // Point the other way
                    collision = false;
                }
            }
            else if (level.GetCollision(tileX + faceDirection, tileY - 1) || !level.GetCollision(tileX + faceDirection, tileY) || collision) // Walk off in other direction if about to hit a wall / fall off ledge / collided with object
            {
                animManager.PlayAnimation(idleAnimation);
                waitTime = MaxWaitTime; // So long before turning around
            }
            else
            {

                animManager.PlayAnimation(moveAnimation);

                // velocity.X is already scaled by deltaTime, so it is a per-frame displacement and
                // is added to position as it is.
                velocity.X = faceDirection * MoveSpeed * deltaTime;

                position = position + velocity;
            }

            base.Update(gameTime);

        }

        public override void Die()
        {
            // The returned cue is kept in deathSound before the base class handles the rest of
            // dying.
            deathSound = SoundManager.instance.PlaySound("MilkSquash");
            base.Die();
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
                        // Only a side contact kills: the overlap must be taller than it is wide
                        // and more than 20 pixels wide, so a shallow brush or an overlap wider
                        // than it is tall does not.
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, p.BoundingRectangle);
                        //If collided with player
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            //If there is collision on the x-axis, kill player
                            if ((absDepthY > absDepthX) && (absDepthX) > 20)
                            {
                                p.Die();
                            }
                        }

                        // Stored whether or not the two touched.
                        previousBottom = bounds.Bottom;
                    }
                    break;

                //Check for collision with Object
                case EntityType.Object:
                    {
                        //For Objects
                        Object o = (Object)other;
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, o.BoundingRectangle);

                        //If collided with object
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            //If there is collision on the x-axis, stop moving
                            if ((absDepthY > absDepthX))
                            {
                                // Raising collision makes a later Update pause and turn; the enemy
                                // itself is moved back out along X by the overlap, and the object
                                // is told to stop.
                                collision = true;
                                //Move back (so dont intersect the rectangles)
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                o.stopMoving = true;
                                bounds = BoundingRectangle;
                            }
                            else
                            {
                                // An overlap wider than it is tall clears the flag, so only side
                                // contacts with objects cause a turn.
                                collision = false;
                            }
                        }

                    }
                    break;
            }
        }
    }
}
