/*
 * Pairs a sprite with a Farseer physics body, and keeps the sprite's centre as its drawing origin.
 * One constructor makes a 2 by 2 body with density 1 and leaves its type and position unset. The
 * other makes a 0.5 by 0.5 dynamic body at a given position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using LevelLib;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;

namespace ZALRATIA
{
    class Human
    {
        public Vector2 Origin;
        public Texture2D Texture;

        public Body humanPhysics;

        public Human(Texture2D sprite, World world)
        {
            Texture = sprite;
            // Float division keeps half pixels: a 33 by 20 sprite gives an origin of (16.5, 10).
            Origin = new Vector2(sprite.Width / 2f, sprite.Height / 2f);
            // The body type and position stay at the factory defaults.
            humanPhysics = BodyFactory.CreateRectangle(world, 2, 2, 1);

        }

        public Human(Texture2D sprite, World world, Vector2 position)
        {
            Texture = sprite;
            Origin = new Vector2(sprite.Width / 2f, sprite.Height / 2f);
            humanPhysics = BodyFactory.CreateRectangle(world, 0.5f, 0.5f, 1);
            // Dynamic, so the world simulation moves this body.
            humanPhysics.BodyType = BodyType.Dynamic;
            humanPhysics.Position = position;
        }

        /// <summary>
        /// Sets the position of the physics body
        /// </summary>
        protected void SetPosition(Vector2 newPos)
        {
            // Moves only the body. The sprite follows it only if the draw code reads the body's
            // position.
            humanPhysics.Position = newPos;
        }
    }
}
