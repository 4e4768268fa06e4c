using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Legends
{
    /// <summary>
    /// Game component that shows the Guide's message box. The box is shown at once: after a crash
    /// the game stops updating its components, so a call deferred to Update would never run.
    /// </summary>
    public class GuideX : GameComponent
    {
        public GuideX(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Shows a message box through Guide.BeginShowMessageBox; callback runs when it closes.
        /// </summary>
        public void ShowMessage(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Guide.BeginShowMessageBox(player, title, text, buttons, focusButton, icon, callback, state);
        }
    }
}
