/*
 * Combines placement, team and owner, read-only velocity and four view directions, bounding parts
 * for collision tests, and a damage entry point. TakeDamage receives the attacker and whether
 * sound may play. IsInvulnerable has no setter, so it cannot be changed through this interface.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Legends.Shapes;
#endregion

namespace Legends
{
    /// <summary>
    /// A collidable and damageable entity.
    /// </summary>
    public interface IEntity
    {
        SceneItemRenderUpdateBehavior RenderUpdateBehavior { get; set; }
        World World { get; set; }
        Teams Team { get; set; }
        IEntity Owner { get; set; }
        Vector3 WorldPosition { get; set; }

        Vector3 Velocity { get; }
        Vector3 ViewForward { get; }
        Vector3 ViewBehind { get; }
        Vector3 ViewAbove { get; }
        Vector3 ViewBelow { get; }


        BoundingPartList BoundingParts { get; }
        bool Collide(IEntity entity);

        void TakeDamage(float damage, IEntity attacker, bool allowSound);
        bool IsInvulnerable { get; }
    }
}
