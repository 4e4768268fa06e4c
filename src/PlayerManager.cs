/*
 * Owns the two local players, each with its own camera, and applies camera settings to both at
 * once. Players are reached through an indexer keyed by ParticipantIndex. Which players are active
 * decides DefaultPlayer, BulletDamageModifier and the camera distance result, while
 * RenderCameraPlayer picks the camera used for drawing. The static buy helpers check the gamer
 * signed in on a controller, then open the sign-in guide, show a message screen or open the
 * marketplace.
 */
namespace Legends
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using System;
    using Legends.Screens;

    public class PlayerManager
    {
        /// <summary>
        /// Starts at the enum's zero value; RenderCamera treats any value other than Two as player
        /// one.
        /// </summary>
        private ParticipantIndex _renderCameraPlayer;
        /// <summary>
        /// A fixed pair built when the field is set up: player one with the Spitfire on controller
        /// one, and player two with the BF109 on controller two.
        /// </summary>
        private Player[] _players = new Player[] { new Player(ParticipantIndex.One, PlayerIndex.One, PlayerVehicle.Spitfire, true), new Player(ParticipantIndex.Two, PlayerIndex.Two, PlayerVehicle.BF109, false) };

        public PlayerManager(float fov, float aspectRatio, float nearPlane, float farPlane)
        {
            // Both cameras must exist before SetProjections runs, because it calls into each
            // player's camera.
            this[ParticipantIndex.One].Camera = new Camera(fov, aspectRatio, nearPlane, farPlane);
            this[ParticipantIndex.Two].Camera = new Camera(fov, aspectRatio, nearPlane, farPlane);
            this.SetProjections(fov, aspectRatio, nearPlane, farPlane);
        }

        public Player[] Players
        {
            get { return _players; }
        }

        public Player this[ParticipantIndex participantIndex]
        {
            // Casts the enum to an array index, so only values whose integer is 0 or 1 are in
            // range for this two-element array.
            get { return this._players[(int) participantIndex]; }
            set { this._players[(int) participantIndex] = value; }
        }

        /// <summary>
        /// Picks the response from CanPlayerBuyGame. Not signed in opens the sign-in guide with one
        /// pane and online-only off. Not on Xbox Live, or lacking the purchase privilege, each show
        /// a screen explaining why. The remaining case, PlayerCanBuy, opens the marketplace for
        /// that controller.
        /// </summary>
        public static void HandleBuyGame(PlayerIndex playerIndex, LegendsGame game)
        {
            switch (CanPlayerBuyGame(playerIndex))
            {
                case PlayerBuyStates.PlayerNotSignedIn:
                        Guide.ShowSignIn(1, false);
                        break;

                case PlayerBuyStates.PlayerNotOnXboxLive:
                    {
                        string text = "An Xbox Live profile is required\r\nto unlock the full game.\r\nPlease try again using a profile\r\nsigned-in to Xbox Live.";
                        MessageBoxScreen screen = new MessageBoxScreen(text, false);
                        LegendsGame.ScreenManager.AddScreen(screen);
                        break;
                    }
                case PlayerBuyStates.PlayerLacksPrivilage:
                    {
                        string str2 = "Your profile is unable\r\nto unlock the full game\r\n(it may be a child profile).\r\nPlease try again using an\r\nunrestricted Xbox Live profile.";
                        MessageBoxScreen screen2 = new MessageBoxScreen(str2, false);
                        LegendsGame.ScreenManager.AddScreen(screen2);
                        break;
                    }
                default:
                        Guide.ShowMarketplace(playerIndex);
                        break;
            }
        }

        public static PlayerBuyStates CanPlayerBuyGame(PlayerIndex playerIndex)
        {
            // Checks run in order: a gamer signed in on that controller, then a Live connection,
            // then the purchase privilege. The first check that fails decides the result.
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer == null)
            {
                return PlayerBuyStates.PlayerNotSignedIn;
            }
            if (!gamer.IsSignedInToLive)
            {
                return PlayerBuyStates.PlayerNotOnXboxLive;
            }
            if (gamer.Privileges.AllowPurchaseContent)
            {
                return PlayerBuyStates.PlayerCanBuy;
            }
            return PlayerBuyStates.PlayerLacksPrivilage;
        }


        public Player PlayerOne
        {
            get { return this[ParticipantIndex.One]; }
        }

        public Player PlayerTwo
        {
            get { return this[ParticipantIndex.Two]; }
        }

        /// <summary>
        /// Prefers player one when active, then player two if only it is active, and returns player
        /// one when neither is active.
        /// </summary>
        public Player DefaultPlayer
        {
            get
            {
                Player result = null;
                if (this.PlayerOne.Active)
                {
                    result = this.PlayerOne;
                }
                else if (this.PlayerTwo.Active)
                {
                    result = this.PlayerTwo;
                }
                else
                {
                    result = this.PlayerOne;
                }
                return result;
            }
        }

        public bool PlayerOneActive
        {
            get
            {
                return this[ParticipantIndex.One].Active;
            }
            set
            {
                this[ParticipantIndex.One].Active = value;
            }
        }

        public bool PlayerTwoActive
        {
            get
            {
                return this[ParticipantIndex.Two].Active;
            }
            set
            {
                this[ParticipantIndex.Two].Active = value;
            }
        }

        public bool BothPlayersActive
        {
            get
            {
                return (this.PlayerOneActive && this.PlayerTwoActive);
            }
        }
        public bool NoPlayersActive
        {
            get
            {
                return (!this.PlayerOneActive && !this.PlayerTwoActive);
            }
        }

        /// <summary>
        /// Gives 1 only when both players are active; one active player or none gives 0.
        /// </summary>
        public float BulletDamageModifier
        {
            get
            {
                if (this.BothPlayersActive)
                {
                    return 1f;
                }
                return 0f;
            }
        }

        public ParticipantIndex RenderCameraPlayer
        {
            get
            {
                return this._renderCameraPlayer;
            }
            set
            {
                this._renderCameraPlayer = value;
            }
        }

        /// <summary>
        /// Any RenderCameraPlayer value other than Two, including unexpected ones, selects player
        /// one's camera.
        /// </summary>
        public Camera RenderCamera
        {
            get
            {
                Camera camera = null;
                switch (this._renderCameraPlayer)
                {
                    case ParticipantIndex.Two:
                            camera = this[ParticipantIndex.Two].Camera;
                            break;

                    default:
                            camera = this[ParticipantIndex.One].Camera;
                            break;
                }
                return camera;
            }
        }

        /// <summary>
        /// Gives both cameras the same projection settings, whether each player is active or not.
        /// </summary>
        public void SetProjections(float fieldOfView, float aspectRatio, float nearPlane, float farPlane)
        {
            this[ParticipantIndex.One].Camera.SetProjections(fieldOfView, aspectRatio, nearPlane, farPlane);
            this[ParticipantIndex.Two].Camera.SetProjections(fieldOfView, aspectRatio, nearPlane, farPlane);
        }

        /// <summary>
        /// Both cameras get the same player position.
        /// </summary>
        public void SetView(Vector3 playerPosition)
        {
            this[ParticipantIndex.One].Camera.SetView(playerPosition);
            this[ParticipantIndex.Two].Camera.SetView(playerPosition);
        }

        public void SetCameraPositionPhysicsDefault()
        {
            this[ParticipantIndex.One].Camera.SetCameraPositionPhysicsDefault();
            this[ParticipantIndex.Two].Camera.SetCameraPositionPhysicsDefault();
        }

        public void SetCameraPositionPhysics(float stiffness, float damping, float mass)
        {
            this[ParticipantIndex.One].Camera.SetCameraPositionPhysics(stiffness, damping, mass);
            this[ParticipantIndex.Two].Camera.SetCameraPositionPhysics(stiffness, damping, mass);
        }

        /// <summary>
        /// Uses the nearer camera when both players are active, so distances 50 and 20 give 20.
        /// With only player one active it uses camera one. In every other case, including no active
        /// player, it uses camera two.
        /// </summary>
        public float GetDistanceFromCameraForPlayers(Vector3 position)
        {
            float cameraDistance = 0f;
            if (this.BothPlayersActive)
            {
                float distanceOne = this.GetDistanceFromCamera(this[ParticipantIndex.One].Camera, position);
                float distanceTwo = this.GetDistanceFromCamera(this[ParticipantIndex.Two].Camera, position);
                cameraDistance = Math.Min(distanceOne, distanceTwo);
            }
            else if (this.PlayerOneActive)
            {
                cameraDistance = this.GetDistanceFromCamera(this[ParticipantIndex.One].Camera, position);
            }
            else
            {
                cameraDistance = this.GetDistanceFromCamera(this[ParticipantIndex.Two].Camera, position);
            }
            return cameraDistance;
        }

        public float GetDistanceFromCamera(Camera camera, Vector3 position)
        {
            // Straight-line distance between the camera position and the point.
            return Math.Abs((camera.Position - position).Length());
        }
    }
}
