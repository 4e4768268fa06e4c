/*
 * Turns one player's control state into pilot commands once per frame. Update copies the view
 * toggles, keeps a free-look direction that fades after release, and turns stick input into a
 * target heading. Fire, maneuver and throttle pass through only while the aircraft is still
 * flying. The pilot stores just the player index and looks the player up again on every read, and
 * it reads the aircraft's heading and state without changing them.
 */
using System;
using Microsoft.Xna.Framework;

namespace Legends
{
    public class HumanPilot : IPilot
    {

        #region Fields

        private bool _changeView;
        private bool _zoomOutFull;
        private Vector2 _freeLookDirection;
        private bool _maneuver;
        private ParticipantIndex _playerIndex;
        private bool _shoot;
        private bool _shootSecondary;
        private float _throttle;
        private float _turnToAngle;
        private float _freeLookLife;
        /// <summary>
        /// Free-look life is set to 1 while the stick is held and drops by this much per second
        /// after release, so the last direction holds for about 2 seconds, or about 0.0083 per
        /// frame at 60 frames per second.
        /// </summary>
        private const float FREE_LOOK_DECAY_PER_SECOND = 0.5f;

        /// <summary>
        /// Casting the index into the shared player array on each access means a new PlayerIndex
        /// takes effect on the next read.
        /// </summary>
        private Player Player
        { get { return LegendsGame.PlayerManager.Players[(int)this._playerIndex]; } }

        #endregion

        #region Initialization

        public HumanPilot(ParticipantIndex playerIndex)
        {
            this._playerIndex = playerIndex;
        }

        #endregion

        #region Pilot Properties

        public ParticipantIndex PlayerIndex { get { return this._playerIndex; } set { this._playerIndex = value; } }
        public float TurnToAngle { get { return this._turnToAngle; } set { this._turnToAngle = value; } }
        #endregion

        #region IPilot members

        public bool Shoot { get { return this._shoot; } set { this._shoot = value; } }

        public bool ShootSecondary { get { return this._shootSecondary; } set { this._shootSecondary = value; } }

        public bool Maneuver { get { return this._maneuver; } set { this._maneuver = value; } }

        public bool ChangeView { get { return this._changeView; } set { this._changeView = value; } }

        public bool ZoomOutFull { get { return this._zoomOutFull; } set { this._zoomOutFull = value; } }

        public Vector2 FreeLookDirection { get { return this._freeLookDirection; } set { this._freeLookDirection = value; } }

        public float Throttle { get { return this._throttle; } set { this._throttle = value; } }

        public virtual void Update(TimeSpan time, TimeSpan elapsedTime, AircraftInGame aircraft)
        {
            this._changeView = this.Player.Controls.ChangeView;
            this._zoomOutFull = this.Player.Controls.ZoomOutFull;

            if (this.Player.Controls.FreeLookVector != Vector2.Zero)
            {
                this._freeLookDirection = this.Player.Controls.FreeLookVector;
                // Normalizing keeps only the direction, so a half-pushed stick looks as far as a
                // full push.
                this._freeLookDirection.Normalize();
                this._freeLookDirection.X = -this._freeLookDirection.X; // REVERSE THE X DIRECTION, BECAUSE OF AIRCRAFT LOOKS RIGHT THING
                this._freeLookLife = 1;
            }
            else
            {
                // Decay can leave life slightly below zero; the next frame then clears the
                // direction and pins life at exactly 0.
                if (this._freeLookLife > 0)
                    this._freeLookLife -= FREE_LOOK_DECAY_PER_SECOND * (float)elapsedTime.TotalSeconds;
                else
                {
                    this._freeLookDirection = Vector2.Zero;
                    this._freeLookLife = 0;
                }
            }


            if (!this._changeView && this.Player.Controls.MovementDetected)
            {
                if (this.Player.Controls.DirectionOffset != 0f)
                {
                    // A single 360 is added or removed: heading 350 plus offset 20 gives 10, and
                    // heading 10 plus offset -30 gives 340, so the result stays in [0, 360) only
                    // while the sum is between -360 and 720.
                    this.TurnToAngle = aircraft.Angle + this.Player.Controls.DirectionOffset;
                    if (this.TurnToAngle >= 360f)
                        this.TurnToAngle -= 360f;
                    else if (this.TurnToAngle < 0f)
                        this.TurnToAngle = 360f + this.TurnToAngle;
                }
                else
                {
                    this.TurnToAngle = this.Player.Controls.DirectionAngle;
                }
            }
            else
            {
                // Aiming at the current heading means no turn while the view is being changed or
                // the stick is idle.
                this.TurnToAngle = aircraft.Angle;
            }

            // View and free-look above are updated whatever the state, but once the aircraft
            // explodes, crashes or dies its fire, maneuver and throttle are forced off and to
            // zero.
            if ((aircraft.AircraftState != AircraftState.Exploding) &&
                (aircraft.AircraftState != AircraftState.Crashing) &&
                (aircraft.AircraftState != AircraftState.Dead))
            {
                this._shoot = (this.Player.Controls.Shoot);
                this._shootSecondary = (this.Player.Controls.ShootSecondary);
                this._maneuver = (this.Player.Controls.Maneuver);
                this._throttle = this.Player.Controls.Throttle;
            }
            else
            {
                this._shoot = false;
                this._shootSecondary = false;
                this._maneuver = false;
                this._throttle = 0f;
            }
        }
        #endregion
    }
}
