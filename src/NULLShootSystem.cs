using Microsoft.Xna.Framework;
using System;

namespace Legends
{
    /// <summary>
    /// A NULL version of the shooting system interface. This does not shoot anything, obviously.
    /// </summary>
    public class NULLShootSystem : SceneItem, IShootSystem
    {
        /// <summary>
        /// Constructor / Initializer
        /// </summary>
        public NULLShootSystem()
            : base(null)
        {
        }

        /// <summary>
        /// Get the SceneItem interface
        /// </summary>
        public SceneItem SceneItem
        {
            // The object acts as its own scene item.
            get { return this; }
        }

        /// <summary>
        /// Control the ceasing and starting of the gun
        /// </summary>
        public bool Paused
        {
            // Always reports not paused, and any assigned value is ignored.
            get { return false; }
            set { }
        }

        public void OnCreateDevice()
        { }

        /// <summary>
        /// Get or set the aging time per second, where 1 count equals 1 second
        /// </summary>
        public float AgePerSecond
        {
            get
            {
                // Every setter in this class discards its value, so every getter returns a fixed
                // default.
                return 1f;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get or set the shoot flag
        /// </summary>
        public bool Shoot
        {
            get
            {
                // Never fires, so OnFired is never raised.
                return false;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get or set the projectile speed modifier
        /// </summary>
        public float ProjectileSpeedModifier
        {
            get
            {
                // Always zero, as are MaxRange and the other defaults, so callers must tolerate a
                // zero speed and range and a null Player, World and Owner.
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get or set the player associtated with this shooting system
        /// </summary>
        public ParticipantIndex? Player
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get or set the world
        /// </summary>
        public World World
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Get or set the team
        /// </summary>
        public Teams Team
        {
            get
            {
                return Teams.Neutral;
            }
            set
            {
            }
        }

        /// <summary>
        /// Get or set the owner.
        /// </summary>
        public IEntity Owner
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Get the maximum range of the projectile
        /// </summary>
        public float MaxRange
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Kill all particles active in the system. If this is implements a ParticleSystem then this is vital for freeing up resources.
        /// </summary>
        public void KillParticles()
        { }

        /// <summary>
        /// Represents the method that will handle the event.
        /// </summary>
        public event EventHandler OnFired;
    }
}
