/*
 * Holds the shared state of one match: every entity, the Allies and Axis teams, per-side member
 * counts and capacities, and the last aircraft type added to each side. The GameSpeed setter
 * rewrites the handling, AI and camera tuning fields and the static AIPilot tuning values
 * together; most other properties just expose those fields. AddTeamMember feeds the counts and
 * last-vehicle fields that GetNextAlliedVehicle and GetNextAxisVehicle read. GetTeamBalanceSkill
 * and GetAltitudeWarningSeverity turn scores and heights into values between 0 and 1.
 */
namespace Legends
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// The World class defines the actual game world (scene).  It includes and manages the ground, 
    /// aircrafts, game logic, and control mechanics.
    /// </summary>
    public class World
    {
        #region Fields
        /// <summary>
        /// Starting points for each side's vehicle rotation; AddTeamMember replaces them and the
        /// GetNext methods step on from them.
        /// </summary>
        private PlayerVehicle _lastAlliedVehicle = PlayerVehicle.Spitfire;
        private PlayerVehicle _lastAxisVehicle = PlayerVehicle.BF109;

        /// <summary>
        /// Incremented only by AddTeamMember within this class; the public setters let outside code
        /// reset them.
        /// </summary>
        private int _alliesTeamCount;
        private int _axisTeamCount;

        private int _alliesTeamCapacity = 2;
        private int _axisTeamCapacity = 2;

        /// <summary>
        /// AI / Handling speed and rotation modifiers.
        /// </summary>
        private float _modifierSpeed = 1f;
        /// <summary>
        /// These defaults equal the GameSpeed default branch, so a world whose GameSpeed is never
        /// set matches default speed for these fields, though the static AIPilot values then stay
        /// as they were.
        /// </summary>
        private float _modifierRotation = 1f;
        private float _modifierExtraRevs = 1f;

        /// <summary>
        /// AI skill shooting and evasion difficulty modifier.
        /// </summary>
        private float _AISecondaryShotChanceNovice = 0.993f;
        /// <summary>
        /// Speedy and MANIC share the same lower pair of shot chances; only the default branch
        /// restores these starting values.
        /// </summary>
        private float _AISecondaryShotChanceSkilled = 0.973f;

        private float _AIThrottleEvadeNovice = 0.75f;
        private float _AIThrottleEvadeSkilled = 1.0f;

        /// <summary>
        /// Every GameSpeed branch assigns the same 25, 50 and 100, so only the individual property
        /// setters change these.
        /// </summary>
        private float _cameraPositionStiffness = 25f;
        private float _cameraPositionDamping = 50f;
        private float _cameraPositionMass = 100f;

        /// <summary>
        /// Defines the maximum altitude.
        /// </summary>
        private float _ceilingAltitudeY = 250f;

        /// <summary>
        /// Defines the minimum altitude.
        /// </summary>
        private float _floorAltitudeY = -250f;

        /// <summary>
        /// Width of the warning band just inside both the ceiling and the floor;
        /// GetAltitudeWarningSeverity divides by it.
        /// </summary>
        private float _altitudeWarningDistanceY = 50f;
        /// <summary>
        /// Filled by AddTeamMember; the Entities property returns this same list object, so callers
        /// can change its contents directly.
        /// </summary>
        private List<IEntity> _entities;
        private Dictionary<Teams, Team> _teamsList;
        private GameSpeed _gameSpeed;
        #endregion Fields

        #region Init
        /// <summary>
        /// Initializes a new instance of the World class.
        /// </summary>
        public World()
        {
            // Both teams are created here because Reset and GetTeamBalanceSkill index the Allies
            // and Axis keys directly; a dictionary assigned through TeamsList must hold both keys
            // as well.
            _entities = new List<IEntity>();
            _teamsList = new Dictionary<Teams, Team>();
            Team alliesTeam = new Team(Teams.Allies);
            _teamsList.Add(Teams.Allies, alliesTeam);

            Team axisTeam = new Team(Teams.Axis);
            _teamsList.Add(Teams.Axis, axisTeam);

        }

        /// <summary>
        /// Defines the dynamically changing flight floor (min altitude) and flight ceiling (max altitude).
        /// </summary>
        public float CeilingAltitudeY
        {
            get { return _ceilingAltitudeY; }
            set { _ceilingAltitudeY = value; }
        }

        /// <inheritdoc cref="CeilingAltitudeY"/>
        public float FloorAltitudeY
        {
            get { return _floorAltitudeY; }
            set { _floorAltitudeY = value; }
        }

        /// <summary>
        /// Defines the dynamically changing distance where the altitude warning sirens are played.
        /// </summary>
        public float AltitudeWarningDistanceY
        {
            get { return _altitudeWarningDistanceY; }
            set { _altitudeWarningDistanceY = value; }
        }

        #endregion

        #region Properties

        public List<IEntity> Entities
        {
            get { return _entities; }
        }

        /// <summary>
        /// Returns the type of the last allied aircraft added.
        /// </summary>
        public PlayerVehicle LastAlliedVehicle
        {
            get { return _lastAlliedVehicle; }
        }

        public PlayerVehicle LastAxisVehicle
        {
            get { return _lastAxisVehicle; }
        }

        public int AlliesTeamCapacity
        {
            get { return _alliesTeamCapacity; }
            set { _alliesTeamCapacity = value; }
        }

        public int AxisTeamCapacity
        {
            get { return _axisTeamCapacity; }
            set { _axisTeamCapacity = value; }
        }

        public int AlliesTeamCount
        {
            get { return _alliesTeamCount; }
            set { _alliesTeamCount = value; }
        }

        public int AxisTeamCount
        {
            get { return _axisTeamCount; }
            set { _axisTeamCount = value; }
        }

        /// <summary>
        /// Dictionary representing the teams.
        /// </summary>
        /// <remarks>
        /// Holds the Allies and Axis teams, keyed by their team enum.
        /// </remarks>
        public Dictionary<Teams, Team> TeamsList
        {
            get { return _teamsList; }
            set { _teamsList = value; }
        }

        public GameSpeed GameSpeed
        {
            get { return _gameSpeed; }
            set
            {
                _gameSpeed = value;
                // Speedy sets speed, rotation and extra revs to 1.5, 1.5 and 1.25, MANIC to 2, 2.5
                // and 2; both lower the shot chances by 0.01 and raise the novice evade throttle
                // to 0.85. Any other value restores the starting values.
                switch (_gameSpeed)
                {
                    case GameSpeed.Speedy:
                        _modifierSpeed = 1.5f;
                        _modifierRotation = 1.5f;
                        _modifierExtraRevs = 1.25f;
                        _AISecondaryShotChanceNovice = 0.983f;
                        _AISecondaryShotChanceSkilled = 0.963f;
                        _AIThrottleEvadeNovice = 0.85f;
                        _AIThrottleEvadeSkilled = 1.0f;
                        _cameraPositionStiffness = 25f;
                        _cameraPositionDamping = 50f;
                        _cameraPositionMass = 100f;

                        // These AIPilot members are set through the type itself, so the change
                        // reaches every AI pilot, not only this world's, until they are set again.
                        AIPilot.AvoidAircraftCollisionDontManeuverChance = 0.25f;
                        AIPilot.AvoidBulletHitDontManeuverChance = 0.1f;
                        AIPilot.FullThrottleMaxRangeScaleThreatFront = 0.85f;
                        AIPilot.EvadeThrottleMaxRangeScaleThreatBehind = 1.35f;

                        break;

                    case GameSpeed.MANIC:
                        _modifierSpeed = 2f;
                        _modifierRotation = 2.5f;
                        _modifierExtraRevs = 2f;
                        _AISecondaryShotChanceNovice = 0.983f;
                        _AISecondaryShotChanceSkilled = 0.963f;
                        _AIThrottleEvadeNovice = 0.85f;
                        _AIThrottleEvadeSkilled = 1.0f;
                        _cameraPositionStiffness = 25f;
                        _cameraPositionDamping = 50f;
                        _cameraPositionMass = 100f;

                        AIPilot.AvoidAircraftCollisionDontManeuverChance = 0.1f;
                        AIPilot.AvoidBulletHitDontManeuverChance = 0.05f;
                        AIPilot.FullThrottleMaxRangeScaleThreatFront = 0.65f;
                        AIPilot.EvadeThrottleMaxRangeScaleThreatBehind = 1.5f;

                        break;

                    default:
                        _modifierSpeed = 1f;
                        _modifierRotation = 1f;
                        _modifierExtraRevs = 1f;
                        _AISecondaryShotChanceNovice = 0.993f;
                        _AISecondaryShotChanceSkilled = 0.973f;
                        _AIThrottleEvadeNovice = 0.75f;
                        _AIThrottleEvadeSkilled = 1.0f;
                        _cameraPositionStiffness = 25f;
                        _cameraPositionDamping = 50f;
                        _cameraPositionMass = 100f;

                        // The default branch gives the highest don't-maneuver chances of the
                        // three, 0.5 each.
                        AIPilot.AvoidAircraftCollisionDontManeuverChance = 0.5f;
                        AIPilot.AvoidBulletHitDontManeuverChance = 0.5f;
                        AIPilot.FullThrottleMaxRangeScaleThreatFront = 0.95f;
                        AIPilot.EvadeThrottleMaxRangeScaleThreatBehind = 1.25f;

                        break;
                }
            }
        }

        public float ModifierSpeed
        {
            get { return _modifierSpeed; }
            set { _modifierSpeed = value; }
        }

        public float ModifierRotation
        {
            get { return _modifierRotation; }
            set { _modifierRotation = value; }
        }

        public float ModifierExtraRevs
        {
            get { return _modifierExtraRevs; }
            set { _modifierExtraRevs = value; }
        }

        public float AISecondaryShotChanceNovice
        {
            get { return _AISecondaryShotChanceNovice; }
            set { _AISecondaryShotChanceNovice = value; }
        }

        public float AISecondaryShotChanceSkilled
        {
            get { return _AISecondaryShotChanceSkilled; }
            set { _AISecondaryShotChanceSkilled = value; }
        }

        public float AIThrottleEvadeNovice
        {
            get { return _AIThrottleEvadeNovice; }
            set { _AIThrottleEvadeNovice = value; }
        }

        public float AIThrottleEvadeSkilled
        {
            get { return _AIThrottleEvadeSkilled; }
            set { _AIThrottleEvadeSkilled = value; }
        }

        public float CameraPositionStiffness
        {
            get { return _cameraPositionStiffness; }
            set { _cameraPositionStiffness = value; }
        }

        public float CameraPositionDamping
        {
            get { return _cameraPositionDamping; }
            set { _cameraPositionDamping = value; }
        }

        public float CameraPositionMass
        {
            get { return _cameraPositionMass; }
            set { _cameraPositionMass = value; }
        }

        /// <summary>
        /// Damage multiplier property. 
        /// Returns _modifierSpeed * _modifierRotation as a float.
        /// </summary>
        public float ModifierDamage
        {
            // Product of the two modifiers: 1 by default, 2.25 at Speedy (1.5 × 1.5) and 5 at
            // MANIC (2 × 2.5). The setter discards its value.
            get { return _modifierSpeed * _modifierRotation; }
            set { }
        }

        /// <summary>
        /// Modifier rocket award target property.
        /// Returns the minimum value of _modifierSpeed or _modifierRotation. 
        /// </summary>
        public float ModifierRocketAwardTarget
        {
            // The smaller of the two modifiers: 1 by default, 1.5 at Speedy and 2 at MANIC; the
            // setter discards its value like ModifierDamage.
            get { return Math.Min(_modifierSpeed, _modifierRotation); }
            set { }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Clears both teams' stats and sets their AISkill to 0; counts, entities and last vehicles
        /// are left as they are.
        /// </summary>
        public void Reset()
        {
            _teamsList[Teams.Allies].Stats.Reset();
            _teamsList[Teams.Axis].Stats.Reset();
            _teamsList[Teams.Allies].AISkill = 0.0f;
            _teamsList[Teams.Axis].AISkill = 0.0f;
        }

        /// <summary>
        /// Returns 0 for any team with a human player on it, and 0 for both teams when two active
        /// players sit on opposite sides; otherwise it measures how far the team trails, scaled to
        /// 0..1.
        /// </summary>
        public float GetTeamBalanceSkill(Teams team)
        {
            float skill = 0f;

            // With both players on one side, only the other side can get a nonzero skill.
            if (LegendsGame.PlayerManager.BothPlayersActive)
            {
                if (LegendsGame.PlayerManager.PlayerOne.Team != LegendsGame.PlayerManager.PlayerTwo.Team)
                {
                    return skill;
                }

                if (team == LegendsGame.PlayerManager.PlayerOne.Team)
                {
                    return skill;
                }
            }
            else
            {
                // With at most one active player, that player's team gets 0; with neither active,
                // both teams fall through to the score check.
                if (LegendsGame.PlayerManager.PlayerOne.Active && LegendsGame.PlayerManager.PlayerOne.Team == team)
                {
                    return skill;
                }
                if (LegendsGame.PlayerManager.PlayerTwo.Active && LegendsGame.PlayerManager.PlayerTwo.Team == team)
                {
                    return skill;
                }
            }

            Team worldTeam = _teamsList[team];
            // OppositeTeam must name a key present in _teamsList.
            Team worldOppositeTeam = _teamsList[worldTeam.OppositeTeam];

            int teamScore = worldTeam.Stats.Score;
            int oppositeTeamScore = worldOppositeTeam.Stats.Score;

            // A leading or tied team keeps 0. The margin is capped at 300: scoring 450 against 600
            // gives 150 / 300 = 0.5, and a deficit of 400 gives 1.
            if (teamScore < oppositeTeamScore)
            {
                int scoreMargin = oppositeTeamScore - teamScore;
                if (scoreMargin > 0)
                {
                    skill = MathHelper.Lerp(0f, 1f, Math.Min((float)scoreMargin, 300f) / 300f);
                }
            }

            return skill;
        }

        /// <summary>
        /// Counts the item for its side and records its vehicle as that side's latest, which the
        /// GetNext methods read.
        /// </summary>
        public void AddTeamMember(IAircraftEntity item)
        {
            switch (item.Team)
            {
                case Teams.Allies:
                    _alliesTeamCount++;
                    _lastAlliedVehicle = item.PlayerVehicle;
                    break;

                case Teams.Axis:
                    _axisTeamCount++;
                    _lastAxisVehicle = item.PlayerVehicle;
                    break;
            }

            // An item whose team is neither Allies nor Axis is still added, but no count changes.
            _entities.Add(item);
        }



        /// <summary>
        /// Returns the enum value after the last allied vehicle added, wrapping to the first entry
        /// of Constants.AlliedVehicles once it passes the last. The result is only an allied type
        /// when that array holds consecutive enum values in ascending order. Nothing here stores
        /// the result, so repeated calls return the same value until AddTeamMember records a new
        /// allied vehicle.
        /// </summary>
        public PlayerVehicle GetNextAlliedVehicle()
        {
            PlayerVehicle nextVehicle = this._lastAlliedVehicle;

            // Choose the next aircraft.
            nextVehicle = nextVehicle + 1;

            // Roll-back if we have gone past the end of the list.
            if (nextVehicle > Constants.AlliedVehicles[Constants.AlliedVehicles.GetUpperBound(0)])
            {
                nextVehicle = Constants.AlliedVehicles[Constants.AlliedVehicles.GetLowerBound(0)];
            }

            return nextVehicle;
        }

        /// <summary>
        /// Same stepping and wrap-around as GetNextAlliedVehicle, over Constants.AxisVehicles and
        /// the last axis vehicle added.
        /// </summary>
        public PlayerVehicle GetNextAxisVehicle()
        {
            PlayerVehicle nextVehicle = this._lastAxisVehicle;

            // Choose the next aircraft.
            nextVehicle = nextVehicle + 1;

            // Roll-back if we have gone past the end of the list.
            if (nextVehicle > Constants.AxisVehicles[Constants.AxisVehicles.GetUpperBound(0)])
            {
                nextVehicle = Constants.AxisVehicles[Constants.AxisVehicles.GetLowerBound(0)];
            }

            return nextVehicle;
        }

        /// <summary>
        /// Returns 0 between the two warning bands and rises linearly to 1 across the band next to
        /// the ceiling or floor. With ceiling 250, floor -250 and a band of 50: height 225 gives 25
        /// / 50 = 0.5, height 260 clamps to 1, and -240 gives 40 / 50 = 0.8.
        /// </summary>
        public float GetAltitudeWarningSeverity(IEntity entity)
        {
            float severity = 0f;
            float height = entity.WorldPosition.Y;

            if (height > _ceilingAltitudeY - _altitudeWarningDistanceY)
            {
                float dangerHeight = Math.Abs(height - (_ceilingAltitudeY - _altitudeWarningDistanceY));
                severity = MathHelper.Clamp(dangerHeight / _altitudeWarningDistanceY, 0f, 1f);
            }
            else if (height < _floorAltitudeY + _altitudeWarningDistanceY)
            {
                float dangerHeight = Math.Abs(height - (_floorAltitudeY + _altitudeWarningDistanceY));
                severity = MathHelper.Clamp(dangerHeight / _altitudeWarningDistanceY, 0f, 1f);
            }

            return severity;
        }

        #endregion Methods
    }
}
