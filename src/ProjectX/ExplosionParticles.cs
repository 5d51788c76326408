/*
 * Spawns a burst of red particles at one point and animates them until each expires. The
 * constructor fixes the particle count and the lifetime range. Each Update moves the particles by
 * their velocity, grows them on a shared timer and removes the ones whose age passes a limit.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectX
{
    public class ExplosionParticle
    {
        public List<ParticleNew> particles = new List<ParticleNew>();
        Random rand = new Random();

        public int spread = 800;
        public int minSpread = 400;
        public int numberPerTouch = 20;
        public Texture2D particle;

        int sizeTimer;
        int sizeTimerInterval = 110;

        float x;
        float y;

        List<ParticleNew> toBeRemoved = new List<ParticleNew>();

        Color[] colors = new Color[]{Color.Red};

        public ExplosionParticle(Vector2 location, int numbers, int minspread, int maxspread)
        {
            this.minSpread = minspread;
            this.spread = maxspread;

            this.numberPerTouch = numbers;
            // The loop runs numberPerTouch + 1 times, so a count of 20 yields 21 particles.
            for (int i = 0; i <= numberPerTouch; i++)
            {
                x = RandomSpeed();
                y = RandomSpeed();

                particles.Add(new ParticleNew(location, new Vector2(x, y), colors[rand.Next(0, colors.Length)]));
            }
        }

        private float RandomSpeed()
        {
            int temp = rand.Next(0, 2);

            // Speed per axis is in [0, 10) pixels per update, with a coin-flip sign chosen
            // separately for each axis.
            float value = (float)rand.NextDouble() * 10;
            if (temp > 0)
            {
                value = value * -1;
            }

            return value;
        }

        public void Update(GameTime gameTime)
        {
            sizeTimer += gameTime.ElapsedGameTime.Milliseconds;

            foreach (ParticleNew particle in particles)
            {

                if (sizeTimer > sizeTimerInterval)                
                        particle.size++;
                
                particle.position += particle.velocity;
                particle.activeTime += gameTime.ElapsedGameTime.Milliseconds;
                // The limit is drawn again on every update, so a particle's lifetime is not fixed;
                // it is removed on the first frame its age beats a fresh sample from [minSpread,
                // spread).
                if (particle.activeTime > rand.Next(minSpread, spread))
                    toBeRemoved.Add(particle);
            }

            if (sizeTimer > sizeTimerInterval)
                sizeTimer = 0;


            // Removal is deferred to this list because the particles list cannot change while the
            // foreach above enumerates it.
            foreach (ParticleNew p in toBeRemoved)
                particles.Remove(p);

            toBeRemoved.Clear();
        }
    }

    public class ParticleNew
    {
        public Vector2 position;

        public Vector2 velocity;
        public int size = 3;
        public int activeTime;
        public bool isVisable;
        public Color color;

        public ParticleNew(Vector2 pos, Vector2 velocity, Color color)
        {
            this.color = color;
            position = pos;
            this.velocity = velocity;

        }
    }
}
