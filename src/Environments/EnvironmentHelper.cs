/*
 * Maps a MenuEnvironment choice to a new environment object for a scene.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Legends.Environments
{
    public static class EnvironmentHelper
    {
        public static IEnvironment GetEnvironment(MenuEnvironment environment)
        {
            IEnvironment res;

            // Dusk and Morning have their own environments; any other value falls back to the
            // midday sunny one, and each call creates a new instance.
            switch (environment)
            {
            case MenuEnvironment.Dusk:
                res = new DuskOrangeEnvironment();
                break;
            case MenuEnvironment.Morning:
                res = new HeavyEnvironment();
                break;
            default:
                res = new MiddaySunnyEnvironment();
                break;
            }

            return res;

        }
    }
}
