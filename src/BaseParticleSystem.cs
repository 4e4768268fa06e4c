/*
 * Manages a bounded set of particles for a scene item, recycling finished ones instead of
 * discarding them. GetParticle hands out a particle from a stack of recycled ones first, creates
 * one through the subclass's CreateParticle only while the active count is below MaxParticles, and
 * otherwise returns null. Each Update pushes the system's pause and environment state into every
 * active particle, retires those that reach age 1.0 and returns unused ones to the pool. After
 * that, the SceneItem update runs for the system itself and its child items.
 */
namespace Legends
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    #region Using Directives

    #endregion

    /// <summary>
    /// Particles live in ActiveParticles, not in the SceneItem child list, so SceneItem's own child
    /// update and render loops never reach them.
    /// </summary>
    public abstract class BaseParticleSystem : SceneItem
    {
        /// <summary>
        /// Limits how many particles may be active when a new one has to be created; the default is
        /// 100. Particles popped from the pool are not checked against it.
        /// </summary>
        private int _maxParticles;

        private Vector3 _positionOffset;

        /// <summary>
        /// KillParticle puts particles here for reuse, and GetParticle pops from it before it
        /// creates anything new.
        /// </summary>
        private Stack<Particle> _particlePool;

        private List<Particle> _activeParticles;

        public BaseParticleSystem(Game game)
                : base(game)
        {
            this._particlePool = new Stack<Particle>();

            this._activeParticles = new List<Particle>();

            this._maxParticles = 100;
        }

        public int MaxParticles
        {
            get
            {
                return this._maxParticles;
            }
            set
            {
                this._maxParticles = value;
            }
        }

        public Vector3 PositionOffset
        {
            get
            {
                return this._positionOffset;
            }

            set
            {
                this._positionOffset = value;
            }
        }

        public List<Particle> ActiveParticles
        {
            get
            {
                return this._activeParticles;
            }
        }

        public Stack<Particle> ParticlePool
        {
            get
            {
                return this._particlePool;
            }
        }

        /// <summary>
        /// Orientation is refreshed only while not paused. The loop advances index only when the
        /// particle stays in the list: KillParticle removes the current entry, so the next particle
        /// slides into the same index.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if (!this.Paused)
            {
                this.OrientationMatrix = this.CalcOrientationMatrix();
            }

            for (int index = 0; index < this._activeParticles.Count;)
            {
                var particle = this._activeParticles[index];

                particle.Paused = this.Paused;
                particle.Environment = this.Environment;
                particle.Update(time, elapsedTime);

                if (!particle.Used)
                {
                    // A particle whose Used flag is false after its own update goes back to the
                    // pool and leaves the active list.
                    this.KillParticle(particle);
                }
                else if (!particle.IsRetiring && particle.Age >= 1.0f)
                {
                    // The IsRetiring check keeps Retire from being called again on later frames
                    // once the particle reports that it is retiring.
                    this.RetireParticle(particle);
                    index++;
                }
                else
                {
                    index++;
                }
            }

            // Runs after the particles, so SceneItem's own movement, world matrix and child
            // updates come last.
            base.Update(time, elapsedTime);
        }

        public override void Render()
        {
            base.Render();

            // Particles are drawn after the base render and use the same RenderChildren flag that
            // SceneItem applies to its children.
            if ((this.RenderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderChildren)
                == SceneItemRenderUpdateBehavior.RenderChildren)
            {
                for (int index = 0; index < this._activeParticles.Count; index++)
                {
                    var particle = this._activeParticles[index];
                    particle.Render();
                }
            }
        }

        public virtual void KillParticles()
        {
            // The index never advances: each KillParticle call removes the entry at index 0, so
            // the loop ends when the list is empty.
            for (int index = 0; index < this._activeParticles.Count;)
            {
                var particle = this._activeParticles[index];

                this.KillParticle(particle);
            }
        }

        public override void OnCreateDevice()
        {
            base.OnCreateDevice();
        }

        protected override void Dispose(bool all)
        {
            base.Dispose(all);
        }

        /// <summary>
        /// Example with MaxParticles 3: an empty pool and 2 active creates a third particle, and a
        /// further call with 3 active returns null. After one of them is killed, the next call
        /// reuses it from the pool.
        /// </summary>
        public Particle GetParticle()
        {
            Particle particle;

            if (this._particlePool.Count > 0)
            {
                particle = this._particlePool.Pop();
            }
            else if (this._activeParticles.Count < this._maxParticles)
            {
                particle = this.CreateParticle();
            }
            else
            {
                particle = null;
            }

            if (particle != null)
            {
                this._activeParticles.Add(particle);
            }

            return particle;
        }

        private void RetireParticle(Particle particle)
        {
            particle.Retire();
        }

        private void KillParticle(Particle particle)
        {
            // Particles that reached age 1.0 have already gone through Retire, so only younger
            // ones get Kill. Pushing to the pool and removing from the list then make the particle
            // available to GetParticle again.
            if (particle.Age < 1.0f)
            {
                particle.Kill();
            }

            this._particlePool.Push(particle);
            this._activeParticles.Remove(particle);
            this.DeadParticleCleanUp(particle);
        }

        /// <summary>
        /// Hook called after a particle has been pooled and removed from the active list; the base
        /// does nothing.
        /// </summary>
        public virtual void DeadParticleCleanUp(Particle particle)
        {
        }

        public abstract Particle CreateParticle();
    }
}
