#region Using Statements
#endregion

namespace Legends
{
    /// <summary>
    /// Handlers receive a ParticleEventArgs (RocketParticleSystem.cs), whose Particle property is
    /// the particle that raised the event.
    /// </summary>
    public delegate void ParticleDiesEventDelegate(object sender, ParticleEventArgs e);
    public delegate void ParticleRebornEventDelegate(object sender, ParticleEventArgs e);
}
