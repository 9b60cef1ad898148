#region File Description
//-----------------------------------------------------------------------------
// PlayerIndexEventArgs.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// Custom EventArgs which includes the PlayerIndex which raised the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Set once in the constructor with no setter, so handlers cannot change which player
        /// raised the event.
        /// </summary>
        PlayerIndex playerIndex;

        /// <summary>
        /// Returns the PlayerIndex which raised the event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        #endregion

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }
}
