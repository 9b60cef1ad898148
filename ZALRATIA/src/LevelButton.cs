/*
 * Draws one level-select tile: a normal or highlighted button image, then either the level number
 * with earned stars or a lock image. LoadContent must run before Draw, since it supplies every
 * texture and the font. Draw places tiles from the level number alone, in pages of 21 laid out as
 * three rows of seven, and then lets MenuEntry.Draw render the blank text.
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
    class LevelButton : MenuEntry
    {
        Texture2D button;
        Texture2D buttonOver;
        Texture2D star;
        Texture2D locked;
        SpriteFont numbers;
        int stars;

        public bool unlocked;
        public int lvl;

        ScoreManager sm;
        bool collected;

        /// <summary>
        /// The base text is a single space, so MenuEntry.Draw shows no visible label.
        /// </summary>
        public LevelButton(bool unlocked, int star ) : base(" ")
        {
            stars = star;
            this.unlocked = unlocked;
        }

        public void LoadContent(Texture2D starT, Texture2D buttonT, Texture2D buttonOverT, Texture2D lockedT, int level, SpriteFont numbersfont)
        {
            numbers = numbersfont;
            lvl = level;
            star = starT;
            button = buttonT;
            buttonOver = buttonOverT;
            locked = lockedT;
            imageBased = true;
        }

        public override void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            base.Update(screen, isSelected, gameTime);
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;
            Vector2 tilePosition;

            // Trial mode starts the first row 100 pixels lower.
            if (Guide.IsTrialMode)
            {
                tilePosition = new Vector2(50, 250);
            }
            else
            {
                tilePosition = new Vector2(50,150);
            }
            int difference = 140;

            int newLvl;
            int lvlOfOneRow = 7;
            
            // Levels 22 to 42 and from 43 upward map back onto 1 to 21, so every page reuses the
            // same 21 slots.
            if (lvl < 22)
            {
                newLvl = lvl;
            }
            else if (lvl >= 22 && lvl < 43)
            {
                newLvl = lvl - 21;
            }
            else
            {
                newLvl = lvl - 42;
            }

            // Slot n takes its column within the row at 140 pixels apart. Level 30 maps to slot 9,
            // the second row's second column, giving X = 140*2+10 = 290 and Y = 300; level 5 stays
            // on the first row at X = 710.
            if (newLvl <= lvlOfOneRow)
            {
                tilePosition.X = (difference * newLvl) + 10;
            }
            else if (newLvl > lvlOfOneRow && newLvl <= lvlOfOneRow * 2)
            {
                tilePosition.X = (difference * (newLvl - lvlOfOneRow)) + 10;
                tilePosition.Y = 300;
            }
            else if (newLvl > lvlOfOneRow * 2 && newLvl <= lvlOfOneRow * 3)
            {
                tilePosition.X = (difference * (newLvl - (lvlOfOneRow * 2))) + 10;
                tilePosition.Y = 450;
            }



            if (isSelected)
            {
                spriteBatch.Draw(buttonOver, tilePosition, null, color, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(button, tilePosition, null, color, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0.0f);
            }
            //add score and lock image
            if (unlocked)
            {
                spriteBatch.DrawString(numbers, lvl.ToString(), tilePosition + new Vector2(52,19), Color.White, 0, new Vector2(0, 0), 1.1f, SpriteEffects.None, 1.0f);

                // Stars sit 25 pixels apart at three-quarter size, one per star passed to the
                // constructor.
                for (int i = 0; i < stars; i++)
                {
                    spriteBatch.Draw(star, tilePosition + new Vector2(30+(i*25), 77), null, Color.White, 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.0f);
                }
            }
            else
            {
                spriteBatch.Draw(locked, tilePosition + new Vector2(40, 30), null, Color.White, 0, new Vector2(0, 0), 1f, SpriteEffects.None, 0.0f);
            }

            
            base.Draw(screen, isSelected, gameTime);
        }
    }
}
