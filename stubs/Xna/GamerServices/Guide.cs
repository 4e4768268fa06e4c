// Stand-in for XNA Game Studio 3.1: Guide. The stand-in store is unpaid: IsTrialMode answers
// SimulateTrialMode, which starts true and which only a test changes. Sign-in and marketplace open
// nothing; a message box prints its title and text to standard error and completes at once with no
// button chosen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.Error.WriteLine("Guide: sign-in asked for (" + paneCount + " pane(s)); nobody can sign in here.");
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.Error.WriteLine("Guide: marketplace asked for by player " + player + "; there is no marketplace here.");
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.Error.WriteLine(title + Environment.NewLine + text);
            TaskCompletionSource<int?> done = new TaskCompletionSource<int?>(state);
            done.SetResult(null);
            callback?.Invoke(done.Task);
            return done.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }
    }
}
