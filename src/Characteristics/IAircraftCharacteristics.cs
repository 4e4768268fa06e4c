/*
 * Declares the settings an aircraft type carries, as a disposable contract: gun heat and cooldown
 * rates, engine, gun and rocket sound cues, the vehicle type and its control model, and three
 * settable modifiers for speed, rotation and extra revs.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Legends.Shapes;
using Legends.ControlModels;
#endregion

namespace Legends.Characteristics
{
    public interface IAircraftCharacteristics : IDisposable
    {
        #region Weapon properties

        float GunHeatRatePerSec { get; }
        float GunCooldownRatePerSec { get; }

        #endregion

        #region Sound cues

        SoundCues EngineSoundCue { get; set; }
        SoundCues GunSoundCue { get; set; }
        SoundCues RocketSoundCue { get; set; }

        #endregion

        PlayerVehicle PlayerVehicle { get; set; }
        IControlModel ControlModel { get; set; }

        float ModifierSpeed { get; set; }
        float ModifierRotation { get; set; }
        float ModifierExtraRevs { get; set; }
    }
}
