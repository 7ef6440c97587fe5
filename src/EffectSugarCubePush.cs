/*
 * A particle emitter that, while switched on, spawns particles at the position it is given on each
 * update. ToggleEffect sets both the on flag and the horizontal velocity given to new particles.
 * Existing particles are advanced on every update, whether or not the effect is on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    public class EffectSugarCubePush : Effect
    {
        private Texture2D particleTex;

        private float particleLife;
        private float direction;
        private bool on;
        Vector2 velocity;
        Color colour;
        System.Random r = new System.Random();

        public EffectSugarCubePush(Texture2D tex) : base()
        {
            particleTex = tex;
            particleLife = 0.5f;
            velocity = new Vector2(0, -1);
            colour = Color.White;
        }

        public void ToggleEffect(bool toggle, float dir)
        {
            on = toggle;
            direction = dir;
        }

        public override void Update(GameTime gameTime, Vector2 pos)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Particles already alive are advanced before new ones are spawned, so a particle
            // spawned this frame first moves next frame.
            particleManager.Update(gameTime, pos);
            if (on)
            {
                // The integer counter is compared against a float, so the count rounds up. With
                // emissionRate 100 and 0.016 s elapsed, i < 1.6 spawns 2 particles.
                for (int i = 0; i < emissionRate * elapsed; ++i)
                {
                    //This makes it so x direction only matters for direction
                    velocity.X = direction;

                    // NextDouble gives values in [0, 1), so Y falls in [-1, 0), which is upward in
                    // screen coordinates.
                    velocity.Y = (float)r.NextDouble() - 1;
                    if (velocity.Y > 0.2f)
                    {
                        velocity.Y = 0.2f;
                    }

                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, colour);
                }
            }
            base.Update(gameTime, pos);
        }
    }
}
