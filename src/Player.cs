/*
 * The player character reads gamepad input, runs its own movement physics and tile collision,
 * reacts to enemies, sugar cubes and triggers, and drives its animations and two particle effects.
 * The entity collision handler sets flags for bouncing, pushing, standing on an object and
 * standing on a trigger. Update reads these through GetInput, ApplyPhysics, DoJump and DoBounce,
 * then clears them at its end, so they must be set again before each Update. Holding B runs a
 * timed reset that freezes movement and finally raises the profile's needReset. After Die,
 * UpdateDying takes over and charges a life or ends the game once three seconds have passed.
 */
#region Using Statements

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BananaSplit
{
    /// <summary>
    /// Our fearless adventurer!
    /// </summary>
    class Player : Entity
    {
        #region Fields

        /// <summary>
        /// Example with a 1/60 s frame and the d-pad held: each step adds 14000/60 ≈ 233 px/s, then
        /// multiplies by the drag factor. Ground speed therefore settles where v = (v + 233) ×
        /// 0.48, about 215 px/s, and air speed where v = (v + 233) × 0.55, about 285 px/s.
        /// </summary>
        const float MoveAcceleration = 14000.0f;
        const float MaxMoveSpeed = 2000.0f;
        const float GroundDragFactor = 0.48f;
        const float AirDragFactor = 0.55f;

        /// <summary>
        /// Jump and bounce speed follow -1200 × (1 - (t / max)^0.3) for jump time t. With t = 1/60
        /// s and max 0.35 that gives about -719 px/s, falling to 0 at t = max.
        /// </summary>
        const float MaxJumpTime = 0.35f;
        /// <summary>
        /// The double bounce stretches the same curve over 3 s and scales it by 1.3, giving about
        /// -1231 px/s at t = 1/60 s.
        /// </summary>
        const float MaxDoubleBounceTime = 3.0f;
        const float JumpLaunchVelocity = -1200.0f;
        const float JumpControlPower = 0.30f;

        /// <summary>
        /// Seconds before a dying player costs a life. It is also the hold time after which the B
        /// reset raises needReset.
        /// </summary>
        protected const float TimeToShowDying = 3.0f;

        InputState inputState;
        bool hasFinishedLevel = false;

        // Animations
        Animation idleAnimation;
        Animation moveAnimation;
        Animation jumpAnimation;
        Animation dieAnimation;
        Animation celebrationAnimation;
        Animation pushAnimation;
        Animation resetAnimation;
        Animation vanishAnimation;
        AnimationManager animManager;

        /// <summary>
        /// isJumping comes from IsPadButtonHit(A) and is cleared at the end of every Update.
        /// wasJumping holds the previous step's value, so DoJump can tell a fresh press from a
        /// continuing one.
        /// </summary>
        public bool isJumping;
        public bool wasJumping;
        /// <summary>
        /// Set by stomping an enemy in HandleEntityCollisions and cleared at the end of Update.
        /// </summary>
        public bool isBouncing = false;
        public bool isDoubleBouncing = false;
        public bool wasBouncing = false;
        /// <summary>
        /// Time into the current jump or bounce; zero means none is under way. DoJump and DoBounce
        /// share it.
        /// </summary>
        float jumpTime;

        bool isOnGround;
        bool isOnObject;

        EffectLand landEffect;
        EffectPickupBanana pickupEffect;

        /// <summary>
        /// Raised when a physics step changes Y or the first jump starts. It is cleared when the
        /// land effect fires, so the effect plays once per landing.
        /// </summary>
        bool inAir = false;
        /// <summary>
        /// Set when the player lands on a sugar cube. Later entity checks in the same frame are
        /// then skipped and cannot clear isOnObject; Update clears it.
        /// </summary>
        bool isColliding = false;

        public int faceDirection;

        public bool isPushing = false;
        bool freezeMovement = false;
        /// <summary>
        /// The first jump arms this flag and the air jump spends it, allowing one extra jump. Any
        /// grounded frame without a jump or reset disarms it again.
        /// </summary>
        bool enableDoubleJump = false;

        protected float deathTime;
        float movement;
        float previousBottom;
        float resetTimer = 0.0f;

        bool resetting = false;
        bool hasReset = false;
        /// <summary>
        /// Set by overlapping a trigger object. While it is set, B neither starts nor cancels a
        /// reset.
        /// </summary>
        bool onTrigger = false;
        /// <summary>
        /// Starts each frame true and is cleared when the tile scan meets any tile that is not
        /// solid.
        /// </summary>
        bool tileCollision = true;

        Cue resetSound = null;
        bool playedResetSound = false;

        #endregion

        #region Properties

        public Rectangle BoundingRectangle
        {
            get
            {
                // The box is Position minus the animation origin, rounded, plus localBounds'
                // offset, with localBounds' width and height. Pushing widens it to 73.
                int left = (int)Math.Round(Position.X - animManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - animManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public bool IsOnGround
        {
            get { return isOnGround; }
        }


        public bool IsOnObject
        {
            get { return isOnObject; }
        }



        #endregion

        #region Initialization

        /// <summary>
        /// Constructors a new player.
        /// </summary>
        public Player(Level level, Vector2 position,int dir)
        {
            this.level = level;
            entityType = EntityType.Player;

            size.X = 38;
            size.Y = 90;
            faceDirection = dir;
            
            inputState = InputState.instance;

            // The animations must be built before Reset, because Reset plays the idle one.
            Initialise();
            Reset(position);
        }



        /// <summary>
        /// Loads the player sprite sheet and sounds.
        /// </summary>
        public void Initialise()
        {
            // The frame size of most animations, and the size of localBounds.
            int width = (int)size.X;
            int height = (int)size.Y;
            // Load animated textures.
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerIdle"), width, height, 0.1f, true);
            moveAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerWalk"), width, height, 0.1f, true);
            // The jump, push and death frames are wider than the 38-pixel body, at 54, 75 and 90
            // pixels.
            jumpAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerJump"), 54, height, 0.1f, false);
            celebrationAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerCelebration"), width, height, 0.1f, false);
            pushAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerPush"), 75, height, 0.1f, true);
            dieAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerDeath"), 90, height, 0.1f, false);

            resetAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerReset"), width, height, 0.1f, false);
            vanishAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Player/PlayerTeleport"), width, height, 0.1f, false);
            localBounds = new Rectangle((int)position.X, (int)position.Y, width, height);

            // Initialise effect
            landEffect = new EffectLand(level.Content.Load<Texture2D>("Sprites/Particles/Particle2"));
            landEffect.Initialise(50.0f);
            pickupEffect = new EffectPickupBanana(level.Content.Load<Texture2D>("Sprites/Particles/Particle"));
            pickupEffect.Initialise(50.0f);
        }



        /// <summary>
        /// Resets the player to life.
        /// </summary>
        /// <param name="position">The position to come to life at.</param>
        public void Reset(Vector2 position)
        {
            resetTimer = 0.0f;
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
            dying = false;
            deathTime = 0.0f;
            animManager.PlayAnimation(idleAnimation);
        }

        #endregion

        #region Update

        /// <summary>
        /// Handles input, performs physics, and animates the player sprite.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            double elapsed = gameTime.ElapsedGameTime.TotalSeconds;

            // After EndLevel, input and physics stop and only the celebration plays. When it
            // finishes, the flag is cleared so the level is ended just once.
            if (hasFinishedLevel)
            {
                animManager.PlayAnimation(celebrationAnimation);
                if (animManager.HasAnimationFinished())
                {
                    hasFinishedLevel = false;
                    Level.EndLevel();
                }
            }
            else
            {

                // Standing on a trigger turns off the B-hold reset. The collision pass sets onTrigger
                // while the player overlaps a trigger, and it is cleared with the per-frame flags.
                if (!onTrigger)
                {
                    // B must stay held: resetting is raised on each frame B is down and cleared at
                    // the end of the reset block below.
                    if (inputState.IsPadButtonDown(PadButtons.B))
                    {
                        resetting = true;
                    }
                    else
                    {
                        // Letting go of B cancels the reset entirely: the sound stops, movement is
                        // unfrozen and the timer returns to zero, so the next hold starts over.
                        playedResetSound = false;

                        if (resetSound != null)
                        {
                            SoundManager.instance.StopSound(resetSound);
                        }
                        Freeze(false);
                        resetTimer = 0;
                    }
                }

                // Lets HandleEntityCollisions run again after a frame in which it stopped at a
                // sugar cube.
                isColliding = false;

                GetInput();


                // Standing on a cube drops any fall speed built up so far, so gravity does not
                // pile up while the cube holds the player up.
                if (IsOnObject)
                {
                    velocity.Y = 0;
                }

                ApplyPhysics(gameTime);

                // A velocity of exactly zero keeps the last facing.
                if (Velocity.X > 0)
                {
                    faceDirection = 1;// Setting up directions for walking animation to animite in the right direction
                }
                else if (Velocity.X < 0)
                {
                    faceDirection = -1;
                }

                if (IsAlive && (IsOnGround || IsOnObject))
                {
                    if (!isJumping)
                    {
                        if (!resetting)
                        {
                            // Speeds up to 0.02 px/s count as standing still.
                            if ((Math.Abs(Velocity.X) - 0.02f) > 0)
                            {
                                if (isPushing)
                                {
                                    // The push sprite is 75 pixels wide, so the box widens to 73
                                    // while pushing and returns to the body width otherwise.
                                    localBounds.Width = 73;
                                    animManager.PlayAnimation(pushAnimation);
                                }
                                else
                                {
                                    localBounds.Width = (int)size.X;
                                    animManager.PlayAnimation(moveAnimation);
                                }
                            }
                            else
                            {
                                localBounds.Width = (int)size.X;
                                animManager.PlayAnimation(idleAnimation);

                            }

                            enableDoubleJump = false;
                        }

                    }
                }
                // tileCollision is still true only when every tile the box covered in the scan was
                // solid. In that case the profile's needReset is raised.
                if (tileCollision)
                {
                    PlayerProfile.instance.needReset = true;
                }
                
                if (resetting)
                {

                    // The reset sound starts once per hold; playedResetSound is cleared when B is
                    // released.
                    if(!playedResetSound)
                    {
                        resetSound = SoundManager.instance.PlaySound("Reset");
                        playedResetSound = true;

                    }

                    Freeze(true);
                    resetTimer += (float)elapsed;
                    // At 60 frames a second, the reset animation shows for the first 144 frames of
                    // holding (2.4 s), then the vanish animation plays. needReset is raised once
                    // the timer passes 3 s.
                    if (resetTimer < 2.4f)
                    {
                        animManager.PlayAnimation(resetAnimation);

                    }
                    else
                    {
                        animManager.PlayAnimation(vanishAnimation);

                    }

                    if (resetTimer > TimeToShowDying)
                    {
                        PlayerProfile.instance.needReset = true;
                        animManager.PlayAnimation(vanishAnimation);

                    }
                    resetting = false;
                }

                // These per-frame flags from input and collisions are cleared, so each must be set
                // again before the next Update.
                movement = 0;

                isJumping = false;
                isBouncing = false;
                isDoubleBouncing = false;
                isPushing = false;
                tileCollision = true;
                onTrigger = false;
            }

            // Both effects follow the player at fixed offsets, even during the celebration.
            landEffect.Update(gameTime, position + new Vector2(-8, 0));
            pickupEffect.Update(gameTime, position + new Vector2(-12, -60));
        }

        public void UpdateDying(GameTime gameTime)
        {
            // Physics keeps running while dying, so the body still falls and meets tiles, but
            // input is not read.
            ApplyPhysics(gameTime);
            deathTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // When LoseLife returns true the level is reset, and hasReset stops that from
            // repeating. Otherwise GameOver is called.
            if (deathTime >= TimeToShowDying && !hasReset)
            {
                if (PlayerProfile.instance.LoseLife())
                {
                    PlayerProfile.instance.ResetLevel();
                    hasReset = true;
                }
                else
                {
                    PlayerProfile.instance.GameOver();
                }

            }

            landEffect.Update(gameTime, position + new Vector2(-8, 0));
            pickupEffect.Update(gameTime, position + new Vector2(-12, -60));


        }

        public void Die()
        {
            deathSound = SoundManager.instance.PlaySound("BananaDeath");
            animManager.PlayAnimation(dieAnimation);
            Dying = true;
        }

        /// <summary>
        /// While frozen, GetInput does nothing, so movement and isJumping stay at the zero and
        /// false that Update leaves them.
        /// </summary>
        public void Freeze(bool state)
        {
            freezeMovement = state;
        }
        public void EndLevel()
        {
            hasFinishedLevel = true;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the animated player.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The land effect is drawn before the sprite and the pickup effect after it, so they
            // appear behind and in front of the player.
            landEffect.Render(gameTime, spriteBatch);
            // Values other than 1 and -1 keep the previous flip.
            if (faceDirection == 1)
            {
                flip = SpriteEffects.None;
            }
            else if (faceDirection == -1)
            {
                flip = SpriteEffects.FlipHorizontally;
            }

            animManager.Draw(gameTime, spriteBatch, Position, flip, 0.0f);
            pickupEffect.Render(gameTime, spriteBatch);
        }
        #endregion

        #region Particle Effects

        /// <summary>
        /// Toggles the pickup effect.
        /// </summary>
        public void PickupBanana()
        {
            pickupEffect.ToggleEffect(true);
        }

        #endregion

        #region	Methods

        private void GetInput()
        {
            if (freezeMovement == false)
            {

                // The stick is ignored below half deflection, and the d-pad overrides it with full
                // speed either way.
                movement = inputState.GetAnalogueStick(PadButtons.LeftStick).X;

                if (Math.Abs(movement) < 0.5)
                    movement = 0;

                if (inputState.IsPadButtonDown(PadButtons.DPadLeft))
                    movement = -1.0f;
                else if (inputState.IsPadButtonDown(PadButtons.DPadRight))
                    movement = 1.0f;

                isJumping = inputState.IsPadButtonHit(PadButtons.A);

            }
        }

        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The old position is kept so that an axis blocked by collision can be detected
            // afterwards.
            Vector2 previousPosition = Position;

            // Apply horizontal movement in a physically plausible way.
            velocity.X += movement * MoveAcceleration * elapsed;

            // Apply gravity, limited to the maximum fall speed.
            velocity.Y += GravityAcceleration * elapsed;
            if (velocity.Y > MaxFallSpeed)
                velocity.Y = MaxFallSpeed;

            // DoJump and DoBounce run after gravity and replace velocity.Y outright during a jump
            // or bounce.
            velocity.Y = DoJump(velocity.Y, gameTime);
            velocity.Y = DoBounce(velocity.Y, gameTime);

            // Apply pseudo-drag horizontally.
            if (IsOnGround || IsOnObject)
            {
                // Drag multiplies velocity once per step; see the constants for the top speeds
                // that result.
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }

            // Prevent the player from running faster than his top speed.
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);
            // Apply velocity.
            Position += velocity * elapsed;
            // Position snaps to whole pixels. At 60 frames a second, a horizontal speed under 30
            // px/s moves nothing and is then zeroed below.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // If the collision stopped us from moving, reset the velocity to zero.
            HandleTileCollisions();

            // An axis that ended where it started loses its speed, whether a tile blocked it or it
            // was too slow to cross a pixel.
            if (Position.X == previousPosition.X)
                velocity.X = 0;

            // An unchanged Y also clears fall speed while resting on ground, because the tile pass
            // pushed gravity's step back up.
            if (Position.Y == previousPosition.Y)
            {
               
                velocity.Y = 0;
            }
            else
            {
                inAir = true;
            }
        }

        /// <summary>
        /// Bounces the player upwards.
        /// </summary>
        /// <param name="velocityY"></param>
        private float DoBounce(float velocityY, GameTime gameTime)
        {
            // DoBounce never advances jumpTime, so a bounce launches at the curve's value for its
            // starting time. That is about -719 px/s for a jello stomp when the start is one 1/60
            // s frame.
            if (isBouncing && !isDoubleBouncing)
            {
                if (!wasBouncing || jumpTime > 0.0f)
                {
                    if (jumpTime == 0.0f)
                    {
                        jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    animManager.PlayAnimation(jumpAnimation);
                }


                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    jumpTime = 0.0f;
                }
                wasBouncing = isBouncing;
            }
            else if (isDoubleBouncing && !isBouncing)
            {
                if (!wasBouncing || jumpTime > 0.0f)
                {
                    if (jumpTime == 0.0f)
                    {
                        jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    animManager.PlayAnimation(jumpAnimation);
                }


                if (0.0f < jumpTime && jumpTime <= MaxDoubleBounceTime)
                {
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxDoubleBounceTime, JumpControlPower)) * 1.3f;
                }
                else
                {
                    jumpTime = 0.0f;
                }
                wasBouncing = isDoubleBouncing;
            }
            else
            {
                jumpTime = 0.0f;
            }

            // Once neither bounce flag is set, the next stomp counts as a fresh bounce.
            if (!isBouncing && !isDoubleBouncing)
            {
                wasBouncing = false;
            }
            return velocityY;
        }

        private float DoJump(float velocityY, GameTime gameTime)
        {


            // A first jump counts only from the ground or an object. It starts jumpTime, plays the
            // jump sound and arms the air jump. A press in the air without the air jump armed
            // launches nothing.
            if (isJumping && enableDoubleJump == false)
            {
                localBounds.Width = (int)size.X;

                if ((!wasJumping && (IsOnGround)) || (!wasJumping && IsOnObject) || (jumpTime > 0.0f))
                {
                    enableDoubleJump = true;

                    if (jumpTime == 0.0f)
                    {
                        SoundManager.instance.PlaySound("Jump");
                        inAir = true;
                    }
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    animManager.PlayAnimation(jumpAnimation);
                    
                }


                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // While isJumping stays set, jumpTime grows and the launch speed eases from
                    // about -719 px/s toward 0 at 0.35 s. Once isJumping is false, the else branch
                    // clears jumpTime.
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    jumpTime = 0.0f;
                }
            }
            else if (isJumping && enableDoubleJump)
            {
                // With the air jump armed, a fresh press or a jump already under way spends it and
                // follows the same curve.
                if (!wasJumping || jumpTime > 0.0f)
                {
                    enableDoubleJump = false;

                    if (jumpTime == 0.0f)
                    {
                        SoundManager.instance.PlaySound("Jump");
                    }
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    animManager.PlayAnimation(jumpAnimation);
                }


                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    jumpTime = 0.0f;
                }
            }
            else
            {
                jumpTime = 0.0f;
            }
            wasJumping = isJumping;
            return velocityY;
        }

        /// <summary>
        /// Detects and resolves all collisions between the player and his neighboring
        /// tiles. When a collision is detected, the player is pushed away along one
        /// axis to prevent overlapping. There is some special logic for the Y axis to
        /// handle platforms which behave differently depending on direction of movement.
        /// </summary>
        private void HandleTileCollisions()
        {
            // Get the player's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            // Example with 40-pixel tiles: a box from x 75 to 113 scans columns 1 and 2. A right
            // edge of exactly 120 still ends at column 2, because Right is exclusive.
            int leftTile = (int)Math.Floor((float)bounds.Left / Level.GetTileSize().X);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Level.GetTileSize().X) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Level.GetTileSize().Y);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Level.GetTileSize().Y) - 1;

            // Reset flag to search for ground collision.
            isOnGround = false;
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    bool collision = level.GetCollision(x, y);
                    if (collision == true)
                    {

                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX )
                            {
                                // If we crossed the top of a tile, we are on the ground.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    // Ground counts only when the last saved bottom was at or
                                    // above the tile's top, so running into a wall from the side
                                    // does not ground the player.
                                    isOnGround = true;
                                }
