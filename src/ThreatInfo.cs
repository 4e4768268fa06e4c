using System;

using Xna = Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    /// <summary>
    /// Stores information about a threat
    /// </summary>
    public class ThreatInfo
    {
        IEntity _entity;
        /// <summary>
        /// Gets or sets the entity that represents the threat
        /// </summary>
        public IEntity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        Xna.Vector3 _offset;
        /// <summary>
        /// Gets or sets the vector position of the threat relative to the unit's position
        /// </summary>
        public Xna.Vector3 Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        float _proximityDamage;
        /// <summary>
        /// Gets or sets the realtive proximity damage when a proximity attack occurs
        /// </summary>
        public float ProximityDamage
        {
            get { return _proximityDamage; }
            set { _proximityDamage = value; }
        }

        float _score;
        /// <summary>
        /// Gets the objective value that represents the threat, relative to other threats, so the best threat can be decided
        /// </summary>
        public float Score
        {
            // Score only changes inside CalculateScore, so it goes stale when Offset, Type or
            // ProximityDamage change.
            get { return _score; }
        }

        ThreatTypes _type;
        /// <summary>
        /// Gets or sets the type of the threat
        /// </summary>
        public ThreatTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets the range to the threat
        /// </summary>
        public float Range
        {
            // Range is recomputed from Offset on every read.
            get { return _offset.Length(); }
        }

        ThreatZones _zone;
        /// <summary>
        /// Gets or sets the zone where the threat exists
        /// </summary>
        public ThreatZones Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }

        bool _isHuman;
        public bool IsHuman
        {
            get { return _isHuman; }
            set { _isHuman = value; }
        }

        /// <summary>
        /// Calculates the objective value for the current threat
        /// </summary>
        /// <param name="proximityBoundary"></param>
        /// <param name="enemyBoundary"></param>
        public void CalculateScore(float proximityBoundary, float enemyBoundary)
        {
            // Only one of proximityScore and enemyScore can be non-zero, because _type picks one
            // branch. Types other than Proximity and Enemy score 0.
            _score = 0;

            float proximityScore = 0;
            float enemyScore = 0;

            float humanScore = 1.0f;
            float closestScore = 1;

            // A boundary of zero divides by zero, which gives Infinity or NaN rather than
            // throwing.
            switch (_type)
            {
                case ThreatTypes.Proximity:
                    {
                        //proximity score is falloff by range
                        closestScore = Range / proximityBoundary;
                        // Lerp runs from full damage at range 0 to 75% at the boundary and keeps
                        // falling past it. For example, damage 8, boundary 100 and range 50 gives
                        // closestScore 0.5, proximityScore 7 and a final score of 4.9.
                        proximityScore = Xna.MathHelper.Lerp(_proximityDamage, _proximityDamage * 0.75f, closestScore);
                    }
                    break;
                case ThreatTypes.Enemy:
                    {
                        //define score based on which category the enemy is in
                        if (_isHuman) humanScore = 1.0f;
                        else humanScore = 0.5f;

                        //calculate base score
                        closestScore = Range / enemyBoundary;
                        // For example, a non-human enemy at range 50 with boundary 100 gives
                        // Lerp(0.5, 0.25, 0.5) = 0.375, so the final score is 0.1125.
                        enemyScore = Xna.MathHelper.Lerp(humanScore, humanScore * 0.50f, closestScore);
                    }
                    break;
            }

            //score is the average of proximity and enemy scores weighted to favour proximity threats
            _score = ((proximityScore * 7) + (enemyScore * 3)) / 10;
        }
    }
}
