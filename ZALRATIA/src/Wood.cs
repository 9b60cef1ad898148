/*
 * Declares a type whose only member is an empty parameterless constructor, so creating one just
 * allocates the object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LevelLib;
namespace ZALRATIA
{
    class Wood
    {
        public Wood()
        { 
        }
    }
}
