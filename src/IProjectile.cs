/*
 * Internal entity with a Used flag, read-only damage and Retire.
 */
#region Using Statements
#endregion

namespace Legends
{
    internal interface IProjectile : IEntity
    {
        bool Used { get; set; }
        float Damage { get; }
        void Retire();
    }
}
