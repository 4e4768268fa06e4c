/*
 * Describes one aircraft type: fixed gun heating and cooling rates, swappable engine, gun and
 * rocket sound cues, its vehicle identity, and a control model tuned for it, on top of the shared
 * speed, rotation and extra-revs modifiers from CharacteristicsBase. The object owns its control
 * model and releases it once through the standard dispose pattern.
 */
using System;
using Legends.ControlModels;

namespace Legends.Characteristics
{
    public class TempestCharacteristics : CharacteristicsBase, IAircraftCharacteristics, IDisposable
    {

        #region Properties

        #region Heat Rate
        public float GunHeatRatePerSec { get { return .200F; } }
        public float GunCooldownRatePerSec { get { return .3F; } }


        /// <summary>
        /// The arguments follow the constructor's order: a turn rate of 95 degrees per second, a
        /// base speed of 15, a top speed of 27.5, and an extra-revs step of 0.02 per call.
        /// </summary>
        IControlModel _controlModel = new AircraftControlModel2D(95f, 15f, 27.5f, .02f);
        #endregion
        #endregion

        #region SoundCues

        SoundCues _engineSoundCue = SoundCues.SpittyEngine;
        SoundCues _gunSoundCue = SoundCues.MachineGunLoop;
        SoundCues _rocketSoundCue = SoundCues.Rocket;

        public SoundCues EngineSoundCue { get { return _engineSoundCue; } set { _engineSoundCue = value; } }

        public SoundCues GunSoundCue { get { return _gunSoundCue; } set { _gunSoundCue = value; } }

        public SoundCues RocketSoundCue { get { return _rocketSoundCue; } set { _rocketSoundCue = value; } }

        PlayerVehicle _playerVehicle = PlayerVehicle.Tempest;
        public PlayerVehicle PlayerVehicle
        {
            get { return _playerVehicle; }
            set { _playerVehicle = value; }
        }
        #endregion

        #region Public Methods
        public IControlModel ControlModel
        {
            get { return _controlModel; }
            set { _controlModel = value; }
        }
        #endregion



        #region Disposable Members

        public virtual void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is suppressed and Dispose(false) is never
            // reached afterward.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The control model is disposed, unless called from the finalizer, and cleared to null
        /// so a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool all)
        {
            if (all && _controlModel != null)
            {
                _controlModel.Dispose();
                _controlModel = null;
            }
        }

        /// <summary>
        /// Passes false so the control model, which has its own finalizer, is left alone here.
        /// </summary>
        ~TempestCharacteristics()
        {
            Dispose(false);
        }
        #endregion


    }
}
