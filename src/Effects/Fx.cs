using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Legends.Effects
{
    /// <summary>
    /// Wraps a loaded shader effect; subclasses override InitEffect to look up their parameters
    /// once after each load.
    /// </summary>
    public class Fx
    {
        private Effect _effect;
        private string _fileName;

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Fx() 
        {
            _effect = null;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the shader effect object from memory
        /// </summary>
        public Effect Effect { get { return _effect; } }        
        #endregion

        #region Public Methods
        /// <summary>
        /// This method takes in a file name of an .fx file and loads is 
        /// so that it is ready for use. If you have already used this object to
        /// load an .fx file before, this will make sure to unload 
        /// the old .fx file first.
        /// </summary>
        /// <param name="fileName">The name of the .fx file to load in</param>
        public void LoadEffect(string fileName)
        {
            _fileName = fileName;
            // A null or empty name clears the effect instead of loading, and InitEffect still
            // runs, so overrides must cope with a null Effect.
            if (string.IsNullOrEmpty(_fileName))
                _effect = null;
            else
                _effect =  LegendsGame.ContentManager.Load<Effect>(fileName);

            // Runs after every load, including a reload with a new file, so cached parameters
            // always match the current effect.
            InitEffect();
        }

        public virtual void InitEffect()
        { 
        }
        #endregion
    }
}
