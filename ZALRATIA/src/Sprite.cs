using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ZALRATIA
{
    /// <summary>
    /// Texture plus draw origin and source rectangle. An all-zero Rect means no rectangle was
    /// given.
    /// </summary>
    public struct Sprite
    {
        public Vector2 Origin;
        public Rectangle Rect;
        public Texture2D Texture;

        /// <summary>
        /// The origin is kept exactly as passed.
        /// </summary>
        public Sprite(Texture2D texture, Vector2 origin)
        {
            Texture = texture;
            Origin = origin;
            Rect = new Rectangle(0, 0, 0, 0);
        }
        //this is the creator of the Sprite struct which we use throughout the game for textures with 
        //standard origins (in the center) and no particular rectangle attached to them (zero height and width)
        public Sprite(Texture2D sprite)
        {
            Texture = sprite;
            // Reads the texture size, so the texture must not be null.
            Origin = new Vector2(sprite.Width / 2f, sprite.Height / 2f);
            Rect = new Rectangle(0, 0, 0, 0);
        }

        public Sprite(Texture2D tex, Rectangle rect)
        {
            Texture = tex;
            Origin = new Vector2(tex.Width / 2f, tex.Height / 2f);
            Rect = rect;
        }
        
    }


}
