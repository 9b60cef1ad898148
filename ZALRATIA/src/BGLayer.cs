/*
 * Draws a level's scenery as tiled layers with parallax against a 2D camera, using textures named
 * in a comma-separated string. The constructor loads the textures and records where the camera
 * starts. Each Draw measures how far the camera has moved since then, reads its zoom, and queues
 * the layers into a sprite batch that the caller has already begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LevelLib;
namespace ZALRATIA
{
    partial class BGLayer
    {
        Texture2D mainBG, runningElement, sand, plants,grass;
        public float scale;
        Texture2D movingElement;
        public float camx, camy;
        Camera2D camera;
        float[] mover;


        /// <summary>
        /// lvlDetails needs at least four comma-separated names, or the indexing below throws; the
        /// first name plus ME also names the moving-element asset.
        /// </summary>
        public BGLayer(string lvlDetails, ContentManager content, SpriteBatch sb, Camera2D cam)
        {
            spriteBatch = sb;
            camera = cam;
            string[] bgStrings = lvlDetails.Split(',');
            mainBG = content.Load<Texture2D>("BG/" + bgStrings[0]);
            scale = 1;
            sand = content.Load<Texture2D>("BG/" + bgStrings[1]);
            plants = content.Load<Texture2D>("BG/" + bgStrings[2]);
            grass = content.Load<Texture2D>("BG/" + bgStrings[3]);
            movingElement = content.Load<Texture2D>("BG/" + bgStrings[0] + "ME");
            mover = new float[3];
            // These are never updated later, so Draw measures every shift from the camera's
            // position at construction.
            camx = camera.Position.X;
            camy = camera.Position.Y;
        }

        public void Draw(GameTime gameTime)
        {
            float camShiftX = camx - camera.Position.X;
            float camShiftY = camy - camera.Position.Y;
            scale = camera.Zoom;
            for (int i = 0; i < 10; i++)
            {
                // The main background shifts by half the camera offset for parallax. For example,
                // a camera 200 pixels right of its start gives camShiftX -200, which shifts the
                // layer by 100.
                spriteBatch.Draw(mainBG, new Vector2((-1560 - scale * 1000 - camShiftX / 2) + (i) * mainBG.Bounds.Width, -1020), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);                        
            }
            for (int i = 0; i < 4; i++)
            {
                spriteBatch.Draw(grass, new Vector2(-700 + (i) * 300, 410), Color.White);
            }

            // Integer division with an inclusive loop: a 512-pixel tile gives 3000/512 = 5, so six
            // tiles span x -1500 to 1572.
            int numberOfSand = (3000 / sand.Bounds.Width);
            for (int i = 0; i <= numberOfSand; i++)
            {
              spriteBatch.Draw(sand, new Vector2(i * sand.Bounds.Width-1500, 477), Color.White);
            }

            for (int i = 0; i < 10; i++)
            {
                // At zoom 1 the plant row starts at x -2500 and y 580, then moves by camShiftY/3.5
                // as the camera moves vertically.
                spriteBatch.Draw(plants, new Vector2(-3500 + scale * 1000 + i * plants.Bounds.Width, 570 + camShiftY / 3.5f + (scale * scale) * 10), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            }
        }
    }
}
