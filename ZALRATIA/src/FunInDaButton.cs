/*
 * A level-select button that places itself in a grid from its level number, draws its frame, level
 * number and earned stars or a lock, and slides between two pages of levels. LoadContent must run
 * before drawing: it stores the textures and font, decides whether the level is on the first
 * visible page (levels 1 to 42) or the off-screen one, and sets the starting position.
 * ChangePositions then picks a target 1200 px to the left or right and flips OnView, and Update
 * eases the button there over later frames.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace ZALRATIA
{
    class FunInDaButton : MenuEntry
    {
        Texture2D button, buttonOver, star,locked;
        SpriteFont numbers;
        int stars;
        public bool unlocked;
        public int lvl;
        public bool OnView;
        public bool transition;

        Vector2 updateToPosition;
        Vector2 oldPos;

        public FunInDaButton(bool unlocked, int star) : base(" ")
        {
            stars = star;
            this.unlocked = unlocked;
        }

        /// <summary>
        /// Levels 43 and up start 1200 px to the right, off screen; for example, level 45 lands in
        /// slot 3 at X = 140 * 3 + 10 = 430 and then moves to 1630.
        /// </summary>
        public void LoadContent(Texture2D starT, Texture2D buttonT, Texture2D buttonOverT, Texture2D lockedT, int level, SpriteFont numbersfont)
        {
            if (level > 42)
            {
                OnView = false;
            }
            else
            {
                OnView = true;
            }
            
            numbers = numbersfont;
            lvl = level;
            star = starT;
            button = buttonT;
            buttonOver = buttonOverT;
            locked = lockedT;
            imageBased = true;
            // The first row sits at Y = 250 in trial mode and at 150 otherwise, while the second
            // and third rows always use 300 and 450.
            if (Guide.IsTrialMode)
            {
                position = new Vector2(50, 250);
            }
            else
            {
                position = new Vector2(50, 150);
            }
            // As in LevelButton: columns 140 px apart, rows of 7.
            int difference = 140;
            int newLvl;
            int lvlOfOneRow = 7;
            // newLvl is the slot within a block of 21 levels (1-21, 22-42, 43 and up). For example,
            // level 30 gives newLvl = 9: row two, X = 140 * 2 + 10 = 290, Y = 300.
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
            if (newLvl <= lvlOfOneRow)
            {
                position.X = difference * newLvl + 10;
            }
            else if (newLvl > lvlOfOneRow && newLvl <= lvlOfOneRow * 2)
            {
                position.X = difference * (newLvl - lvlOfOneRow) + 10;
                //for the three rows of level item display to appear above each other in 3's
                position.Y = 300;
            }
            else if (newLvl > lvlOfOneRow * 2 && newLvl <= lvlOfOneRow * 3)
            {
                position.X = difference * (newLvl - (lvlOfOneRow * 2)) + 10;
                position.Y = 450;
            }
            
            if (!OnView)
            {
                position.X += 1200;
            }
            oldPos = position;
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch batch = screen.ScreenManager.SpriteBatch;
            if (isSelected)
            {
                batch.Draw(buttonOver, position, null, color, 0.0f, new Vector2(0,0), 1.0f, SpriteEffects.None, 0.0f);
            }
            else
            {
                batch.Draw(button, position, null, color, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);
            }
            if (unlocked)
            {
                batch.DrawString(numbers, lvl.ToString(), position + new Vector2(52, 19), Color.White, 0.0f, new Vector2(0, 0), 1.1f, SpriteEffects.None, 1.0f);
                // Stars are drawn at three-quarter scale, 25 px apart and starting 30 px in, so
                // three stars sit at X offsets 30, 55 and 80.
                for (int i = 0; i < stars; i++)
                {
                    batch.Draw(star, position + new Vector2((i * 25) + 30, 77), null, Color.White, 0.0f, new Vector2(0,0), 0.75f, SpriteEffects.None, 0.0f);
                }
            }
            else
            {
                batch.Draw(locked, position + new Vector2(40, 30), null, Color.White, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);
            }
            base.Draw(screen, isSelected, gameTime);
        }

        public override void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            //smooth transition between the sets of levels
            if (transition)
            {
                // Each update covers 20% of the remaining distance; once the button is within 2 px
                // the move ends without snapping, so it stays just short of the target.
                position = Vector2.Lerp(position, updateToPosition, 0.2f);
                if (Vector2.Distance(position, updateToPosition) < 2)
                {
                    transition = false;
                }
            }

            base.Update(screen, isSelected, gameTime);
        }

        public void ChangePositions()
        {
            // Calls made during a slide are ignored, because the target is computed from the
            // current position and would otherwise shift by another 1200 px.
            if (!transition)
            {if (lvl > 42)
                {
                    // Later levels move right when leaving view and left when returning, while
                    // levels up to 42 do the opposite, so both pages slide the same way together:
                    // leaving the first page sends levels 1 to 42 left and brings 43 and up in
                    // from the right.
                    if (OnView)
                    {
                        updateToPosition = new Vector2(position.X + 1200, position.Y);
                        OnView = false;
                    }
                    else
                    {
                        OnView = true;
                        updateToPosition = new Vector2(position.X - 1200, position.Y);
                    }
                }
                else if (OnView)
                {
                    updateToPosition = new Vector2(position.X - 1200, position.Y);
                    OnView = false;
                }
                else
                {
                    OnView = true;
                    updateToPosition = new Vector2(position.X + 1200, position.Y);
                }
                transition = true;
            }
        }
    }
}
