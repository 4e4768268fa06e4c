// Stand-in for XNA Game Studio 3.1: ContentLoadException, thrown when an asset's .xnb file is not there.
using System;

namespace Microsoft.Xna.Framework.Content
{
    internal class ContentLoadException : Exception
    {
        internal ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
