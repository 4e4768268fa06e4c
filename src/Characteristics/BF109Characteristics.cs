using System;
using Legends.ControlModels;

namespace Legends.Characteristics
{
    /// <summary>
    /// Fixed handling, gun heat and sound set for this aircraft type.
    /// </summary>
    public class BF109Characteristics : CharacteristicsBase, IAircraftCharacteristics, IDisposable
    {

        /// <summary>
        /// The control model is the only resource this class owns, so it is the only thing released
        /// on dispose.
        /// </summary>
        private IControlModel _controlModel = new AircraftControlModel2D(90f, 13f, 24.75f, 0.01f);
        private SoundCues _engineSoundCue = SoundCues.ME109Engine;
        private SoundCues _gunSoundCue = SoundCues.GunLoop;
        private SoundCues _rocketSoundCue = SoundCues.Rocket;
        private PlayerVehicle _playerVehicle = PlayerVehicle.BF109;
        
        /// <summary>
        /// Heating at 0.2 per second against cooling at 0.3 per second means a pause clears heat
        /// faster than firing builds it.
        /// </summary>
        public float GunHeatRatePerSec { get { return 0.2f; } }

        public float GunCooldownRatePerSec { get { return 0.3f; } }
          
        #region Aircraft Characteristics

        public SoundCues EngineSoundCue { get { return this._engineSoundCue; } set { this._engineSoundCue = value; } }

        public SoundCues GunSoundCue { get { return this._gunSoundCue; } set { this._gunSoundCue = value; } }

        public SoundCues RocketSoundCue { get { return this._rocketSoundCue; } set { this._rocketSoundCue = value; } }

        public PlayerVehicle PlayerVehicle { get { return this._playerVehicle; } set { this._playerVehicle = value; } }

        #endregion

        #region Control Models

        /// <summary>
        /// Controls the min/max speed, land speed, takeoff speed, etc.
        /// </summary>
        public IControlModel ControlModel { get { return this._controlModel; } set { this._controlModel = value; } }

        #endregion

        #region IDisposable Members

        //Implements IDisposable. THIS CODE ADDED TO CORRECTLY IMPLEMENT THE DISPOSABLE PATTERN.
        public virtual void Dispose()
        {
            // DO NOT CHANGE THIS CODE. PUT CLEANUP CODE IN Dispose(bool disposing) BELOW.
            Dispose(true);
            // Once disposed by hand the finalizer has nothing left to do, so it is skipped.
            GC.SuppressFinalize(this);
        }

        //Dispose(bool disposing) executes in two distinct scenarios.
        //If disposing equals true, the method has been called directly
        //or indirectly by a user's code. Managed and unmanaged resources
        //can be disposed.
        //If disposing equals false, the method has been called by the 
        //runtime from inside the finalizer and you should not reference (access) 
        //other managed objects, as they already have been garbage collected.
        //This prevents unintended consequences from arising--such as a finalized object 
        //attempting to revive itself within a Dispose() method call. Only unmanaged
        //resources should be reclaimed.
        protected virtual void Dispose(bool all)
        {
            // The null check and the reset make repeated Dispose calls harmless. From the
            // finalizer the control model is left alone.
            if (all && this._controlModel != null)
            {
                this._controlModel.Dispose();
                this._controlModel = null;
            }
        }

        ////C# destructor (finalizer)
        //THIS IS NOT A DESTRUCTOR IN THE TRADITIONAL SENSE, AS THREADING ISSUES CAN ARISE
        //DO NOT provide destructors in types derived from this class.
        ~BF109Characteristics()
        {

            //Do not re-create Dispose clean-up code here.
            Dispose(false);

        }

        #endregion
    }
}
