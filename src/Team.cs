/*
 * Holds one side's statistics and AI skill, and provides static helpers that map vehicles to sides
 * and pick the opposing vehicle. Allies and Axis are each other's opposite, and any other value
 * maps to Neutral.
 */
namespace Legends
{
    public class Team
    {
        private TeamStats _stats;
        private Teams _team;
        /// <summary>
        /// Starts at 0 until a caller assigns it.
        /// </summary>
        private float _aiSkill = 0;
        public Team()
        {
            _stats = new TeamStats();
        }
        /// <summary>
        /// Chains to the parameterless constructor so Stats is created here too.
        /// </summary>
        public Team(Teams team)
            :this()
        {
            _team = team;
        }


        public float AISkill
        {
            get { return _aiSkill; }
            set { _aiSkill = value; }
        }
        public TeamStats Stats
        {
            get { return _stats; }
            set { _stats = value; }
        }

        /// <summary>
        /// If the parameterless constructor was used, _team keeps the default Teams value and the
        /// result comes from that.
        /// </summary>
        public Teams OppositeTeam
        {
            get
            {
                return GetOppositeTeam(_team);
            }
        }

        public static Teams GetOppositeTeam(Teams team)
        {
            Teams oppositeTeam;
            switch (team)
            {
                case Teams.Allies:
                    oppositeTeam = Teams.Axis;
                    break;
                case Teams.Axis:
                    oppositeTeam = Teams.Allies;
                    break;
                default:
                    oppositeTeam = Teams.Neutral;
                    break;

            }
            return oppositeTeam;
        }


        /// <summary>
        /// The four vehicles split two per side: BF109 and FW190 for Axis, Spitfire and Tempest for
        /// Allies.
        /// </summary>
        public static Teams GetTeamFromVehicle(PlayerVehicle vehicle)
        {
            Teams team;
            switch (vehicle)
            {
                case PlayerVehicle.BF109:
                case PlayerVehicle.FW190:
                    team = Teams.Axis;
                    break;
                case PlayerVehicle.Spitfire:
                case PlayerVehicle.Tempest:
                    team = Teams.Allies;
                    break;
                default:
                    team = Teams.Neutral;
                    break;

            }
            return team;
        }



        /// <summary>
        /// Uses the other vehicle only when it is on the other side and the full game flag is set.
        /// For example, Spitfire against FW190 in the full game returns FW190, but against Tempest,
        /// or without the flag, it falls back to BF109.
        /// </summary>
        public static PlayerVehicle GetEnemyVehicle(PlayerVehicle playerVehicle, PlayerVehicle otherCurrentVehicle)
        {
            Teams playerVehicleTeam = Team.GetTeamFromVehicle(playerVehicle);
            Teams otherCurrentVehicleTeam = Team.GetTeamFromVehicle(otherCurrentVehicle);
            if (playerVehicleTeam != otherCurrentVehicleTeam && LegendsGame.IsFullGame)
            {
                return otherCurrentVehicle;
            }
            return GetEnemyVehicle(playerVehicle);
        }

        /// <summary>
        /// The fixed pairs are BF109 with Spitfire and FW190 with Tempest, in both directions; any
        /// other value keeps the initial BF109.
        /// </summary>
        public static PlayerVehicle GetEnemyVehicle(PlayerVehicle vehicle)
        {
            PlayerVehicle enemyVehicle = PlayerVehicle.BF109;
            switch (vehicle)
            {
                case PlayerVehicle.BF109:
                    enemyVehicle = PlayerVehicle.Spitfire;
                    break;
                case PlayerVehicle.FW190:
                    enemyVehicle = PlayerVehicle.Tempest;
                    break;
                case PlayerVehicle.Spitfire:
                    enemyVehicle = PlayerVehicle.BF109;
                    break;
                case PlayerVehicle.Tempest:
                    enemyVehicle = PlayerVehicle.FW190;
                    break;
            }
            return enemyVehicle;
        }
    }
}
