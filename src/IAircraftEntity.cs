/*
 * An IEntity that also records which vehicle type it is.
 */
#region Using Statements
#endregion

namespace Legends
{
    public interface IAircraftEntity : IEntity
    {
        PlayerVehicle PlayerVehicle { get; set; }
    }
}
