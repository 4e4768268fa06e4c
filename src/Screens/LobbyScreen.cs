/*
 * Runs the pre-match lobby, where one or two local players join with a controller, pick an
 * aircraft and choose the scene, game speed and goal. The constructor builds a small 3D scene (a
 * skybox and two display aircraft), cuts the viewport into screen regions and gives each player
 * slot its first state. Each frame, HandleInput moves each slot through Inactive, ChoosingAircraft
 * and Ready and steps the shared settings menu. Update swaps environment objects to match the
 * chosen scene and advances the 3D scene, and Draw renders that scene and then overlays the text
 * with one SpriteBatch pass. Once every joined player is Ready, the choices are saved to
 * LegendsGame.Settings and a LoadingScreen is started whose callback adds the play screen.
 * LoadContent must run before the first Draw, because the fonts and the padlock texture are loaded
 * there.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using Legends.Common;

namespace Legends.Screens
{
    /// <summary>
    /// Screen managed by the GameStateManagement screen manager. Its fields hold the per-player
    /// lobby state, the current menu choices and the pixel regions that Draw writes into.
    /// </summary>
    public class LobbyScreen : GameStateManagement.GameScreen
    {
        /// <summary>
        /// Phase in radians for the skybox sway. Draw advances it and wraps it into [0, 2π).
        /// </summary>
        private float _angle = 0f;
        private SpriteFont _controllerFont;
        /// <summary>
        /// Current environment, shared by both display aircraft and the skybox. Update replaces it
        /// whenever the scene selection no longer matches its type.
        /// </summary>
        private Environments.IEnvironment _environment;
        /// <summary>
        /// Display aircraft for player one, placed at +LobbyAircraftX. ChangeMenuAircraft swaps it
        /// for a new instance when the vehicle changes, so it is always passed by ref.
        /// </summary>
        private AircraftInMenu _lobbyAircraft1;
        /// <summary>
        /// Display aircraft for player two, mirrored at -LobbyAircraftX and replaced the same way
        /// as player one's.
        /// </summary>
        private AircraftInMenu _lobbyAircraft2;
        /// <summary>
        /// Settings row that left and right act on. Up and down clamp it between ChooseScene and
        /// ChooseGoal.
        /// </summary>
        private LobbyMenuItems _selectedMenuItem = LobbyMenuItems.ChooseScene;
        /// <summary>
        /// Lobby state of player one's slot. HandleInput moves it between the three
        /// LobbyPlayerState values, and Draw picks that slot's panel contents from it.
        /// </summary>
        private LobbyPlayerState _player1LobbyState;
        private LobbyPlayerState _player2LobbyState;
        private SpriteFont _infoFont;
        private SpriteFont _nameFont;
        /// <summary>
        /// All Rectangle regions are computed once, in the constructor, from
        /// LegendsGame.EntireViewport; nothing here recomputes them afterwards.
        /// </summary>
        private Rectangle _titleRegion;
        private Rectangle _sceneCaptionRegion;
        private Rectangle _sceneArrowsRegion;
        private Rectangle _sceneValueRegion;
        private Rectangle _gameSpeedCaptionRegion;
        private Rectangle _gameSpeedArrowsRegion;
        private Rectangle _gameSpeedValueRegion;
        private Rectangle _endGameCaptionRegion;
        private Rectangle _endGameArrowsRegion;
        private Rectangle _endGameValueRegion;
        private Rectangle _player1AircraftRegion;
        private Rectangle _player2AircraftRegion;
        private Rectangle _footerLeftRegion;
        private Rectangle _footerCenterRegion;
        private Rectangle _footerRightRegion;
        private Rectangle _player1NameRegion;
        private Rectangle _player1ModelRegion;
        private Rectangle _player1HintRegion;
        private Rectangle _player1InfoRegion;
        private Rectangle _player2NameRegion;
        private Rectangle _player2ModelRegion;
        private Rectangle _player2HintRegion;
        private Rectangle _player2InfoRegion;
        /// <summary>
        /// Set to black in the constructor and exposed through ClearColor.
        /// </summary>
        private Color _clearColor = Color.CornflowerBlue;
        private Texture2D _gradientTexture;
        /// <summary>
        /// Progress of the padlock bounce, from 0 to 1. It is reset to 0 when a player tries to
        /// ready with a locked option, Update advances it while it is below 1, and Draw turns it
        /// into padLockOffset. Its starting value of 1 means no bounce until the first refusal.
        /// </summary>
        private float _buyNowAnimate = 1f;
        private Texture2D _padlockTexture;
        private Color _fontColorBoth = new Color(255, 238, 214);
        private Color _fontColorPlayer1 = new Color(255, 238, 214);
        private Color _fontColorPlayer2 = new Color(255, 238, 214);
        /// <summary>
        /// Index into Constants.EndGameLimits. HandleInput keeps it between EndGameTypes.None and
        /// ScoreLimitLarge.
        /// </summary>
        private EndGameTypes _selectedEndGame;
        private GameMode _gameMode;
        /// <summary>
        /// Kept between GameSpeed.Normal and GameSpeed.MANIC by HandleInput. It is written back to
        /// the settings when the game starts.
        /// </summary>
        private GameSpeed _selectedGameSpeed;
        private bool _restartMusic = true;
        /// <summary>
        /// Skybox that Draw re-centres on the render camera every frame.
        /// </summary>
        private Skybox _skybox;
        /// <summary>
        /// Kept between Sunny and Dusk by HandleInput. The constructor loads it from the saved
        /// settings.
        /// </summary>
        private MenuEnvironment _selectedEnvironment = MenuEnvironment.Sunny;
        private SpriteFont _subHeadingFont;
        private SpriteFont _titleFont;

        private Vector3 CameraPlayerOffset = new Vector3(0,0,-66f);
        /// <summary>
        /// Holds the skybox and both display aircraft. ChangeMenuAircraft relies on each aircraft
        /// keeping its slot index here when it is replaced.
        /// </summary>
        public SceneItem Scene;

        /// <summary>
        /// Unit for score limits; used only by code outside this file, if at all.
        /// </summary>
        private const int ScoreLimitStep = 250;
        /// <summary>
        /// Both display aircraft share this magnitude, player one at +X and player two at -X, so
        /// they sit symmetrically about the view centre.
        /// </summary>
        private const float LobbyAircraftX = 20f;
        private const float LobbyAircraftY = -5f;
        
        /// <summary>
        /// Menu layout constants. CalcMenuItemTopOffsetUnscaled uses MENU_ITEM_SPACING; the
        /// settings rows themselves are placed by the LayoutManager regions.
        /// </summary>
        private const float MENU_ITEM_LEFT = 32;
        private const float MENU_ITEM_SPACING = 128;
        private const float MENU_ITEM_TOP_PERCENT = 0.7f;
        /// <summary>
        /// Scale applied to the padlock sprite wherever Draw places it.
        /// </summary>
        private const float PADLOCK_TEXTURE_SCALE = 0.15f;
        private const float SHOOT_BURST_SECONDS = 0.25f;

        /// <summary>
        /// The sign of the table entry decides the unit: positive means a points target, negative
        /// means a time limit in minutes shown as its absolute value, and zero means no goal. For
        /// example, an entry of -5 yields "5 minutes" and an entry of 1000 yields "1000 points".
        /// </summary>
        private static string FormatEndGameText(EndGameTypes endGameType)
        {
            string ret;
            // Indexes the limits table by the enum's integer value, so the enum order must match
            // the table order.
            int scoreLimit = Constants.EndGameLimits[(int)endGameType];
            if (scoreLimit > 0)
            {
                ret = string.Format("{0} points", scoreLimit);
            }
            else if (scoreLimit < 0)
            {
                ret = string.Format("{0} minutes", Math.Abs(scoreLimit));
            }
            else
            {
                ret = "None";
            }
            return ret;
        }

        /// <summary>
        /// Shows the enum member's own name, so GameSpeed.MANIC is displayed as "MANIC".
        /// </summary>
        private static string FormatGameSpeedText(GameSpeed gameSpeed)
        {
            return string.Format("{0}", gameSpeed);
        }

        /// <summary>
        /// Treats only positive limits as points. Zero and negative values both stay "None", unlike
        /// FormatEndGameText, which reads negatives as minutes.
        /// </summary>
        private string FormatScoreLimitText(int scoreLimit)
        {
            string ret = "None";
            if (scoreLimit > 0)
            {
                ret = string.Format("{0} points", scoreLimit);
            }
            return ret;
        }
               
        /// <summary>
        /// First entry of PlayerManager.Players. HandleInput and Draw read and change player one
        /// through this property.
        /// </summary>
        private Player PlayerOne
        {
            get { return LegendsGame.PlayerManager.Players[0]; }
        }

        /// <summary>
        /// Second entry of PlayerManager.Players, used the same way for player two.
        /// </summary>
        private Player PlayerTwo
        {
            get { return LegendsGame.PlayerManager.Players[1]; }
        }

        /// <summary>
        /// Builds the scene and layout and sets up the player slots. primaryController becomes
        /// player one's controller; restartMusic is only stored.
        /// </summary>
        public LobbyScreen(Game game, GameMode gameMode, int scoreLimit,
            bool restartMusic, PlayerIndex primaryController)
		{               
            _gameMode = gameMode;

            // Both players are cleared first and then only player one is switched back on with the
            // primary controller, so the lobby opens with one joined player.
            LegendsGame.PlayerManager.PlayerOne.Active = false;
            LegendsGame.PlayerManager.PlayerTwo.Active = false;

            LegendsGame.PlayerManager.PlayerOne.Active = true;
            LegendsGame.PlayerManager.PlayerOne.PlayerControlIndex = primaryController;
            // The goal always starts at the short time limit, while speed and scene come from the
            // saved settings, so the last used values carry over.
            _selectedEndGame = EndGameTypes.TimeLimitShort;
            _selectedGameSpeed = LegendsGame.Settings.GameSpeed;
            _selectedEnvironment = LegendsGame.Settings.Scene;


            // The environment must be set before GetMenuAircraft runs below, because each new
            // aircraft copies _environment.
            _environment = Environments.EnvironmentHelper.GetEnvironment(_selectedEnvironment);

            this.Scene = new SceneItem(game);
            Scene.Environment = _environment;

            // Fades in over 1.5 s and out over 0.5 s. Draw fades the back buffer to black while
            // TransitionPosition is above zero.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            _restartMusic = restartMusic;
            
            // The skybox is built around z = 16, the same point that InitCamera and Update aim the
            // view at. Draw later moves it onto the camera position every frame.
            _skybox = new Skybox(game, Scene.Environment.SkyboxType, new Vector3(0, 0, 16));
            _skybox.Radius = 15f;
            _skybox.Name = "Skybox";
            Scene.Add(_skybox);

            // Player one's aircraft starts at angle 120. LockOnTurnToAngle is turned off on both
            // aircraft.
            _lobbyAircraft1 = GetMenuAircraft(LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle, new Vector3(LobbyAircraftX, LobbyAircraftY, 16f));
            _lobbyAircraft1.LockOnTurnToAngle = false;
            _lobbyAircraft1.Angle = 120;
            Scene.Add(_lobbyAircraft1);
            
            // Player two's aircraft mirrors player one's position and starts at angle 180.
            _lobbyAircraft2 = GetMenuAircraft(LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle, new Vector3(-LobbyAircraftX, LobbyAircraftY, 16f));
            _lobbyAircraft2.Angle = 180;
            _lobbyAircraft2.LockOnTurnToAngle = false;
            Scene.Add(_lobbyAircraft2);        
            
            ClearColor = Color.Black;

            // Splits the whole viewport into a grid of 3 columns by 6 rows. The row fractions add
            // up to 1.0: a title row, three settings rows, a tall aircraft row and a footer row.
            // The assignments below index the result as [column, row].
            var layoutManager = new LayoutManager(LegendsGame.EntireViewport);
            var select = layoutManager.GetCellRectangles(
                new string[]{ "*", "0.15", "*" },
                new string[]{ "0.1", "0.10", "0.10", "0.10", "0.5", "0.1" },
                true);

            // Each settings row uses column 0 for the caption, column 1 for the arrows and column
            // 2 for the value. Row 4's outer columns become the two player panels.
            _titleRegion = select[1, 0];
            _sceneCaptionRegion = select[0, 1];
            _sceneArrowsRegion = select[1, 1];
            _sceneValueRegion = select[2, 1];
            _gameSpeedCaptionRegion = select[0, 2];
            _gameSpeedArrowsRegion = select[1, 2];
            _gameSpeedValueRegion = select[2, 2];
            _endGameCaptionRegion = select[0, 3];
            _endGameArrowsRegion = select[1, 3];
            _endGameValueRegion = select[2, 3];
            _player1AircraftRegion = select[0, 4];
            _player2AircraftRegion = select[2, 4];
            _footerLeftRegion = select[0, 5];
            _footerCenterRegion = select[1, 5];
            _footerRightRegion = select[2, 5];

            // Subdivides player one's panel into name, model, hint and info rows. The content uses
            // column 1, so the 0.3 column on the panel's left side is left empty.
            select = layoutManager.GetCellRectangles(
                 new string[] { "0.3", "*" },
                 new string[] { "0.1", "*", "0.1", "0.3" },
                _player1AircraftRegion);
            _player1NameRegion = select[1, 0];
            _player1ModelRegion = select[1, 1];
            _player1HintRegion = select[1, 2];
            _player1InfoRegion = select[1, 3];

            // Player two's panel mirrors player one's: the content uses column 0, leaving the 0.3
            // column on its right empty.
            select = layoutManager.GetCellRectangles(
                 new string[] { "*", "0.3" },
                 new string[] { "0.1", "*", "0.1", "0.3" },
                _player2AircraftRegion);
            _player2NameRegion = select[0, 0];
            _player2ModelRegion = select[0, 1];
            _player2HintRegion = select[0, 2];
            _player2InfoRegion = select[0, 3];

            // Every active player starts out choosing an aircraft. In Duel the other player's
            // vehicle is then set from this one through Team.GetEnemyVehicle, and that display
            // aircraft is rebuilt to match.
            if (PlayerOne.Active)
            {
                _player1LobbyState = LobbyPlayerState.ChoosingAircraft;
                if (_gameMode == GameMode.Duel)
                {
                    PlayerTwo.Vehicle = Team.GetEnemyVehicle(PlayerOne.Vehicle);
                    ChangeMenuAircraft(ref _lobbyAircraft2, PlayerTwo.Vehicle);
                }
            }
            else
            {
                // An inactive slot stays open for any free controller to join from HandleInput.
                _player1LobbyState = LobbyPlayerState.Inactive;
            }
            if (PlayerTwo.Active)
            {
                _player2LobbyState = LobbyPlayerState.ChoosingAircraft;
                if (_gameMode == GameMode.Duel)
                {
                    PlayerOne.Vehicle = Team.GetEnemyVehicle(PlayerTwo.Vehicle);
                    ChangeMenuAircraft(ref _lobbyAircraft1, PlayerOne.Vehicle);
                }
            }
            else
            {
                _player2LobbyState = LobbyPlayerState.Inactive;
            }

            // Sets both cameras up only after the scene exists; Update keeps re-aiming them at the
            // same point.
            InitCamera();
        }

        public Color ClearColor
        {
            get { return _clearColor; }
            set { _clearColor = value; }
        }

        public Environments.IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        public MenuEnvironment SelectedEnvironment
        {
            get { return _selectedEnvironment; }
        }

        /// <summary>
        /// Team size passed to the play screens: 5 for AirWar, 2 for Patrol and AirShow, 1 for
        /// Duel. Any other mode falls back to 5.
        /// </summary>
        public int SelectedTeamSize
        {
            get
            {
                switch (this._gameMode)
                {
                    case GameMode.AirWar:
                        return 5;
                    case GameMode.Patrol:
                        return 2;
                    case GameMode.Duel:
                        return 1;
                    case GameMode.AirShow:
                        return 2;
                    default:
                        return 5;
                }
            }
        }

        /// <summary>
        /// Replaces a display aircraft with one of the given vehicle. Nothing is rebuilt if the
        /// current shape already matches one of the four listed vehicles; any other vehicle is
        /// always rebuilt.
        /// </summary>
        private void ChangeMenuAircraft(ref AircraftInMenu aircraft, PlayerVehicle vehicle)
        {
            switch (vehicle)
                    {                                
                        case PlayerVehicle.BF109:
                            if (aircraft.Shape is Shapes.BF109Shape)
                            {
                                return;
                            }
                            break;
                        case PlayerVehicle.FW190:
                            if (aircraft.Shape is Shapes.FW190Shape)
                            {
                                return;
                            }
                            break;
                        case PlayerVehicle.Tempest:
                            if (aircraft.Shape is Shapes.TempestShape)
                            {
                                return;
                            }
                            break;
                        case PlayerVehicle.Spitfire:
                            if (aircraft.Shape is Shapes.SpitfireShape)
                            {
                                return;
                            }
                            break;
                    }
                // The new aircraft keeps the old one's position and angle and is written into the
                // same Scene slot. The caller's field is updated through ref, so later code sees
                // the new instance.
                var position = aircraft.Position;
                var angle = aircraft.Angle;
                var index = Scene.IndexOf(aircraft);
                aircraft = GetMenuAircraft(vehicle, position);
                aircraft.Angle = angle;
                Scene[index] = aircraft;                
        }

        /// <summary>
        /// Creates a display aircraft with the screen manager's Game and the current _environment,
        /// so _environment must already be set.
        /// </summary>
        private AircraftInMenu GetMenuAircraft(PlayerVehicle vehicle, Vector3 initialPosition)
        {            
            var newAircraft = new AircraftInMenu(LegendsGame.ScreenManager.Game, vehicle, initialPosition);
            newAircraft.Environment = _environment;
            // Sets the particle ageing rate of the aircraft's shoot system to 4 per second.
            newAircraft.ShootSystem.AgePerSecond = 4f;   
            return newAircraft;
        }

        /// <summary>
        /// Sets a 45° field of view, the aspect ratio of the whole viewport and clip planes from 1
        /// to 1000, then aims at (0, 0, 16) where the lobby scene sits. Both cameras get the
        /// default style and render to the full viewport, because the lobby is a single screen.
        /// </summary>
        public void InitCamera()
        {
            //  Create our camera            
            float viewAngle = MathHelper.PiOver4;
            float aspectRatio = LegendsGame.EntireViewport.AspectRatio;
            float nearClip = 1f;
            float farClip = 1000f;

            LegendsGame.PlayerManager.SetCameraPositionPhysicsDefault();
            LegendsGame.PlayerManager.SetProjections(viewAngle, aspectRatio, nearClip, farClip);
            LegendsGame.PlayerManager.SetView(new Vector3(0, 0, 16f));

            LegendsGame.PlayerManager[ParticipantIndex.One].Camera.CameraStyle = CameraStyle.Default;
            LegendsGame.PlayerManager[ParticipantIndex.Two].Camera.CameraStyle = CameraStyle.Default;

            LegendsGame.PlayerManager[ParticipantIndex.One].Camera.RenderCameraMode = CameraManagerRenderMode.EntireViewport;
            LegendsGame.PlayerManager[ParticipantIndex.Two].Camera.RenderCameraMode = CameraManagerRenderMode.EntireViewport;
        }

        /// <summary>
        /// Runs once per frame in a fixed order: player one's state machine, the trial-only
        /// marketplace button, player two's state machine, menu navigation, and finally leaving or
        /// starting. The presses consumed by an earlier step are cleared so later steps cannot act
        /// on them again.
        /// </summary>
        public override void HandleInput(GameControls input)
        {
            // Set when a slot changes state this frame. They stop that player's own direction
            // input from also moving the menu in the same frame.
            bool player1ServiceChange = false;
            bool player2ServiceChange = false;
            bool goBack = false;
            bool gameStart = false;

            // Controller that pressed Start, and controller that pressed menu select, this frame;
            // each is null when no controller pressed it.
            var startWho = GameControls.Instance.StartPressedWho;
            var menuWho = GameControls.Instance.MenuSelectWho;

            switch(_player1LobbyState)
            {
                case LobbyPlayerState.Inactive:
                    // A free slot prefers the controller that pressed select and falls back to the
                    // one that pressed Start. A controller already owned by the other active slot
                    // is refused; for example, with player two on pad Two, a press on pad Two
                    // never joins player one.
                    PlayerIndex? newPlayerIndex1 = null;
                    if (menuWho.HasValue)
                    {
                        if (_player2LobbyState == LobbyPlayerState.Inactive ||
                            menuWho.Value != PlayerTwo.PlayerControlIndex)
                        {
                            newPlayerIndex1 = menuWho;
                        }
                    }
                    if (!newPlayerIndex1.HasValue && startWho.HasValue)
                    {
                        if (_player2LobbyState == LobbyPlayerState.Inactive ||
                            startWho.Value != PlayerTwo.PlayerControlIndex)
                        {
                            newPlayerIndex1 = startWho;
                        }
                    }
                    if (newPlayerIndex1.HasValue)
                    {
                        PlayerOne.Active = true;
                        PlayerOne.PlayerControlIndex = newPlayerIndex1.Value;
                        _player1LobbyState = LobbyPlayerState.ChoosingAircraft;
                        player1ServiceChange = true;
                        // Clears both presses so that player two's block below cannot act on the
                        // same press.
                        menuWho = null;
                        startWho = null;
                    }
                    break;
                case LobbyPlayerState.ChoosingAircraft:
                    // Cancel, or Start from this player's own controller, backs out. If player two
                    // has not joined, backing out means leaving the lobby.
                    if (PlayerOne.Controls.MenuCancel || 
                        (startWho.HasValue && startWho.Value == PlayerOne.PlayerControlIndex))
                    {
                        PlayMenuClick();
                        if (_player2LobbyState == LobbyPlayerState.Inactive)
                        {
                            goBack = true;
                        }
                        else
                        {
                            // When player two remains, player one drops out. Outside Duel the
                            // vehicle resets to the team default (BF109 for Axis, Spitfire
                            // otherwise). In Duel it is left unchanged, because it is derived from
                            // the opponent's vehicle.
                            if (_gameMode != GameMode.Duel)
                            {
                                switch (PlayerOne.Team)
                                {
                                    case Teams.Axis:
                                        PlayerOne.Vehicle = PlayerVehicle.BF109;
                                        break;
                                    default:
                                        PlayerOne.Vehicle = PlayerVehicle.Spitfire;
                                        break;
                                }
                                ChangeMenuAircraft(ref _lobbyAircraft1, PlayerOne.Vehicle);
                            }
                            PlayerOne.Active = false;
                            player1ServiceChange = true;
                            _player1LobbyState = LobbyPlayerState.Inactive;
                            // Clears Start so that player two's cancel check below does not also
                            // see it.
                            startWho = null;
                        }
                    }
                    else if (PlayerOne.Controls.MenuSelect)
                    {
                        if (LegendsGame.IsFullGame || 
                            (!Constants.IsAircraftFullGameOnly(PlayerOne.Vehicle) &&
                            !Constants.IsEnvironmentFullGameOnly(_selectedEnvironment) &&
                            !Constants.IsEndGameFullGameOnly(_selectedEndGame)))
                        {
                            _player1LobbyState = LobbyPlayerState.Ready;
                            PlayMenuClick();                            
                        }
                        else
                        {
                            PlayMenuMessage();
                            _buyNowAnimate = 0f;
                        }
                    }
                    else if (PlayerOne.Controls.MenuAltSelect)
                    {
                        // Steps to the next vehicle value and wraps to Spitfire once it passes
                        // Tempest. In Duel the opponent's vehicle is then recomputed from both
                        // current vehicles.
                        PlayerOne.Vehicle = PlayerOne.Vehicle + 1;
                        if (PlayerOne.Vehicle > PlayerVehicle.Tempest)
                        {
                            PlayerOne.Vehicle = PlayerVehicle.Spitfire;
                        }
                        PlayMenuClick();
                        ChangeMenuAircraft(ref _lobbyAircraft1, PlayerOne.Vehicle);
                        if (_gameMode == GameMode.Duel)
                        {
                            PlayerTwo.Vehicle = Team.GetEnemyVehicle(PlayerOne.Vehicle, PlayerTwo.Vehicle);
                            ChangeMenuAircraft(ref _lobbyAircraft2, PlayerTwo.Vehicle);
                        }
                    }
                    break;
                // Cancel, or Start from this player's controller, un-readies the slot back to
                // ChoosingAircraft without leaving the lobby.
                case LobbyPlayerState.Ready:
                    if (PlayerOne.Controls.MenuCancel ||
                        (startWho.HasValue && startWho.Value == PlayerOne.PlayerControlIndex))
                    {
                        PlayMenuClick();
                        _player1LobbyState = LobbyPlayerState.ChoosingAircraft;
                        player1ServiceChange = true;
                        startWho = null;                        
                    }
                    break;
            }

            // In the trial, the marketplace button on any controller opens the purchase flow for
            // that controller.
            if (LegendsGame.IsNotFullGame)
            {
                var piMarketplace = GameControls.Instance.MenuMarketplaceSelectWho;
                if (piMarketplace.HasValue)                
                {
                    PlayerManager.HandleBuyGame(piMarketplace.Value, (LegendsGame)ScreenManager.Game);
                }
            }

            // Player two's state machine mirrors player one's, with the roles of the two slots
            // swapped.
            switch (_player2LobbyState)
            {
                case LobbyPlayerState.Inactive:
                    PlayerIndex? newPlayerIndex = null;
                    if (menuWho.HasValue)
                    {
                        if (_player1LobbyState == LobbyPlayerState.Inactive ||
                            menuWho.Value != PlayerOne.PlayerControlIndex)
                        {
                            newPlayerIndex = menuWho;
                        }
                    }
                    if (!newPlayerIndex.HasValue && startWho.HasValue)
                    {
                        if (_player1LobbyState == LobbyPlayerState.Inactive ||
                            startWho.Value != PlayerOne.PlayerControlIndex)
                        {
                            newPlayerIndex = startWho;
                        }
                    }
                    if (newPlayerIndex.HasValue)
                    {
                        PlayerTwo.Active = true;
                        PlayerTwo.PlayerControlIndex = newPlayerIndex.Value;
                        _player2LobbyState = LobbyPlayerState.ChoosingAircraft;

                        // Clears both presses after the join, as in player one's block.
                        player2ServiceChange = true;
                        menuWho = null;
                        startWho = null;
                    }
                    break;
                case LobbyPlayerState.ChoosingAircraft:
                    if (PlayerTwo.Controls.MenuCancel ||
                        (startWho.HasValue && startWho.Value == PlayerTwo.PlayerControlIndex))
                    {
                        PlayMenuClick();
                        if (_player1LobbyState == LobbyPlayerState.Inactive)
                        {
                            goBack = true;
                        }
                        else
                        {
                            if (_gameMode != GameMode.Duel)
                            {
                                switch (PlayerTwo.Team)
                                {
                                    case Teams.Axis:
                                        PlayerTwo.Vehicle = PlayerVehicle.BF109;
                                        break;
                                    default:
                                        PlayerTwo.Vehicle = PlayerVehicle.Spitfire;
                                        break;
                                }
                                ChangeMenuAircraft(ref _lobbyAircraft2, PlayerTwo.Vehicle);
                            }
                            PlayerTwo.Active = false;
                            player2ServiceChange = true;
                            _player2LobbyState = LobbyPlayerState.Inactive;
                            startWho = null;
                        }
                    }
                    else if (PlayerTwo.Controls.MenuSelect)
                    {
                        if (LegendsGame.IsFullGame ||
                            (!Constants.IsAircraftFullGameOnly(PlayerTwo.Vehicle) &&
                            !Constants.IsEnvironmentFullGameOnly(_selectedEnvironment) &&
                            !Constants.IsEndGameFullGameOnly(_selectedEndGame)))
                        {
                            _player2LobbyState = LobbyPlayerState.Ready;
                            PlayMenuClick();
                        }
                        else
                        {
                            PlayMenuMessage();
                            _buyNowAnimate = 0f;
                        }
                    }
                    else if (PlayerTwo.Controls.MenuAltSelect)
                    {
                        PlayerTwo.Vehicle = PlayerTwo.Vehicle + 1;
                        if (PlayerTwo.Vehicle > PlayerVehicle.Tempest)
                        {
                            PlayerTwo.Vehicle = PlayerVehicle.Spitfire;
                        }
                        PlayMenuClick();
                        ChangeMenuAircraft(ref _lobbyAircraft2, PlayerTwo.Vehicle);
                        if (_gameMode == GameMode.Duel)
                        {
                            PlayerOne.Vehicle = Team.GetEnemyVehicle(PlayerTwo.Vehicle, PlayerOne.Vehicle);
                            ChangeMenuAircraft(ref _lobbyAircraft1, PlayerOne.Vehicle);
                        }
                        
                    }
                    break;
                case LobbyPlayerState.Ready:
                    if (PlayerTwo.Controls.MenuCancel ||
                        (startWho.HasValue && startWho.Value == PlayerTwo.PlayerControlIndex))
                    {
                        PlayMenuClick();
                        _player2LobbyState = LobbyPlayerState.ChoosingAircraft;
                        player2ServiceChange = true;
                        startWho = null;
                    }
                    break;
            }

            // Skips menu navigation on a frame that is leaving. The global MenuUp/Down/Left/Right
            // flags always count, while each player's own pad counts only if that player is active
            // and did not just change state.
            if (!goBack)
            {
                var player1Actions = !player1ServiceChange && LegendsGame.PlayerManager.PlayerOneActive;
                var player2Actions = !player2ServiceChange && LegendsGame.PlayerManager.PlayerTwoActive;

                if (GameControls.Instance.MenuUp ||
                    (PlayerOne.Controls.MenuUp && player1Actions) ||
                    (PlayerTwo.Controls.MenuUp && player2Actions))
                {
                    // ChooseScene is 0, so stepping up from it gives -1. That is clamped back to
                    // the first row without the tap sound.
                    _selectedMenuItem--;
                    if (_selectedMenuItem < 0)
                    {
                        _selectedMenuItem = LobbyMenuItems.ChooseScene;
                    }
                    else
                    {
                        PlayMenuTap();
                    }
                }
                else if (GameControls.Instance.MenuDown ||
                    (PlayerOne.Controls.MenuDown && player1Actions) ||
                    (PlayerTwo.Controls.MenuDown && player2Actions))
                {
                    // AirShow has no goal row (Draw hides it), so reaching ChooseGoal snaps back
                    // to ChooseGameSpeed without a sound. In other modes, going past ChooseGoal is
                    // clamped.
                    _selectedMenuItem++;
                    if (_gameMode == GameMode.AirShow && _selectedMenuItem == LobbyMenuItems.ChooseGoal)
                    {
                        _selectedMenuItem = LobbyMenuItems.ChooseGameSpeed;
                    }
                    else if (_selectedMenuItem > LobbyMenuItems.ChooseGoal)
                    {
                        _selectedMenuItem = LobbyMenuItems.ChooseGoal;
                    }
                    else
                    {
                        PlayMenuTap();
                    }
                }
                else
                {
                    // Left and right are read only when neither up nor down was pressed this
                    // frame.
                    bool menuRight = 
                        GameControls.Instance.MenuRight ||
                        (PlayerOne.Controls.MenuRight && player1Actions) ||
                        (PlayerTwo.Controls.MenuRight && player2Actions);
                    bool menuLeft =
                        GameControls.Instance.MenuLeft ||
                        (PlayerOne.Controls.MenuLeft && player1Actions) ||
                        (PlayerTwo.Controls.MenuLeft && player2Actions);

                    switch (_selectedMenuItem)
                    {
                        // Each setting steps by one enum value and is clamped to its first and
                        // last value. The click plays only when the value actually changed, so
                        // pressing against an end is silent.
                        case LobbyMenuItems.ChooseScene:
                            if (menuRight)
                            {
                                // Only the selection changes here; Update swaps the environment
                                // objects on its next active frame.
                                _selectedEnvironment = _selectedEnvironment + 1;
                                if (_selectedEnvironment > MenuEnvironment.Dusk)
                                {
                                    _selectedEnvironment = MenuEnvironment.Dusk;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            else if (menuLeft)
                            {
                                _selectedEnvironment = _selectedEnvironment - 1;
                                if (_selectedEnvironment < MenuEnvironment.Sunny)
                                {
                                    _selectedEnvironment = MenuEnvironment.Sunny;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            break;
                        case LobbyMenuItems.ChooseGameSpeed:
                            if (menuRight)
                            {
                                _selectedGameSpeed = _selectedGameSpeed + 1;
                                if (_selectedGameSpeed > GameSpeed.MANIC)
                                {
                                    _selectedGameSpeed = GameSpeed.MANIC;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            else if (menuLeft)
                            {
                                _selectedGameSpeed = _selectedGameSpeed - 1;
                                if (_selectedGameSpeed < GameSpeed.Normal)
                                {
                                    _selectedGameSpeed = GameSpeed.Normal;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            break;
                        case LobbyMenuItems.ChooseGoal:
                            if (menuRight)
                            {
                                _selectedEndGame = _selectedEndGame + 1;
                                if (_selectedEndGame > EndGameTypes.ScoreLimitLarge)
                                {
                                    _selectedEndGame = EndGameTypes.ScoreLimitLarge;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            else if (menuLeft)
                            {
                                _selectedEndGame = _selectedEndGame - 1;
                                if (_selectedEndGame < EndGameTypes.None)
                                {
                                    _selectedEndGame = EndGameTypes.None;
                                }
                                else
                                {
                                    PlayMenuClick();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Escape from any source, or the last joined player backing out, returns to the play
            // menu.
            if (GameControls.Instance.EscapePressed || goBack)
            {
                ScreenManager.AddScreen(new PlayMenuScreen(ScreenManager.Game));
                ExitScreen();
            }
            else
            {
                // Starts when at least one slot is Ready and the other is Ready or Inactive. For
                // example, player one Ready with player two still choosing does not start, and two
                // inactive slots never start.
                if ((_player1LobbyState == LobbyPlayerState.Ready &&
                    (_player2LobbyState == LobbyPlayerState.Ready || _player2LobbyState == LobbyPlayerState.Inactive)) ||
                    (_player2LobbyState == LobbyPlayerState.Ready &&
                    (_player1LobbyState == LobbyPlayerState.Ready || _player1LobbyState == LobbyPlayerState.Inactive)))
                {
                    gameStart = true;
                }

                if (gameStart)
                {

                    // Settings can still be changed after a player is Ready, so this guard blocks
                    // the start while the scene or goal is locked. It returns quietly and tries
                    // again on each later frame.
                    if (LegendsGame.IsNotFullGame)
                    {
                        if (Constants.IsEnvironmentFullGameOnly(_selectedEnvironment))
                        {
                            return;
                        }
                        else if (Constants.IsEndGameFullGameOnly(_selectedEndGame))
                        {
                            return;
                        }
                    }

                    // Any locked aircraft, including one belonging to an inactive CPU slot, is
                    // swapped for its team default before the match.
                    if (LegendsGame.IsNotFullGame)
                    {
                        if (Constants.IsAircraftFullGameOnly(PlayerOne.Vehicle))
                        {
                            switch (PlayerOne.Team)
                            {
                                case Teams.Axis:
                                    PlayerOne.Vehicle = PlayerVehicle.BF109;
                                    break;
                                default:
                                    PlayerOne.Vehicle = PlayerVehicle.Spitfire;
                                    break;
                            }
                            ChangeMenuAircraft(ref _lobbyAircraft1, PlayerOne.Vehicle);
                        }
                        if (Constants.IsAircraftFullGameOnly(PlayerTwo.Vehicle))
                        {
                            switch (PlayerTwo.Team)
                            {
                                case Teams.Axis:
                                    PlayerTwo.Vehicle = PlayerVehicle.BF109;
                                    break;
                                default:
                                    PlayerTwo.Vehicle = PlayerVehicle.Spitfire;
                                    break;
                            }
                            ChangeMenuAircraft(ref _lobbyAircraft2, PlayerTwo.Vehicle);

                        }
                    }

                    // Saves speed and scene so the next lobby opens with them.
                    LegendsGame.Settings.GameSpeed = _selectedGameSpeed;
                    LegendsGame.Settings.Scene = _selectedEnvironment;

                    switch (_gameMode)
                    {
                        case GameMode.AirShow:                            
                            // LoadingScreen later calls the chosen callback, which reads the
                            // selections as they are at that moment. AirShow goes to its own
                            // screen without an end-game type.
                            LoadingScreen.Load(ScreenManager, LoadPlayAirShowScreen, true, Constants.HintDurationSeconds, _selectedEnvironment);
                            break;
                        default:
                            LoadingScreen.Load(ScreenManager, LoadPlayScreen, true,
                                 Constants.HintDurationSeconds, _selectedEnvironment);
                            break;
                    }
                    ExitScreen();
                }
            }

        }

        /// <summary>
        /// Calls the base first so transition state and IsActive are current.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (this.IsActive)
            {
                // Adds half the elapsed seconds, so the bounce runs from 0 to 1 over two seconds
                // of game time. It stops once it reaches 1, possibly a little above 1.
                if (this._buyNowAnimate < 1f)
                {
                    this._buyNowAnimate += (float)(gameTime.ElapsedGameTime.TotalSeconds / 2d);
                }

                // Builds a new environment only when the current one is the wrong type: Dusk maps
                // to DuskOrangeEnvironment, Morning to HeavyEnvironment, and every other value to
                // MiddaySunnyEnvironment. Both aircraft and the skybox are then pointed at it.
                switch (this._selectedEnvironment)
                {
                    case MenuEnvironment.Dusk:
                        if (this.Environment == null || !(this.Environment is Environments.DuskOrangeEnvironment))
                        {
                            this.Environment = new Environments.DuskOrangeEnvironment();
                            this._lobbyAircraft1.Environment = this.Environment;
                            this._lobbyAircraft2.Environment = this.Environment;
                            this._skybox.Environment = this.Environment;
                        }
                        break;
                    case MenuEnvironment.Morning:
                        if (this.Environment == null || !(this.Environment is Environments.HeavyEnvironment))
                        {
                            this.Environment = new Environments.HeavyEnvironment();
                            this._lobbyAircraft1.Environment = this.Environment;
                            this._lobbyAircraft2.Environment = this.Environment;
                            this._skybox.Environment = this.Environment;
                        }
                        break;
                    default:
                        if (this.Environment == null || !(this.Environment is Environments.MiddaySunnyEnvironment))
                        {
                            this.Environment = new Environments.MiddaySunnyEnvironment();
                            this._lobbyAircraft1.Environment = this.Environment;
                            this._lobbyAircraft2.Environment = this.Environment;
                            this._skybox.Environment = this.Environment;
                        }
                        break;
                }                

                // The 3D scene only advances while the screen is active.
                this.Scene.Update(gameTime.TotalGameTime, gameTime.ElapsedGameTime);

            }
            // The view and both cameras are updated on every frame, whether or not the screen is
            // active.
            LegendsGame.PlayerManager.SetView(new Vector3(0, 0, 16f));
            LegendsGame.PlayerManager[ParticipantIndex.One].Camera.Update(gameTime);
            LegendsGame.PlayerManager[ParticipantIndex.Two].Camera.Update(gameTime);

        }

        /// <summary>
        /// LoadingScreen callback that adds the regular play screen using the current lobby
        /// selections.
        /// </summary>
        void LoadPlayScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new PlayScreen(ScreenManager.Game, _selectedEnvironment,
                SelectedTeamSize, _selectedEndGame, _selectedGameSpeed));
        }

        /// <summary>
        /// LoadingScreen callback for AirShow, which takes no end-game type.
        /// </summary>
        void LoadPlayAirShowScreen(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new PlayAirShowScreen(ScreenManager.Game, 
                _selectedEnvironment, SelectedTeamSize, _selectedGameSpeed));
        }

		/// <summary>
		/// Renders the 3D scene first and then all the text and icons in one SpriteBatch pass on
		/// top of it, finishing with the transition fade.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{            
            // Renders through player one's camera when player one is active, otherwise through
            // player two's.
            if (LegendsGame.PlayerManager.PlayerOneActive)
            {
                LegendsGame.PlayerManager.RenderCameraPlayer = ParticipantIndex.One;
            }
            else
            {
                LegendsGame.PlayerManager.RenderCameraPlayer = ParticipantIndex.Two;
            }
                    
            ScreenManager.GraphicsDevice.Viewport = LegendsGame.EntireViewport;
                        
            // Advances by 2π/16 per second, so one sway cycle takes 16 seconds.
            _angle += MathHelper.TwoPi / 16 * (float)gameTime.ElapsedGameTime.TotalSeconds;
            _angle %= MathHelper.TwoPi;

            // The yaw wobbles by ±0.12 rad around 0.33π and the pitch by ±0.12 rad around zero, a
            // quarter cycle apart, so the skybox traces a slow loop.
            var angleY = MathHelper.Pi * 0.33f + (float)Math.Sin(-_angle) * 0.12f;
            var angleX = (float)Math.Cos(_angle) * 0.12f;

            // The skybox is centred on the camera every frame and its world matrix rebuilt after
            // the rotation change.
            _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
            _skybox.Rotation.Y = angleY;
            _skybox.Rotation.X = angleX;
            _skybox.CalcWorldMatrix();

            // Only a joined player's aircraft uses RenderAllAndUpdateAll; an empty slot's aircraft
            // is set to UpdateSelf.
            if (PlayerOne.Active)
            {
                _lobbyAircraft1.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;                
            }
            else
            {
                _lobbyAircraft1.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.UpdateSelf;                
            }

            if (PlayerTwo.Active)
            {
                _lobbyAircraft2.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;                
            }
            else
            {
                _lobbyAircraft2.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.UpdateSelf;               
            }            

            Scene.Render();

            ScreenManager.SpriteBatch.Begin();

            string text;            
            Color color;
            
            TextContext textContext;

            // One text context per font: title, default screen font, info, name, control hints and
            // button glyphs. Draw changes their colour and scale before each draw.
            textContext = new TextContext();
            textContext.SpriteBatch = ScreenManager.SpriteBatch;
            textContext.Font = _titleFont;

            var smallContext = new TextContext();
            smallContext.SpriteBatch = ScreenManager.SpriteBatch;
            smallContext.Font = ScreenManager.Font;

            var textCaptionContext = new TextContext();
            textCaptionContext.SpriteBatch = ScreenManager.SpriteBatch;
            textCaptionContext.Font = _infoFont;

            var textNameContext = new TextContext();
            textNameContext.SpriteBatch = ScreenManager.SpriteBatch;
            textNameContext.Font = _nameFont;

            var textControlContext = new TextContext();
            textControlContext.SpriteBatch = ScreenManager.SpriteBatch;
            textControlContext.Font = ScreenManager.HintFont;

            var textButtonContext = new TextContext();
            textButtonContext.SpriteBatch = ScreenManager.SpriteBatch;
            textButtonContext.Font = ScreenManager.ButtonFont;

            Vector2 position;

            var viewport = LegendsGame.EntireViewport;
            var viewportSize = new Vector2(viewport.Width, viewport.Height);
            var time = gameTime.TotalGameTime.TotalSeconds;
            // scale runs from 0 to 2 at 15 rad/s and drives the pulsing arrows (largeScale from
            // 1.0 to 1.2). animate runs from 0 to 2 at 6 rad/s and is halved into 0 to 1 before
            // PositionToAlpha.
            var scale = (float)Math.Sin(time * 15) + 1;
            var animate = (float)Math.Sin(time * 6) + 1;
            var alpha = PositionToAlpha(animate * 0.5f);
            var padLockOffset = 0f;
            var selectedScale = 1f;
            // Because 1 - ln(x) - 1 equals -ln(x), this is -|sin(5πb)·ln(0.9b + 0.1)|: five
            // shrinking upward hops that settle to 0. At b = 0 it is 0, at b = 0.1 it is about
            // -1.66, and at b = 1 ln(1) is 0. Callers scale it by 10, 15 or 50 pixels.
            if (_buyNowAnimate <= 1)
            {
                padLockOffset = -(float)Math.Abs((Math.Sin(_buyNowAnimate * Math.PI * 5) *
                (1 - Math.Log(_buyNowAnimate * 0.9f + 0.1f) - 1)));
            }
            position = new Vector2(viewportSize.X * .5f, viewportSize.Y * 0.2f);
            // Highlight colour for the selected row. It carries TransitionAlpha, so it fades along
            // with the screen.
            var yellow = new Color(255, 238, 214, TransitionAlpha);
            var largeScale = 1f + (scale * 0.1f);
            var mediumScale = 0.88f;
            var smallScale = 0.8f;
            var tinyScale = 1f;
            var whiteAlpha = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            var darkGreyAlpha = new Color(Color.DarkSlateGray.R, Color.DarkSlateGray.G, Color.DarkSlateGray.B, TransitionAlpha);
            var nameColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            var smallAlpha = 1f;
            var infoScale = 1f;
            var greenAlpha = new Color(Color.LightGreen.R, Color.LightGreen.G, Color.LightGreen.B, TransitionAlpha);


            //  heading
            text = string.Format("= {0} Lobby =", Constants.GameModeNames[(int)_gameMode]);
            textContext.Color = whiteAlpha;
            textContext.Scale = smallScale;
            LayoutManager.DrawText(textContext, 0f, _titleRegion,
                PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

            // scene
            text = "Scene    ";
            // Each settings row draws a caption, arrows and a value. The selected row uses the
            // highlight colour, with the caption and value at mediumScale and the arrows pulsing
            // at largeScale.
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseScene))
            {
                smallContext.Color = yellow;
                smallContext.Scale = mediumScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            LayoutManager.DrawText(smallContext, 0f, _sceneCaptionRegion,
                PointAlignment.MiddleRight, PointAlignment.MiddleRight, text);

            text = "[]";
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseScene))
            {
                smallContext.Color = yellow;
                smallContext.Scale = largeScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            LayoutManager.DrawText(smallContext, 0f, _sceneArrowsRegion,
                PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

            text = string.Format("    {0}", this._selectedEnvironment);
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseScene))
            {
                smallContext.Color = yellow;
                smallContext.Scale = mediumScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            LayoutManager.DrawText(smallContext, 0f, _sceneValueRegion,
                PointAlignment.MiddleLeft, PointAlignment.MiddleLeft, text);

            // In the trial, a locked scene gets a padlock anchored at the value's middle-left,
            // hopping by padLockOffset × 10 pixels.
            if (LegendsGame.IsNotFullGame && Constants.IsEnvironmentFullGameOnly(_selectedEnvironment))
            {
                textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B);
                position = LayoutManager.GetPositionInRegion(_sceneValueRegion, PointAlignment.MiddleLeft) +
                    new Vector2(0, padLockOffset * 10f);
                this.ScreenManager.SpriteBatch.Draw(this._padlockTexture, 
                    position,
                     null,
                    textContext.Color,
                    0f,
                    new Vector2(_padlockTexture.Width * PADLOCK_TEXTURE_SCALE, _padlockTexture.Height / 2),
                    PADLOCK_TEXTURE_SCALE,
                    SpriteEffects.None,
                    0f);
            }

            // game speed
            text = "Speed    ";
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseGameSpeed))
            {
                smallContext.Color = yellow;
                smallContext.Scale = mediumScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            // DrawText returns the drawn text size, which places the speed icon. The icon region
            // covers half of the blank space left of the right-aligned caption. For example, a
            // 400-pixel caption cell with 100-pixel text gives a 150-pixel region, so the icon
            // sits halfway into the blank area.
            var speedSize = LayoutManager.DrawText(smallContext, 0f, _gameSpeedCaptionRegion,
                PointAlignment.MiddleRight, PointAlignment.MiddleRight, text);
            // Rocks the icon by ±π/16 (11.25°) at 8 rad/s.
            var pentagramOscilation = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 8) * MathHelper.Pi/16;
            textButtonContext.Color = whiteAlpha;
            textButtonContext.Scale = 0.55f;
            var speedIconRegion = new Rectangle(_gameSpeedCaptionRegion.X, _gameSpeedCaptionRegion.Y,
                (_gameSpeedCaptionRegion.Width - (int)speedSize.X) / 2,
                _gameSpeedCaptionRegion.Height);
            position = LayoutManager.GetPositionInRegion(speedIconRegion, PointAlignment.MiddleRight);
            LayoutManager.DrawText(textButtonContext, pentagramOscilation, position,
                PointAlignment.MiddleCenter, "6");

            text = "[]";
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseGameSpeed))
            {
                smallContext.Color = yellow;
                smallContext.Scale = largeScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            LayoutManager.DrawText(smallContext, 0f, _gameSpeedArrowsRegion,
                PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

            text = string.Format("    {0}", FormatGameSpeedText(this._selectedGameSpeed));
            if (IsSelectedMenuItem(LobbyMenuItems.ChooseGameSpeed))
            {
                smallContext.Color = yellow;
                smallContext.Scale = mediumScale;
            }
            else
            {
                smallContext.Color = whiteAlpha;
                smallContext.Scale = smallScale;
            }
            LayoutManager.DrawText(smallContext, 0f, _gameSpeedValueRegion,
                PointAlignment.MiddleLeft, PointAlignment.MiddleLeft, text);

            // The goal row is hidden in AirShow, matching the navigation in HandleInput that never
            // stops on it.
            if (_gameMode != GameMode.AirShow)
            {
                // end game
                text = "Goal    ";
                if (IsSelectedMenuItem(LobbyMenuItems.ChooseGoal))
                {
                    smallContext.Color = yellow;
                    smallContext.Scale = mediumScale;
                }
                else
                {
                    smallContext.Color = whiteAlpha;
                    smallContext.Scale = smallScale;
                }
                LayoutManager.DrawText(smallContext, 0f, _endGameCaptionRegion,
                    PointAlignment.MiddleRight, PointAlignment.MiddleRight, text);

                text = "[]";
                if (IsSelectedMenuItem(LobbyMenuItems.ChooseGoal))
                {
                    smallContext.Color = yellow;
                    smallContext.Scale = largeScale;
                }
                else
                {
                    smallContext.Color = whiteAlpha;
                    smallContext.Scale = smallScale;
                }
                LayoutManager.DrawText(smallContext, 0f, _endGameArrowsRegion,
                    PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

                text = string.Format("    {0}", FormatEndGameText(this._selectedEndGame));
                if (IsSelectedMenuItem(LobbyMenuItems.ChooseGoal))
                {
                    smallContext.Color = yellow;
                    smallContext.Scale = mediumScale;
                }
                else
                {
                    smallContext.Color = whiteAlpha;
                    smallContext.Scale = smallScale;
                }
                LayoutManager.DrawText(smallContext, 0f, _endGameValueRegion,
                    PointAlignment.MiddleLeft, PointAlignment.MiddleLeft, text);

                if (LegendsGame.IsNotFullGame && Constants.IsEndGameFullGameOnly(_selectedEndGame))
                {
                    textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B);
                    position = LayoutManager.GetPositionInRegion(_endGameValueRegion, PointAlignment.MiddleLeft) +
                        new Vector2(0, padLockOffset * 10f);
                    this.ScreenManager.SpriteBatch.Draw(this._padlockTexture,
                        position,
                         null,
                        textContext.Color,
                        0f,
                        new Vector2(_padlockTexture.Width * PADLOCK_TEXTURE_SCALE, _padlockTexture.Height / 2),
                        PADLOCK_TEXTURE_SCALE,
                        SpriteEffects.None,
                        0f);
                }
            }


            // Player one's panel by state. An empty slot shows "CPU" (except in AirShow) and a
            // pulsing join prompt; a choosing player shows name, aircraft and team plus a
            // change-aircraft hint; a ready player shows the same details with a green "Ready".
            switch (_player1LobbyState)
            {
                case LobbyPlayerState.Inactive:
                    if(_gameMode != GameMode.AirShow)
                    {
                        text = string.Format("{0}", "CPU");
                        textNameContext.Color = nameColor;
                        textNameContext.Scale = tinyScale;
                        LayoutManager.DrawText(textNameContext, 0f, _player1NameRegion,
                            PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);
                    }
                    textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);
                    textControlContext.Color = textContext.Color;
                    textButtonContext.Color = textContext.Color;

                    textControlContext.Scale = Constants.ControlsFontScale;
                    textButtonContext.Scale = Constants.ButtonsFontScale;
                    LayoutManager.DrawControlsText(textControlContext, textButtonContext,
                       _player1ModelRegion, PointAlignment.BottomCenter, PointAlignment.BottomCenter,
                       PlayerOne.Controls.IsGamePadConnected, "{0} join-in", "'");

                    break;
                case LobbyPlayerState.ChoosingAircraft:

                    text = string.Format("\"{0}\"", PlayerOne.Name);
                    textNameContext.Color = nameColor;
                    textNameContext.Scale = tinyScale;
                    LayoutManager.DrawText(textNameContext, 0f, _player1NameRegion,
                        PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);

                    // VehicleDisplayNames is indexed by the vehicle value, and the line break puts
                    // the team on a second line.
                    text = string.Format("{0}\r\nTeam: {1}", Constants.VehicleDisplayNames[(int)(PlayerOne.Vehicle)],
                        PlayerOne.Team);
                    textCaptionContext.Color = darkGreyAlpha;
                    textCaptionContext.Scale = infoScale;
                    LayoutManager.DrawText(textCaptionContext, 0f, _player1InfoRegion,
                        PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

                    // padlock
                    if (LegendsGame.IsNotFullGame && Constants.IsAircraftFullGameOnly(PlayerOne.Vehicle))
                    {
                        textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B);
                        position = LayoutManager.GetPositionInRegion(_player1ModelRegion, PointAlignment.MiddleCenter) +
                            new Vector2(0, padLockOffset * 10f);
                        this.ScreenManager.SpriteBatch.Draw(this._padlockTexture,
                            position,
                             null,
                            textContext.Color,
                            0f,
                            Vector2.Zero,
                            PADLOCK_TEXTURE_SCALE,
                            SpriteEffects.None,
                            0f);
                    }

                    // hint
                    selectedScale = 0.8f;
                    textControlContext.Color = whiteAlpha;
                    textButtonContext.Color = whiteAlpha;

                    textControlContext.Scale = Constants.ControlsFontScale * selectedScale;
                    textButtonContext.Scale = Constants.ButtonsFontScale * selectedScale;
                    position = LayoutManager.GetPositionInRegion(_player1HintRegion, PointAlignment.MiddleCenter);
                    // The hint hops together with the padlock, at 15 pixels per offset unit, when
                    // the chosen aircraft is locked.
                    if (LegendsGame.IsNotFullGame && Constants.IsAircraftFullGameOnly(PlayerOne.Vehicle))
                    {
                        position += new Vector2(0, padLockOffset * 15f);
                    }

                    LayoutManager.DrawControlsText(textControlContext, textButtonContext,
                       position, PointAlignment.MiddleCenter,
                       PlayerOne.Controls.IsGamePadConnected, "{0} Change aircraft", "&",
                       Constants.FontValueForKeyName(PlayerOne.Controls.PlayerAltSelectKeyName));

                    break;
                case LobbyPlayerState.Ready:
                    text = string.Format("\"{0}\"", PlayerOne.Name);
                    textNameContext.Color = nameColor;
                    textNameContext.Scale = tinyScale;
                    LayoutManager.DrawText(textNameContext, 0f, _player1NameRegion,
                        PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);

                    text = string.Format("{0}\r\nTeam: {1}", Constants.VehicleDisplayNames[(int)(PlayerOne.Vehicle)],
                        PlayerOne.Team);
                    textCaptionContext.Color = darkGreyAlpha;
                    textCaptionContext.Scale = infoScale;
                    LayoutManager.DrawText(textCaptionContext, 0f, _player1InfoRegion,
                        PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);                    

                    smallContext.Color = greenAlpha;
                    smallContext.Scale = smallScale;
                    text = string.Format("Ready");
                    LayoutManager.DrawText(smallContext, 0f, _player1ModelRegion,
                        PointAlignment.BottomCenter, PointAlignment.BottomCenter, text);

                    break;
            }

            // Player two's panel is drawn the same way in its own regions.
            switch (_player2LobbyState)
            {
                case LobbyPlayerState.Inactive:
                    if (_gameMode != GameMode.AirShow)
                    {
                        text = string.Format("{0}", "CPU");
                        textNameContext.Color = nameColor;
                        textNameContext.Scale = tinyScale;
                        LayoutManager.DrawText(textNameContext, 0f, _player2NameRegion,
                            PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);
                    }
                    textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);
                    textControlContext.Color = textContext.Color;
                    textButtonContext.Color = textContext.Color;

                    textControlContext.Scale = Constants.ControlsFontScale;
                    textButtonContext.Scale = Constants.ButtonsFontScale;
                    LayoutManager.DrawControlsText(textControlContext, textButtonContext,
                       _player2ModelRegion, PointAlignment.BottomCenter, PointAlignment.BottomCenter,
                       PlayerTwo.Controls.IsGamePadConnected, "{0} join-in", "'");                    

                    break;
                case LobbyPlayerState.ChoosingAircraft:

                    text = string.Format("\"{0}\"", PlayerTwo.Name);
                    textNameContext.Color = nameColor;
                    textNameContext.Scale = tinyScale;
                    LayoutManager.DrawText(textNameContext, 0f, _player2NameRegion,
                        PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);

                    text = string.Format("{0}\r\nTeam: {1}", Constants.VehicleDisplayNames[(int)(PlayerTwo.Vehicle)],
                        PlayerTwo.Team);
                    textCaptionContext.Color = darkGreyAlpha;
                    textCaptionContext.Scale = infoScale;
                    LayoutManager.DrawText(textCaptionContext, 0f, _player2InfoRegion,
                        PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

                    if (LegendsGame.IsNotFullGame && Constants.IsAircraftFullGameOnly(PlayerTwo.Vehicle))
                    {
                        textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B);
                        position = LayoutManager.GetPositionInRegion(_player2ModelRegion, PointAlignment.MiddleCenter) +
                            new Vector2(0, padLockOffset * 10f);
                        this.ScreenManager.SpriteBatch.Draw(this._padlockTexture,
                            position,
                             null,
                            textContext.Color,
                            0f,
                            Vector2.Zero,
                            PADLOCK_TEXTURE_SCALE,
                            SpriteEffects.None,
                            0f);
                    }

                    // hint
                    selectedScale = 0.8f;
                    textControlContext.Color = whiteAlpha;
                    textButtonContext.Color = whiteAlpha;

                    textControlContext.Scale = Constants.ControlsFontScale * selectedScale;
                    textButtonContext.Scale = Constants.ButtonsFontScale * selectedScale;
                    position = LayoutManager.GetPositionInRegion(_player2HintRegion, PointAlignment.MiddleCenter);
                    if (LegendsGame.IsNotFullGame && Constants.IsAircraftFullGameOnly(PlayerTwo.Vehicle))
                    {
                        position += new Vector2(0, padLockOffset * 15f);
                    }

                    LayoutManager.DrawControlsText(textControlContext, textButtonContext,
                       position, PointAlignment.MiddleCenter,
                       PlayerTwo.Controls.IsGamePadConnected, "{0} Change aircraft", "&",
                       Constants.FontValueForKeyName(PlayerTwo.Controls.PlayerAltSelectKeyName));

                    break;
                case LobbyPlayerState.Ready:
                    text = string.Format("\"{0}\"", PlayerTwo.Name);
                    textNameContext.Color = nameColor;
                    textNameContext.Scale = tinyScale;
                    LayoutManager.DrawText(textNameContext, 0f, _player2NameRegion,
                        PointAlignment.MiddleCenter, PointAlignment.TopCenter, text);

                    text = string.Format("{0}\r\nTeam: {1}", Constants.VehicleDisplayNames[(int)(PlayerTwo.Vehicle)],
                        PlayerTwo.Team);
                    textCaptionContext.Color = darkGreyAlpha;
                    textCaptionContext.Scale = infoScale;
                    LayoutManager.DrawText(textCaptionContext, 0f, _player2InfoRegion,
                        PointAlignment.MiddleCenter, PointAlignment.MiddleCenter, text);

                    smallContext.Color = greenAlpha;
                    smallContext.Scale = smallScale;
                    text = string.Format("Ready");
                    LayoutManager.DrawText(smallContext, 0f, _player2ModelRegion,
                        PointAlignment.BottomCenter, PointAlignment.BottomCenter, text);
                    break;
            }
                        
            // Footer prompts for Start, the trial unlock and Back. All of them use player one's
            // pad-connected flag, whichever players are joined.
            textButtonContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            textButtonContext.Scale = Constants.ButtonsFontScale;
            textControlContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            textControlContext.Scale = Constants.ControlsFontScale;
            LayoutManager.DrawControlsText(textControlContext, textButtonContext,
               _footerLeftRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
               PlayerOne.Controls.IsGamePadConnected, "{0} Start", "'");

            if (LegendsGame.IsNotFullGame)
            {
                position = LayoutManager.GetPositionInRegion(_footerCenterRegion, PointAlignment.MiddleCenter);
                // The unlock prompt hops with the same bounce at 50 pixels per offset unit, so it
                // moves furthest of all the bouncing items.
                position += new Vector2(0, padLockOffset * 50f);
                LayoutManager.DrawControlsText(textControlContext, textButtonContext,
                   position, PointAlignment.MiddleCenter,
                   PlayerOne.Controls.IsGamePadConnected, "{0} Unlock the full game", "(", "5");
            }

            LayoutManager.DrawControlsText(textControlContext, textButtonContext,
               _footerRightRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
               PlayerOne.Controls.IsGamePadConnected, "{0} Back", ")");

            ScreenManager.SpriteBatch.End();

            // While the screen is transitioning, the back buffer is darkened by the inverse of
            // TransitionAlpha.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
		}

        private bool IsSelectedMenuItem(LobbyMenuItems testMenuItem)
        {
            return _selectedMenuItem == testMenuItem;
        }

        /// <summary>
        /// Spacing-only offset for a menu row, for example 2 × 128 = 256 for the third row.
        /// </summary>
        private float CalcMenuItemTopOffsetUnscaled(int itemIndex)
        {
            return itemIndex * MENU_ITEM_SPACING;
        }

        /// <summary>
        /// Loads fonts and textures through the screen manager's content manager and lets the scene
        /// create its device resources. Draw depends on all of these.
        /// </summary>
        public override void LoadContent()
        {
           _titleFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/Title1");
           _subHeadingFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/SubHeading1");
           _controllerFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/xboxControllerSpriteFont");
           _infoFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/NormalFont");
           _nameFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/InfoTitle1");
           _gradientTexture = ScreenManager.Content.Load<Texture2D>("Content/Textures/gradient");
           _padlockTexture = ScreenManager.Content.Load<Texture2D>("Content/Textures/padlock");
           this.Scene.OnCreateDevice();
           
            // Forces a full garbage collection once loading is done, before the screen's frames
            // begin.
            GC.Collect();    
        }

        /// <summary>
        /// Nothing is released here.
        /// </summary>
        public override void UnloadContent()
        {
        }

    }

    /// <summary>
    /// HandleInput steps through these values with ++ and --, clamping at ChooseScene and
    /// ChooseGoal, so their order and consecutive values matter.
    /// </summary>
    public enum LobbyMenuItems
    {
		ChooseScene = 0,
		ChooseGameSpeed = 1,
		ChooseGoal = 2
    }

	/// <summary>
	/// Per-slot lobby progress. HandleInput moves a slot between these states, and the game starts
	/// only when no slot is still choosing and at least one is Ready.
	/// </summary>
	public enum LobbyPlayerState
	{
		Inactive,
		ChoosingAircraft,
		Ready
	}
}
