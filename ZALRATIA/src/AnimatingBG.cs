/*
 * Empty class with a constructor that does nothing; it holds no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    class AnimatingBG
    {
        public AnimatingBG()
        {
           
        }
    }
}
