/*
 * Holds the per-seat state of one match participant: its participant slot, the controller index it
 * reads from, its vehicle, its stats, its camera and an active flag. Controls, Name and Team are
 * not stored. They are worked out again on every read, so changing PlayerControlIndex or Vehicle
 * changes them at once.
 */
using System;

using Microsoft.Xna.Framework;

using Legends.Common;

namespace Legends
{
	public class Player
	{
		private string _name = String.Empty;
        private bool _active;
        private Camera _camera;

        private ParticipantIndex _playerIndex;
        private PlayerIndex _playerControlIndex;

        private PlayerStats _stats;
        private PlayerVehicle _vehicle;

		private float _lastLeavingCombatZoneSeverity;

		public string Name 
        { 
            get 
            {
                // An inactive seat reports the fixed label "CPU" and never reads GameControls, so
                // its controller index does not matter for Name.
                if (_active) return Controls.Name;
                return "CPU";
            } 
        }

        public static string FormatUnknownPlayerName(PlayerIndex playerControlIndex)
        {
            // PlayerIndex values start at zero, so PlayerIndex.One gives "Pilot 1" and
            // PlayerIndex.Two gives "Pilot 2".
            return String.Format("Pilot {0}", (int)playerControlIndex + 1);
        }

        public Player(ParticipantIndex playerIndex, PlayerIndex playerControlIndex, PlayerVehicle vehicle, bool active)
		{
            _active = active;

            _playerIndex = playerIndex;
            _playerControlIndex = playerControlIndex;

            _vehicle = vehicle;

            // Each Player starts with its own empty stats object, and no setter replaces it.
            _stats = new PlayerStats();

            _lastLeavingCombatZoneSeverity = 0.0f;
		}

        public ParticipantIndex PlayerIndex { get { return _playerIndex; } }

        public PlayerIndex PlayerControlIndex
        {
            get { return _playerControlIndex; }
            set { _playerControlIndex = value; }
        }
        
        /// <summary>
        /// Looked up on each read from the shared GameControls instance, so a new
        /// PlayerControlIndex takes effect on the next access.
        /// </summary>
        public PlayerControls Controls { get { return GameControls.Instance[_playerControlIndex]; } }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public PlayerVehicle Vehicle
        {
            get { return _vehicle; }
            set { _vehicle = value; }
        }

        public PlayerStats Stats { get { return _stats; } }
        
        public Camera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        public Teams Team
        {
            // Derived from whatever vehicle is assigned now, not stored, so reassigning Vehicle
            // can change the team.
            get { return Legends.Team.GetTeamFromVehicle(_vehicle); }
        }       

		public float LastLeavingCombatZoneSeverity
		{
			get { return _lastLeavingCombatZoneSeverity; }
			set { _lastLeavingCombatZoneSeverity = value; }
		}
	}
}
