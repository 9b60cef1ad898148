/*
 * Records which EffectType an effect uses, set once in the constructor and kept in a private
 * field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ZALRATIA
{
    class ParticleEffects
    {
        EffectType effectType;
        AnimatedSprite poof;

        public ParticleEffects(EffectType effect)
        {
            effectType = effect;
        }
    }
}
