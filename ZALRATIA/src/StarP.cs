using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    /// <summary>
    /// Star sparkles rising from EmitterPos while it emits, by StarPS's rules: each lives two
    /// seconds, rises at 50 to 100 pixels a second, drifts -50 to 50 sideways, and has a random
    /// size of 10 to 49 pixels and a random colour. After Stop the last ones finish.
    /// </summary>
    class StarP
    {
        class Sparkle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public float Age;
            public int Size;
            public Color Color;
        }

        const float Lifetime = 2f;
        const float PerSecond = 20f;

        SpriteBatch spriteBatch;
        Texture2D texture;
        List<Sparkle> sparkles = new List<Sparkle>();
        Random random = new Random();
        bool emitting = true;
        float toEmit;

        public Vector2 EmitterPos;

        public StarP(ContentManager content, SpriteBatch spriteBatch, Vector2 emitterPosition)
        {
            this.spriteBatch = spriteBatch;
            texture = content.Load<Texture2D>("UI/star");
            EmitterPos = emitterPosition;
        }

        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (emitting)
            {
                for (toEmit += seconds * PerSecond; toEmit >= 1; toEmit--)
                {
                    sparkles.Add(new Sparkle
                    {
                        Position = EmitterPos,
                        Velocity = new Vector2(random.Next(-50, 51), -random.Next(50, 101)),
                        Size = random.Next(10, 50),
                        Color = new Color(random.Next(256), random.Next(256), random.Next(256)),
                    });
                }
            }

            foreach (Sparkle sparkle in sparkles)
            {
                sparkle.Age += seconds;
                sparkle.Position += sparkle.Velocity * seconds;
            }
            sparkles.RemoveAll(sparkle => sparkle.Age >= Lifetime);
        }

        /// <summary>
        /// Draws inside the caller's Begin and End.
        /// </summary>
        public void Draw()
        {
            foreach (Sparkle sparkle in sparkles)
            {
                Rectangle area = new Rectangle((int)sparkle.Position.X - sparkle.Size / 2, (int)sparkle.Position.Y - sparkle.Size / 2, sparkle.Size, sparkle.Size);
                spriteBatch.Draw(texture, area, sparkle.Color);
            }
        }

        public void Stop()
        {
            emitting = false;
        }
    }
}
