using System;
using Microsoft.Xna.Framework;

namespace Legends
{
    /// <summary>
    /// Event data naming a scene item and the entity that killed it.
    /// </summary>
    public class SceneItemEventArgs : EventArgs
    {
        private SceneItem _sceneItem;
        private IEntity _killer;

        /// <summary>
        /// Either argument may be null; nothing is checked here.
        /// </summary>
        public SceneItemEventArgs(SceneItem sceneItem, IEntity killer)
        {
            _sceneItem = sceneItem;
            _killer = killer;
        }

        public SceneItem SceneItem
        {
            get { return _sceneItem; }
        }

        public IEntity Killer
        {
            get { return _killer; }
        }
    }
}
