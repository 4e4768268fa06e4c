/*
 * Keeps the entities that threaten one owner entity, ordered from highest to lowest score. Update
 * rebuilds the list from the world's entities on every call. It tags each entity with a type, the
 * view zones it lies in and a score. The two query methods read the front of the sorted list, so
 * they reflect only the latest Update.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Legends.Common;

namespace Legends
{
    public class ThreatsList : List<ThreatInfo>
    {
        private float _proximityBoundary;
        private float _targetBoundary;
        private float _forwardConeAngle;
        private float _rearConeAngle;
        private float _aboveConeAngle;
        private float _belowConeAngle;

        /// <summary>
        /// The four angles size the cones Update builds around the owner's forward, rear, above and
        /// below directions. The two boundaries feed the proximity test and the score.
        /// </summary>
        public ThreatsList(float proximityBoundary, float targetBoundary, float forwardConeAngle, float rearConeAngle, float aboveConeAngle, float belowConeAngle)
        {
            _proximityBoundary = proximityBoundary;
            _targetBoundary = targetBoundary;
            _forwardConeAngle = forwardConeAngle;
            _rearConeAngle = rearConeAngle;
            _aboveConeAngle = aboveConeAngle;
            _belowConeAngle = belowConeAngle;
        }

        public void Update(IEntity me)
        {
            this.Clear();
            
            // Skips the owner itself, anything it owns, and aircraft already exploding.
            for (int i = 0; i < me.World.Entities.Count; i++)
            {
                IEntity entity = me.World.Entities[i];
                if (entity == me || entity.Owner == me)
                    continue;

                if (entity is AircraftInGame && ((AircraftInGame)entity).AircraftState == AircraftState.Exploding)
                    continue;

                ThreatInfo threatInfo = new ThreatInfo();
                threatInfo.Entity = entity;
                // The offset points from the other entity towards the owner.
                threatInfo.Offset = me.WorldPosition - entity.WorldPosition;
                threatInfo.Type = ThreatTypes.None;
                threatInfo.IsHuman = false;

                // Proximity damage weighting: a bullet counts ten times its damage (damage 2 gives
                // 20), an aircraft counts 1, and anything else 0.
                if (threatInfo.Entity is Bullet)
                {
                    threatInfo.ProximityDamage = 10.0f *
                        ((Bullet)threatInfo.Entity).Damage;
                }
                else if (threatInfo.Entity is Aircraft)
                {
                    threatInfo.ProximityDamage = 1.0f;
                    threatInfo.IsHuman = ((AircraftInGame)threatInfo.Entity).HasHumanPilot;
                }
                else
                {
                    threatInfo.ProximityDamage = 0.0f;
                }

                // Proximity wins over team. A friendly inside the proximity boundary is still
                // listed, while a friendly outside it keeps type None and is dropped below.
                if (threatInfo.Range <= _proximityBoundary)
                {
                    // is the entity within the proximity boundary?
                    threatInfo.Type = ThreatTypes.Proximity;
                }
                else if (me.Team != entity.Team)
                {
                    // is this entity an enemy?
                    threatInfo.Type = ThreatTypes.Enemy;
                }

                // check what zone this entity is in
                threatInfo.Zone = ThreatZones.None;

                // Zones are flags tested one by one. An entity inside overlapping cones gets
                // several, and one outside all four stays None.
                BoundingCone cone = new BoundingCone(me.WorldPosition, me.ViewForward, _forwardConeAngle);
                if (cone.Intersects(threatInfo.Entity.WorldPosition))
                {
                    threatInfo.Zone |= ThreatZones.Front;
                }

                cone = new BoundingCone(me.WorldPosition, me.ViewBehind, _rearConeAngle);
                if (cone.Intersects(threatInfo.Entity.WorldPosition))
                {
                    threatInfo.Zone |= ThreatZones.Behind;
                }

                cone = new BoundingCone(me.WorldPosition, me.ViewAbove, _aboveConeAngle);
                if (cone.Intersects(threatInfo.Entity.WorldPosition))
                {
                    threatInfo.Zone |= ThreatZones.Above;
                }

                cone = new BoundingCone(me.WorldPosition, me.ViewBelow, _belowConeAngle);
                if (cone.Intersects(threatInfo.Entity.WorldPosition))
                {
                    threatInfo.Zone |= ThreatZones.Below;
                }
                
                // The score is computed for every entity, but only those with a type other than
                // None are kept.
                threatInfo.CalculateScore(_proximityBoundary, _targetBoundary);
                if (threatInfo.Type != ThreatTypes.None)
                {
                    this.Add(threatInfo);
                }
            }

            // sort them in order of score so the front item is the highest threat
            this.Sort(SortByScore);
        }

        /// <summary>
        /// Returns the top-scoring entry, or null when the list is empty.
        /// </summary>
        public ThreatInfo GetHighestThreat()
        {
            ThreatInfo result = null;
            if (this.Count > 0)
            {
                result = this[0];
            }

            return result;
        }

        /// <summary>
        /// Return the top threat that is an enemy aircraft and is not on the specified team
        /// </summary>
        /// <param name="friendlyTeam"></param>
        /// <returns></returns>
        public ThreatInfo GetClosestEnemyAircraft(Teams friendlyTeam)
        {
            ThreatInfo result = null;
            // Scans in score order, so the result is the highest-scoring enemy aircraft that is
            // not crashing, not necessarily the nearest. Returns null if none qualifies.
            for (int i = 0; i < this.Count; i++)
            {
                ThreatInfo threatInfo = this[i];
                if (threatInfo.Entity is AircraftInGame && threatInfo.Entity.Team != friendlyTeam)
                {
                    AircraftInGame enemyAircraft = threatInfo.Entity as AircraftInGame;
                    if (enemyAircraft != null && enemyAircraft.AircraftState != AircraftState.Crashing)
                    {
                        result = threatInfo;
                        break;
                    }
                }
            }

            return result;
        }

        private static int SortByScore(ThreatInfo item1, ThreatInfo item2)
        {
            // Negating the comparison sorts in descending order: scores 3, 7 and 5 come out as 7,
            // 5, 3.
            return -item1.Score.CompareTo(item2.Score);
        }
    }
}
