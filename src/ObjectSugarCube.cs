/*
 * A pushable sugar cube. A grounded, non-jumping player pressing against its side moves it 1.5
 * pixels per collision check in the direction the player moves, playing a push sound and a
 * particle trail behind it. Enemies hit side-on are killed; a vertical hit stops the cube from
 * being pushed again. When it rests on another cube it is put back to its pre-update position.
 * Update runs the effect, saves oldPos, then switches the effect off again, so particles keep
 * coming only while the collision handler keeps turning them on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class ObjectSugarCube : Object
    {
        private EffectSugarCubePush pushEffect;
        /// <summary>
        /// Cleared at the start of every HandleEntityCollisions call, so it holds the result of the
        /// most recent call.
        /// </summary>
        private bool isOnCube = false;
        /// <summary>
        /// Position before the base update, used to undo that movement when the cube is resting on
        /// another cube.
        /// </summary>
        private Vector2 oldPos;
        /// <summary>
        /// Offset from the cube's position where push particles spawn; it is set on the side
        /// opposite the push direction.
        /// </summary>
        private Vector2 effectPos = Vector2.Zero;
        /// <summary>
        /// Kept so a push does not restart the sound while it is still playing, and so it can be
        /// stopped when contact ends.
        /// </summary>
        private Cue pushSound;

        public ObjectSugarCube(Level level, Vector2 position)
        {
            this.level = level;
            objectType = ObjectType.SugarCube;
            size.X = 64;
            size.Y = 60;
            Initialise();
            this.Reset(position);
        }
        public override void Initialise()
        {
            this.idle = new Animation(this.Level.Content.Load<Texture2D>("Sprites/SugarCube/Sugar"), 64,60, 0.1f, false);
            this.Velocity = Vector2.Zero;
            Texture2D particleTex = this.Level.Content.Load<Texture2D>("Sprites/Particles/Particle2");
            pushEffect = new EffectSugarCubePush(particleTex);
            pushEffect.Initialise(1.00f);

            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            //Update effect
            pushEffect.Update(gameTime, position + effectPos);

            oldPos = position;
            this.isColliding = false;
            // Resting on another cube, the base update starts from zero velocity, so that update
            // cannot move the cube away.
            if (isOnCube)
            {
                velocity.Y = 0;
                velocity.X = 0;
            }
            base.Update(gameTime);
            // Any horizontal movement comes only from the direct position changes in the collision
            // handler, never from carried velocity.
            velocity.X = 0;
            pushEffect.ToggleEffect(false, 1.0f);
        }


        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The trail is hidden while the cube sits on another cube.
            if (!isOnCube)
            {
                pushEffect.Render(gameTime, spriteBatch);
            }
            base.Draw(gameTime, spriteBatch);
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = this.BoundingRectangle;
            isOnCube = false;
            switch (other.EntityType)
            {
                case EntityType.Player:
                    // stopMoving is set here on a vertical enemy hit and by the enemies' own
                    // object handling; while it is set, the player cannot push the cube.
                    if (!stopMoving)
                    {
                        Player player = (Player)other;

                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // The push needs side contact (vertical depth greater than horizontal)
                            // and a player who is on the ground, not on an object, and not jumping
                            // in this or the previous frame.
                            if (absDepthY > absDepthX && !player.IsOnObject && player.IsOnGround && !player.isJumping && !player.wasJumping)
                            {
                                // At one check per frame and 60 frames per second, 1.5 pixels per
                                // check moves the cube about 90 pixels per second.
                                if (player.Velocity.X < 0)
                                {
                                    
                                    //Play sound
                                    if (pushSound != null)
                                    {
                                        // A new cue is started only after the previous one has
                                        // finished, so sounds never stack.
                                        if (pushSound.IsStopped)
                                        {
                                            pushSound = SoundManager.instance.PlaySound("BlockPush");
                                        }
                                    }
                                    else
                                    {
                                        pushSound = SoundManager.instance.PlaySound("BlockPush");
                                    }
                                    
                                    //Activate push effect
                                    pushEffect.ToggleEffect(true, 0.3f);
                                    effectPos = new Vector2(16, -8);
                                    position.X += -1.5f;
                                }
                                else if (player.Velocity.X > 0)
                                {
                                    //Play sound
                                    if (pushSound != null)
                                    {
                                        if (pushSound.IsStopped)
                                        {
                                            pushSound = SoundManager.instance.PlaySound("BlockPush");
                                        }
                                    }
                                    else
                                    {
                                        pushSound = SoundManager.instance.PlaySound("BlockPush");
                                    }
                                    
                                    //Activate push effect
                                    pushEffect.ToggleEffect(true, -0.3f);
                                    effectPos = new Vector2(-32, -8);
                                    position.X += 1.5f;
                                }
                                else
                                {
                                    // A player standing still against the cube shifts it by the
                                    // horizontal depth instead of the fixed push step.
                                    position.X += depth.X;
                                }
                            }
                        }
                        else
                        {
                            //Stop sound
                            if (pushSound != null)
                            {
                                SoundManager.instance.StopSound(pushSound);
                            }
                        }

                        previousBottom = bounds.Bottom;
                    }
                    break;

                case EntityType.Enemy:
                    Enemy enemy = (Enemy)other;
                    Vector2 enemyDepth = RectangleExtensions.GetIntersectionDepth(bounds, enemy.BoundingRectangle);
                    if (enemyDepth != Vector2.Zero)
                    {
                        float absDepthX = Math.Abs(enemyDepth.X);
                        float absDepthY = Math.Abs(enemyDepth.Y);
                        // Depth (20, 4) kills the enemy; (4, 20) sets stopMoving; (3, 4) does
                        // neither, because the vertical depth is not above 5.
                        if (absDepthY < absDepthX)
                        {
                            // kill
                            enemy.Die();

                        }
                        else if (absDepthY > absDepthX && absDepthY > 5)
                        {
                            //count as hit
                            stopMoving = true;
                        }
                    }

                    previousBottom = bounds.Bottom;
                    break;

                case EntityType.Object:
                    Object obj = (Object)other;

                    // Only other sugar cubes are handled; every other object passes through.
                    if (obj.GetObjectType() == ObjectType.SugarCube)
                    {
                        #region Sugar cube collision

                        Rectangle objBounds = obj.BoundingRectangle;
                        Vector2 cubeDepth = RectangleExtensions.GetIntersectionDepth(bounds, objBounds);
                        if (cubeDepth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(cubeDepth.X);
                            float absDepthY = Math.Abs(cubeDepth.Y);
                            if (absDepthY < absDepthX)
                            {
                                // previousBottom is this cube's bottom from the previous check.
                                // Above the other cube's top, it counts as resting on it, so the
                                // cube is put back to oldPos and stopped.
                                if (previousBottom > objBounds.Top)
                                {
                                    isOnCube = true;
                                    this.isColliding = true;
                                }

                                if (isOnCube)
                                {
                                    position = oldPos;
                                    velocity = Vector2.Zero;
                                    bounds = BoundingRectangle;
                                }
                            }
                            else
                            {
                                // A side contact between cubes only zeroes velocity; the cubes are
                                // not separated here.
                                velocity = Vector2.Zero;
                                this.isColliding = true;
                                bounds = BoundingRectangle;
                            }
                        }

                        // Stored for the resting test in the next cube-to-cube check.
                        previousBottom = bounds.Bottom;

                        #endregion

                    }
                    break;
                case EntityType.Hazard:
                    break;
                default:
                    break;
            }
        }
    }
}
