using System;
using Microsoft.Xna.Framework;

namespace Legends
{
    /// <summary>
    /// Feeds a particle system at a steady rate from a moving point, spreading each frame's
    /// particles evenly along the path travelled since the last update.
    /// </summary>
    public class ParticleEmitter
    {
        private ParticleSystem _particleSystem;
        private Vector3 _previousPosition;
        private float _pendingParticles;

        /// <summary>
        /// Particles emitted per second; zero stops emission.
        /// </summary>
        public float ParticlesPerSecond { get; set; }

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            _particleSystem = particleSystem;
            ParticlesPerSecond = particlesPerSecond;
            _previousPosition = initialPosition;
        }

        /// <summary>
        /// Moves the emitter to position and emits the particles due for the elapsed time; the
        /// fraction of a particle left over is carried to the next update.
        /// </summary>
        /// <param name="time">Total time (not used)</param>
        /// <param name="elapsed">Time since the last update</param>
        /// <param name="position">The emitter's new position</param>
        public void Update(TimeSpan time, TimeSpan elapsed, Vector3 position)
        {
            float seconds = (float)elapsed.TotalSeconds;
            Vector3 velocity = seconds > 0 ? (position - _previousPosition) / seconds : Vector3.Zero;

            _pendingParticles += ParticlesPerSecond * seconds;
            int count = (int)_pendingParticles;
            _pendingParticles -= count;

            for (int i = 1; i <= count; i++)
            {
                _particleSystem.AddParticle(Vector3.Lerp(_previousPosition, position, (float)i / count), velocity);
            }

            _previousPosition = position;
        }
    }
}
