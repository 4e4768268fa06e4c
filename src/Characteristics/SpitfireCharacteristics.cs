using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.ControlModels;

namespace Legends.Characteristics
{
    /// <summary>
    /// Characteristics of the Spitfire
    /// </summary>
    public class SpitfireCharacteristics : CharacteristicsBase, IAircraftCharacteristics, IDisposable
    {
        /// <summary>
        /// The constructor arguments shape the Spitfire's handling; this instance is disposed with
        /// the characteristics.
        /// </summary>
        IControlModel _controlModel = new AircraftControlModel2D(98f, 13f, 22.75f, 0.01f);
        /// <summary>
        /// Control model
        /// </summary>
        public IControlModel ControlModel
        {
            get { return _controlModel; }
            set { _controlModel = value; }
        }

        /// <summary>
        /// Duration a machine gun will last before overheating
        /// </summary>
        public float GunHeatRatePerSec
        {
            // At 0.2 per second the gun reaches full heat after 5 seconds of firing.
            get { return 1f / 5.0f; }
        }

        /// <summary>
        /// Time a machine gun needs to cooldown per second
        /// </summary>
        public float GunCooldownRatePerSec
        {
            // Cooldown at 0.3 per second is faster than heating, so a full heat load clears in
            // about 3.3 seconds.
            get { return 0.3f; }
        }

        SoundCues _engineSoundCue = SoundCues.SpittyEngine;
        /// <summary>
        /// Sound cue of an aeroplane engine
        /// </summary>
        public SoundCues EngineSoundCue
        {
            get { return _engineSoundCue; }
            set { _engineSoundCue = value; }
        }

        SoundCues _gunSoundCue = SoundCues.MachineGunLoop;
        /// <summary>
        /// Sound cue of a gun
        /// </summary>
        public SoundCues GunSoundCue
        {
            get { return _gunSoundCue; }
            set { _gunSoundCue = value; }
        }

        SoundCues _rocketSoundCue = SoundCues.Rocket;
        /// <summary>
        /// Sound cue of a rocket
        /// </summary>
        public SoundCues RocketSoundCue
        {
            get { return _rocketSoundCue; }
            set { _rocketSoundCue = value; }
        }

        PlayerVehicle _playerVehicle = PlayerVehicle.Spitfire;
        /// <summary>
        /// Get or set the aeroplane type
        /// </summary>
        public new PlayerVehicle PlayerVehicle
        {
            get
            {
                return _playerVehicle;
            }
            set
            {
                _playerVehicle = value;
            }
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the control model
        /// </summary>
        /// <param name="all"></param>
        protected virtual void Dispose(bool all)
        {
            // The null check and reset make repeated Dispose calls harmless.
            if (all && _controlModel != null)
            {
                _controlModel.Dispose();
                _controlModel = null;
            }
        }

        /// <summary>
        /// The finalizer passes false, so the control model is left alone on the finalizer thread.
        /// </summary>
        ~SpitfireCharacteristics()
        {
            Dispose(false);
        }
    }
}
