#region Using Statements
#endregion

namespace Legends
{
    /// <summary>
    /// Handlers receive a ParticleEventArgs, whose Source property hides the base Source with a
    /// typed Particle.
    /// </summary>
    public delegate void ParticleDiesEventDelegate(object sender, ParticleEventArgs e);
    public delegate void ParticleRebornEventDelegate(object sender, ParticleEventArgs e);

    /// <summary>
    /// Scene item event arguments.
    /// </summary>
    public class ParticleEventArgs : SceneItemEventArgs
    {
        #region Data Members

        private Particle _source;
        #endregion

        #region Public Properties

        /// <summary>
        /// The source object.
        /// </summary>
        public new Particle Source
        {
            get { return this._source; }
            set { this._source = value; }
        }
        #endregion
    }
}