#region Tweaking
                                if ((collision || IsOnGround))
                                {
                                    // The land effect fires once on touchdown, and inAir stays
                                    // false until a later step changes Y.
                                    if (inAir && IsOnGround)
                                    {
                                        landEffect.ToggleEffect(true);
                                        inAir = false;
                                    }

                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    // Bounds are recomputed after each push, so later tiles in the
                                    // loop test the corrected position.
                                    bounds = BoundingRectangle;
                                }
#endregion
                            }
                            else
                            {
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                bounds = BoundingRectangle;

                            }
                        }

                    }
                    else
                    {
                        tileCollision = false;
                    }
                }
            }

            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Handles all collision responses with other entities.
        /// </summary>
        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            // Once isColliding is set by landing on a cube, further calls in the frame are
            // skipped, which keeps isOnObject true. Otherwise each call starts by clearing
            // isOnObject.
            if (!isColliding)
            {
                isOnObject = false;
                bool previouslyOnGround = false;
                Rectangle playerBounds = BoundingRectangle;

                switch (other.EntityType)
                {
                    // Hazards get no response here.
                    case EntityType.Hazard:
                        break;
                    case EntityType.Enemy:
                        Enemy enemy = (Enemy)other;

                        // Determine collision depth (with direction) and magnitude.
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(playerBounds, enemy.BoundingRectangle);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX)
                            {
                                // previousBottom already holds this frame's bottom, so the side is
                                // told by the depth: a stomp counts when the player is above the
                                // enemy (depth.Y < 0), and vertical overlap must be the shallow axis.
                                if (depth.Y < 0)
                                {
                                    previouslyOnGround = true;
                                }

                                // A stomp kills the enemy and bounces the player. The bouncy sour
                                // milk gives the higher double bounce, and the special sour milk
                                // gets no response from this method.
                                if (previouslyOnGround && enemy.EnemyType != EnemyType.SourMilkSpecial && enemy.EnemyType != EnemyType.SourMilkBouncy)
                                {
                                    inputState.SetRumble(0.2f, 1, 1);

                                    // Jello
                                    isBouncing = true;
                                    enemy.Die();
                                    playerBounds = BoundingRectangle;
                                }
                                else if (previouslyOnGround && enemy.EnemyType == EnemyType.SourMilkBouncy)
                                {
                                    inputState.SetRumble(0.2f, 1, 1);

                                    // Sour milk
                                    isDoubleBouncing = true;
                                    enemy.Die();
                                    playerBounds = BoundingRectangle;
                                }
                            }
                        }

                        // Save the new bounds bottom.
                        previousBottom = playerBounds.Bottom;
                        break;
                    case EntityType.Object:

                        Object obj = (Object)other;
                        if (obj.GetObjectType() == ObjectType.SugarCube)
                        {
                            // Cleared on every check against a cube, whether or not the two
                            // overlap.
                            obj.stopMoving = false;
                            // Determine collision depth (with direction) and magnitude.
                            Vector2 cubeDepth = RectangleExtensions.GetIntersectionDepth(playerBounds, obj.BoundingRectangle);

                            if (cubeDepth != Vector2.Zero)
                            {

                                float absDepthX = Math.Abs(cubeDepth.X);
                                float absDepthY = Math.Abs(cubeDepth.Y);

                                // Resolve the collision along the shallow axis.
                                if (absDepthY > absDepthX)
                                {
                                    // Side contact pushes the player out horizontally at most once
                                    // per frame, since isPushing stays set until Update clears it.
                                    if (!isPushing)
                                    {
                                        inputState.SetRumble(0.05f, 0.1f, 0.1f);
                                        isPushing = true;
                                        Position = new Vector2(Position.X + cubeDepth.X, Position.Y);
                                        playerBounds = BoundingRectangle;
                                    }
                                }
                                else
                                {
                                    // Vertical contact counts as standing on the cube when the
                                    // saved bottom lies below the cube's top edge. The player is
                                    // then moved out by the vertical depth.
                                    if (previousBottom > obj.BoundingRectangle.Top)
                                    {
                                        isOnObject = true;
                                        isColliding = true;
                                    }

                                    if (IsOnObject)
                                    {
                                        Position = new Vector2(Position.X, Position.Y + cubeDepth.Y);
                                        playerBounds = BoundingRectangle;
                                    }
                                }
                            }

                            // Save the new bounds bottom.
                            previousBottom = playerBounds.Bottom;
                        }
                        else if (obj.GetObjectType() == ObjectType.Trigger)
                        {
                            // Any overlap with a trigger sets onTrigger, which the next Update
                            // reads.
                            if (RectangleExtensions.GetIntersectionDepth(playerBounds, obj.BoundingRectangle) != Vector2.Zero)
                                onTrigger = true;
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
