/*
 * Emits white particles from a given point while fire is switched on. Particles already spawned
 * keep updating and fading after it is switched off, because the manager is updated every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public class EffectIceMachineFire : Effect
    {
        Texture2D particleTex;
        Color colour = Color.White;
        float particleLife;
        Vector2 velocity;
        bool fire;

        System.Random r = new System.Random();

        public EffectIceMachineFire(Texture2D tex)
        {
            particleTex = tex;

            this.particleLife = 1f;
            this.velocity = new Vector2(0f, 2f);
        }

        public void ToggleFire(bool tog)
        {
            fire = tog;
        }

        public override void Update(GameTime gameTime, Vector2 pos)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            particleManager.Update(gameTime, pos);

            if (fire == true)
            {
                // Spawns about emissionRate particles per second, with fractions rounding up per
                // frame. At 120 and a 1/60 s frame the loop runs while i < 2, giving 2 particles;
                // at 100 it runs while i < 1.67, which also gives 2.
                for (int i = 0; i < emissionRate * elapsed; i++)
                {
                    // Each particle gets a random sideways speed in [-1, 1) and a fixed Y speed of
                    // 2.
                    velocity.X = (float)r.NextDouble() * 2 - 1;
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0f, colour);
                }
            }

            base.Update(gameTime, pos);
        }

    } //end class
}
