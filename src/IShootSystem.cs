/*
 * Weapon emitter contract: it raises OnFired and exposes its scene item, pause flag, age rate,
 * shoot toggle, projectile speed modifier, optional player index, world, team and owner.
 * KillParticles clears its particles, OnCreateDevice is a separate entry point, and MaxRange is
 * read-only.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Legends
{
    public interface IShootSystem
    {
        #region Data Members

        event EventHandler OnFired;
        SceneItem SceneItem { get; }
        bool Paused { get; set; }
        #endregion

        void OnCreateDevice();

        float AgePerSecond { get; set; }
        bool Shoot { get; set; }
        float ProjectileSpeedModifier { get; set; }
        ParticipantIndex? Player { get; set; }
        World World { get; set; }
        Teams Team { get; set; }
        IEntity Owner { get; set; }

        void KillParticles();

        float MaxRange { get; }
    }
}
