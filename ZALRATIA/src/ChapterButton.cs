/*
 * Draws and animates one chapter card in a sideways card menu. The constructor places every card
 * after the first off screen at X = 1280. Each Update eases the card toward X = 340 when it is the
 * selected entry, or toward 1280 * cardIndex otherwise. Draw puts an optional lock overlay and the
 * chapter's score and star totals on top of the base entry drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LevelLib;

namespace ZALRATIA
{
    /// <summary>
    /// Chapter card. The selected card slides to X = 340; the others slide toward
    /// 1280 * cardIndex.
    /// </summary>
    class ChapterButton:MenuEntry
    {
        Texture2D lockTex;
        int cardIndex;
        int starno;
        bool locked;
        SoundEffect shift;
        public bool selected;
        ScoreData score;
        bool playbool;

        /// <summary>
        /// pos is stored as cardIndex, and st is the star total shown after the slash; st also
        /// picks which chapter's totals are drawn.
        /// </summary>
        public ChapterButton(Texture2D tex, Texture2D lockedT, int pos, bool locked, SoundEffect swish, ScoreData total, int st)
            : base(" ",tex,tex, new Vector2(340,0))
        {
            lockTex = lockedT;
            this.locked = locked;
            cardIndex = pos;
            score = total;
            shift = swish;
            starno = st;
            if (cardIndex > 0)
            {
                position = new Vector2(1280, 10);
            }
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch batch = screen.ScreenManager.SpriteBatch;

            base.Draw(screen, isSelected, gameTime, Color.White);

            if (locked)
            {
                batch.Draw(lockTex, position+new Vector2(250,204), Color.White);
            }
            
            // A star total below 64 selects the first chapter's totals from ScoreData, and any
            // other value selects the second chapter's.
            if (starno < 64)
            {
                batch.DrawString(ScoreManager.Instance().numbers, score.totalScoreC1.ToString(), position + new Vector2(130, 470), Color.White);
                batch.DrawString(ScoreManager.Instance().numbers, score.totalStarsC1.ToString() + "/" + starno, position + new Vector2(380, 470), Color.White);
            }
            else
            {
                batch.DrawString(ScoreManager.Instance().numbers, score.totalScoreC2.ToString(), position + new Vector2(130, 470), Color.White);
                batch.DrawString(ScoreManager.Instance().numbers, score.totalStarsC2.ToString() + "/" + starno, position + new Vector2(380, 470), Color.White);
            }
            

        }

        public override void Update(MenuScreen screen, bool isSelected,
                                       GameTime gameTime)
        {
            selected = isSelected;
            if (isSelected)
            {
                // Each update closes 10% of the remaining gap, so the card slows as it arrives;
                // cards that started at Y = 10 also drift to Y = 0.
                position = Vector2.Lerp(position, new Vector2(340,0), 0.1f);
            }
            else
            {
                position = Vector2.Lerp(position, new Vector2( 1280 * cardIndex,0), 0.1f);
            }

            base.Update(screen, isSelected, gameTime);
        }
    }

    

}
