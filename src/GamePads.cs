/*
 * Keeps one GamePadHelper per player index and updates all four together. The indexer casts
 * PlayerIndex to its array slot, so One maps to 0 and Four to 3.
 */
using Microsoft.Xna.Framework;

namespace Legends
{
    public class GamePads
    {
        private GamePadHelper[] gamePads = new GamePadHelper[]
        {
            new GamePadHelper(PlayerIndex.One),
            new GamePadHelper(PlayerIndex.Two),
            new GamePadHelper(PlayerIndex.Three),
            new GamePadHelper(PlayerIndex.Four) 
        };

        public GamePadHelper this[PlayerIndex player]
        {
            get { return gamePads[(int)player]; }
        }

        /// <summary>
        /// Updates the input devices states.
        /// </summary>
        public void Update()
        {
            foreach (GamePadHelper gp in gamePads)
            {
                gp.Update();
            }
        }
    }
}
