/*
 * A level exit gate that shows a closed portcullis until the player overlaps it deeply enough. On
 * that contact it latches hasHitExit, switches to the open animation on later updates and calls
 * player.EndLevel. Horizontal velocity is zeroed after every update so the gate does not drift
 * sideways.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class ObjectExit : Object
    {
        /// <summary>
        /// Once this is true, HandleEntityCollisions does nothing, so EndLevel is called only once
        /// for this gate.
        /// </summary>
        private bool hasHitExit = false;
        /// <summary>
        /// Set together with hasHitExit; from then on every Update plays the opening animation.
        /// </summary>
        private bool openGate;
        
        //Level exit animations
        private Animation move;

        public bool HasHitExit
        {
            get { return hasHitExit; }
        }
        
        public ObjectExit(Level level, Vector2 position)
        {
            this.level = level;
            objectType = ObjectType.Exit;

            size.X = 66;
            size.Y = 93;
            Initialise();
            this.Reset(position);
        }

        public override void Initialise()
        {
            //level exit animation
            idle = new Animation(this.Level.Content.Load<Texture2D>("Sprites/Exit/PortcullisClosed"), 66,93, 0.1f, false);
            move = new Animation(this.Level.Content.Load<Texture2D>("Sprites/Exit/PortcullisOpen"), 66,93, 0.1f, false);
            animManager.PlayAnimation(idle);
            this.Velocity = Vector2.Zero;

            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            if (openGate)
            {
                animManager.PlayAnimation(move);
            }
            base.Update(gameTime);
            // Cleared after the base update, so no horizontal velocity carries into the next
            // frame; vertical velocity is left to the base class.
            velocity.X = 0;
        }
        
        // Called when the player touched the exit sign at the end of the map
        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            if (!HasHitExit)
            {
                Rectangle bounds = this.BoundingRectangle;
                switch (other.EntityType)
                {
                    case EntityType.Player:
                        Player player = (Player)other;

                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);

                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // The player must be well inside the 66x93 gate: the horizontal depth
                            // must exceed 45 and the vertical depth must be at least 87. For
                            // example, depth (50, 90) triggers and (40, 90) does not.
                            if (absDepthX > 45 && absDepthY >= 87)
                            {
                                hasHitExit = true;
                                openGate = true;
                                player.EndLevel();
                            }
                        }
                        previousBottom = bounds.Bottom;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
