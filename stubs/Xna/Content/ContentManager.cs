// Stand-in for XNA Game Studio 3.1: ContentManager. Load needs the asset's .xnb file (relative to the
// current directory) and gives a blank asset of the type asked for, the same object for the same name.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        public T Load<T>(string assetName)
        {
            if (!loaded.TryGetValue(assetName, out object asset))
            {
                if (!File.Exists(assetName + ".xnb"))
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
                loaded[assetName] = asset = typeof(T) == typeof(Texture2D) ? new Texture2D(1, 1)
                    : typeof(T) == typeof(TextureCube) ? new TextureCube()
                    : typeof(T) == typeof(SpriteFont) ? new SpriteFont()
                    : typeof(T) == typeof(Effect) ? new Effect()
                    : typeof(T) == typeof(Model) ? new Model()
                    : throw new ContentLoadException("The stand-in cannot load \"" + assetName + "\" as " + typeof(T).Name + ".");
            }
            return (T)asset;
        }

        public void Unload()
        {
            foreach (object asset in loaded.Values)
                (asset as IDisposable)?.Dispose();
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }
}
