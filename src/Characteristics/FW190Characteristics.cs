/*
 * Holds the fixed settings for one aircraft type: constant gun heat and cooldown rates, selectable
 * sound cues, a vehicle identifier and a control model that the instance owns. Every property
 * except the two rates can be reassigned after construction. Disposing releases the control model
 * and nulls the field, so ControlModel returns null afterwards.
 */
using Legends;
using Legends.ControlModels;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;


namespace Legends.Characteristics
{
    public class FW190Characteristics : CharacteristicsBase, IAircraftCharacteristics
    {
        // modificators
        const float _gunHeatRatePerSec = 0.2f;
        const float _gunCooldownRatePerSec = 0.3f;

        /// <summary>
        /// Each instance builds its own control model here, and the instance owns it: Dispose(true)
        /// disposes whatever model this field holds at that time.
        /// </summary>
        private IControlModel _controlModel =
            new AircraftControlModel2D(99.0f, 15.0f, 26f, 0.02f);

        private SoundCues _engineSoundCue = SoundCues.ME109Engine;
        private SoundCues _gunSoundCue = SoundCues.MachineGunLoop;
        private SoundCues _rocketSoundCue = SoundCues.Rocket;

        private PlayerVehicle _playerVehicle = PlayerVehicle.FW190;


        /// <summary>
        /// Both rates are compile-time constants, so these getters return the same values for every
        /// instance.
        /// </summary>
        public float GunHeatRatePerSec { get { return _gunHeatRatePerSec; } }
        public float GunCooldownRatePerSec { get { return _gunCooldownRatePerSec; } }

        public SoundCues EngineSoundCue
        {
            get { return _engineSoundCue; }
            set { _engineSoundCue = value; }
        }

        public SoundCues GunSoundCue
        {
            get { return _gunSoundCue; }
            set { _gunSoundCue = value; }
        }

        public SoundCues RocketSoundCue
        {
            get { return _rocketSoundCue; }
            set { _rocketSoundCue = value; }
        }

        public PlayerVehicle PlayerVehicle
        {
            get { return _playerVehicle; }
            set { _playerVehicle = value; }
        }

        public IControlModel ControlModel
        {
            get { return _controlModel; }
            // A model assigned here replaces the field, and Dispose(true) will then dispose this
            // new model.
            set { _controlModel = value; }
        }

        /// <summary>
        /// Dispose(true) runs before GC.SuppressFinalize, so the finalizer's Dispose(false) never
        /// runs after an explicit dispose.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool all)
        {
            // The null check and the nulling below make a second Dispose call do nothing instead
            // of disposing the model twice.
            if (all && null != _controlModel)
            {
                _controlModel.Dispose();
                _controlModel = null;
            }
        }


        /// <summary>
        /// The finalizer passes false, so Dispose(bool) leaves the control model alone.
        /// </summary>
        ~FW190Characteristics()
        {
            Dispose(false);
        }
    }
}
