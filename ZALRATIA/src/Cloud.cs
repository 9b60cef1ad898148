/*
 * Drifts one decorative cloud across the screen, and on leaving the right side re-rolls its
 * texture, size and height from a shared Random before restarting off the left edge.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    class Cloud
    {
        int yPos;
        int speed = 1;
        int currentCloud;
        float scaling = 1f;
        Texture2D[] clouds;
        Vector2 cloudPos;
        Random random;

        public Cloud(Texture2D[] cloudT,Random randoms)
        {
            random = randoms;
            clouds = cloudT;
            yPos = random.Next(20, 500);
            // Next(3, 10) yields 3 to 9, so the scale lies between 0.3 and 0.9.
            scaling = random.Next(3, 10)/10f; 
            speed = random.Next(1, 8);
            currentCloud = random.Next(0, 1);
            cloudPos = new Vector2(-500, 0);
            cloudPos.Y = random.Next(0, 300);
            // Next(0, 2) picks texture 0 or 1.
            currentCloud = random.Next(0, 2);
        }
        public void DrawCloud(GameTime gt, SpriteBatch spriteBatch)
        { 
            // The cloud moves one pixel per draw call; once it passes x 1280 it is re-rolled and
            // restarted at x -500.
            if (cloudPos.X <= 1280)
            {
                cloudPos.X += 1;
            }
            else
            {
                scaling = random.Next(3, 10)/10f;
                speed = random.Next(1, 4);
                currentCloud = random.Next(0, 2);
                cloudPos.Y = random.Next(0, 300);
                cloudPos.X = -500;
            }
            // The source rectangle covers the whole texture.
            spriteBatch.Draw(clouds[currentCloud], cloudPos, new Rectangle(0,0,clouds[currentCloud].Bounds.Width,clouds[currentCloud].Bounds.Height), Color.White, 0, new Vector2(0, 0), scaling, SpriteEffects.None, 0);
        }
    }
}
