/*
 * Runs a single-player flight training lesson in a 3D scene. The constructor builds the world, the
 * environment, the skybox, two cloud layers and player one's aircraft, lays out the HUD regions,
 * fills an ordered list of objectives and calls Restart. Each active Update moves the scene on,
 * warns when the aircraft strays, applies collision damage, steers the camera, then updates the
 * current objective and moves _objectiveIndex forward when that objective reports complete.
 * HandleInput pages through the lesson messages and marks the objective complete once they run
 * out. Draw renders the scene and name label from player one's camera, then the objective heading,
 * footer prompt and lesson messages.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml;


using Legends.GameStateManagement;
using Legends.Common;
using Legends.Environments;
using Legends.Messages;
using Legends.Objectives;

namespace Legends.Screens
{
    /// <summary>
    /// The flight school training screen.
    /// </summary>
    public class PlayFlightSchoolScreen : GameScreen
    {
        private const float FONT_SCALE_SCORE_SUBHEADING = 1.0f;
        private const float FONT_SCALE_SCORE_SUBTEXT = 1.0f;

        private const float POINTER_FADE_FULL = 200.0f;
        private const float POINTER_FADE_START = 50.0f;

        #region -Fields
        /// <summary>
        /// The single aircraft on this screen. It is added to both the scene and the world, the
        /// cloud layers centre on it, and the no-argument respawn overload samples positions around
        /// it.
        /// </summary>
        protected AircraftInGame _playerOneAircraft;

        /// <summary>
        /// The message system to inform lessons on progress.
        /// </summary>
        private MessageSystem _lessonMessageSystem;
        /// <summary>
        /// Position in _objectives of the lesson being taught. It only ever goes back to 0 or moves
        /// up by one. When it equals _objectives.Count, Objective returns null, which means the
        /// lesson is finished.
        /// </summary>
        private int _objectiveIndex;
        /// <summary>
        /// Filled once by BuildObjectives; the list order is the order the lessons are taught in.
        /// </summary>
        private List<IObjective> _objectives = new List<IObjective>();

        /// <summary>
        /// Carries the altitude warning raised by HandleLeavingCombatZone. It is updated in Update
        /// and drawn at the end of RenderPlayerPOV, in the viewport used for the scene.
        /// </summary>
        private MessageSystem _playerOneMessageSystem;

        /// <summary>
        /// One column of six rows, indexed [0, row], from the weights passed in the constructor.
        /// Row 1 holds the objective heading, row 3 the objective body and row 5 the footer.
        /// </summary>
        private Rectangle[,] _scoresGrid;
        private Rectangle _objectiveHeadingRegion;
        private Rectangle _objectiveBodyRegion;

        /// <summary>
        /// First of the three columns that the footer row is split into; the "{0} Next" or "{0}
        /// Restart the lesson" prompt is drawn here.
        /// </summary>
        private Rectangle _footerLeftRegion;
        #endregion Fields

        #region Private fields
        /// <summary>
        /// The background cloud manager.
        /// </summary>
        private CloudManager _cloudManagerBackground;

        /// <summary>
        /// The foreground cloud manager.
        /// </summary>
        private CloudManager _cloudManagerForeground;

        /// <summary>
        /// The environment for the level.
        /// </summary>
        private IEnvironment _environment;

        /// <summary>
        /// Whether the entire game should be paused.
        /// </summary>
        private bool _paused = false;

        // Our font
        private Texture2D _scoreBoxTexture;
        private Texture2D _otherPlayerPointer;
        private Texture2D _player1Label;
        private Texture2D _player2Label;
        private SpriteFont _scoreFont;
        private SpriteFont _namesFont;
        private SpriteFont _scoreSubtextFont;
        /// <summary>
        /// Colour the viewport is cleared to before the scene is rendered in RenderPlayerPOV.
        /// </summary>
        private Color _clearColor = Color.Black;
        /// <summary>
        /// Both text contexts are reused every frame: RenderHUD overwrites their font, batch,
        /// colour and scale before each draw call, so no value set here carries over between calls.
        /// </summary>
        private TextContext _textContext = new TextContext();
        private TextContext _buttonsContext = new TextContext();

        /// <summary>
        /// The skybox.
        /// </summary>
        protected Skybox _skybox;

        private SpriteFont _subHeadingFont;

        /// <summary>
        /// The 3D world.
        /// </summary>
        private World _world;

        /// <summary>
        /// Represents all of the objects in the scene.
        /// </summary>
        public SceneItem Scene = null;
        #endregion Private fields
        #region -Private properties

        /// <summary>
        /// The setter only acts when the value changes, so ObjectiveIndex++ in Update always
        /// reloads the next objective's messages. RestartLesson writes the field directly instead,
        /// because the index may already be 0 and the setter would then do nothing.
        /// </summary>
        private int ObjectiveIndex
        {
            get { return _objectiveIndex; }
            set
            {
                if (value != _objectiveIndex)
                {
                    _objectiveIndex = value;
                    
                    LoadObjective();
                }
            }
        }

        /// <summary>
        /// Returns null once the index has run past the last objective. Update, HandleInput and
        /// RenderHUD all test for null to tell a running lesson from a finished one.
        /// </summary>
        private IObjective Objective
        {
            get
            {
                if (_objectiveIndex < _objectives.Count)
                {
                    return _objectives[_objectiveIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Player one is slot 0 of the player manager's list.
        /// </summary>
        private Player PlayerOne
        {
            get { return LegendsGame.PlayerManager.Players[0]; }
        }

        #endregion

        string lastDebugString = string.Empty;
        private Random random = new Random();
        #region -Public constructor
        /// <summary>
        /// Constructs the game.
        /// </summary>
        /// <param name="game">The framework game.</param>
        public PlayFlightSchoolScreen(Game game, MenuEnvironment playEnvironment, int teamSize, GameSpeed gameSpeed, PlayerIndex primaryController)
        {
            // Player one is bound to the controller that opened the screen and player two is
            // switched off, so only one participant takes part.
            LegendsGame.PlayerManager.PlayerOne.Active = true;
            LegendsGame.PlayerManager.PlayerOne.PlayerControlIndex = primaryController;

            LegendsGame.PlayerManager.PlayerTwo.Active = false;

            // The world is configured and its camera physics copied to player one's camera before
            // Reset is called.
            _world = new World();
            _world.AlliesTeamCapacity = teamSize;
            _world.AxisTeamCapacity = teamSize;
            _world.GameSpeed = gameSpeed;

            // Init my camera's physics
            PlayerOne.Camera.SetCameraPositionPhysics(_world.CameraPositionStiffness, _world.CameraPositionDamping, _world.CameraPositionMass);

            _world.Reset();

            // Both players' stats are cleared, even though only player one plays here; Restart
            // does the same.
            LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset();
            LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset();

            // Init the environment
            switch (playEnvironment)
            {
                // Dusk maps to the orange dusk environment and Morning to the heavy one; every
                // other menu choice falls back to midday sunny. Environment has to be set here,
                // because the skybox below reads Environment.SkyboxType.
                case MenuEnvironment.Dusk:
                    {
                        Environment = new DuskOrangeEnvironment();
                        break;
                    }
                
                case MenuEnvironment.Morning:
                    {
                        Environment = new HeavyEnvironment();
                        break;
                    }
                default:
                    {
                        Environment = new MiddaySunnyEnvironment();
                        break;
                    }
            }

            // Items go into the scene in this order: skybox, background clouds, the aircraft, then
            // foreground clouds.
            Scene = new SceneItem(game);
            // The skybox centre sits at z = 16, the same height as the spawn hotspots below. Its
            // radius is set to 15 further down.
            _skybox = new Skybox(game, Environment.SkyboxType, new Vector3(0.0f, 0.0f, 16.0f));
            Scene.Add(_skybox);

            // Each of the two cloud layers gets half of Constants.MaxClouds.
            _cloudManagerBackground = new CloudManager(game, CloudManagerType.Background, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerBackground);

            // The first spawn samples around two hotspots at x = -200 and x = 200. Traced through
            // GetRandomRespawnPosition: the x span is 400, so it is not widened, and the margin is
            // clamped to 300, giving x in -500..500. y falls between -40 and 40, and z between 0
            // and 32.
            _playerOneAircraft = new AircraftInGame(
                game, 
                _world,
                LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle,
                GetRandomRespawnPosition(
                    new Vector3(-200.0f, -20.0f, 16.0f), 
                    new Vector3(200.0f, 20.0f, 16.0f)),
                ParticipantIndex.One,
                true); 

            // Adding the aircraft to the scene lets it update and render. Adding it to the world
            // puts it in the entity list that Restart, collisions, sound pausing and respawn
            // clearance all walk through.
            Scene.Add(_playerOneAircraft);
            _world.AddTeamMember(_playerOneAircraft);

            _playerOneMessageSystem = new MessageSystem(game, SoundCues.Message);

            // If player one is not active, the aircraft is killed and set to neither render nor
            // update. HandleCollisions then leaves it out, and Restart keeps it hidden.
            if (!LegendsGame.PlayerManager.PlayerOneActive)
            {
                _playerOneAircraft.Kill();
                _playerOneAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
            }

            _cloudManagerForeground = new CloudManager(game, CloudManagerType.Foreground, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerForeground);

            // Every scene item starts paused. Once the screen is active, Update copies _paused
            // onto each of them every frame.
            _skybox.Paused = true;
            _skybox.Radius = 15.0f;
            _skybox.Name = "Skybox";

            _cloudManagerBackground.Paused = true;
            _cloudManagerBackground.ZPositionMax = 40;
            _cloudManagerBackground.ZPositionMin = 30;
            // Background clouds sit at depth 30 to 40 and foreground clouds at 1 to 10. Both
            // layers follow the aircraft and are restocked at once, so clouds exist on the first
            // frame.
            _cloudManagerBackground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerBackground.RestockClouds(true);

            _playerOneAircraft.Paused = true;
            _playerOneAircraft.Name = LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle + "-P1";
            _playerOneAircraft.Pilot = new HumanPilot(ParticipantIndex.One);
            // A death goes to Aircraft_SceneItemDies, which records stats and respawns the pilot.
            // Gravity is switched off for this aircraft.
            _playerOneAircraft.OnSceneItemDies += Aircraft_SceneItemDies;
            _playerOneAircraft.IsAffectedByGravity = false;
            _cloudManagerForeground.Paused = true;
            _cloudManagerForeground.ZPositionMax = 10;
            _cloudManagerForeground.ZPositionMin = 1;
            _cloudManagerForeground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerForeground.RestockClouds(true);

            Scene.Environment = Environment;

            // HUD layout: a single column over the whole screen, split into six rows. Only rows 1,
            // 3 and 5 are stored for use.
            _scoresGrid = LegendsGame.LayoutManager.GetCellRectangles(
                new string[] { "*" }, new string[] { "0.1", "*", "0.1", "*", "0.2", "0.1" }, true);

            _objectiveHeadingRegion = _scoresGrid[0, 1];
            _objectiveBodyRegion = _scoresGrid[0, 3];

            // Row 5 is split again into three columns, and only the left one is kept.
            Rectangle[,] footerGrid = LegendsGame.LayoutManager.GetCellRectangles(
                new string[] { "*", "*", "*" }, new string[] { "*" }, _scoresGrid[0, 5]);
            _footerLeftRegion = footerGrid[0, 0];

            // Lesson messages use the whole screen rather than a player's viewport.
            _lessonMessageSystem = new MessageSystem(game);
            _lessonMessageSystem.Viewport = LegendsGame.EntireViewport;

            // BuildObjectives must run before Restart. Restart ends in LoadObjective, which would
            // find Objective null and queue nothing if the list were still empty.
            BuildObjectives();
            Restart();
        }
        #endregion Public constructor

        /// <summary>
        /// Lesson order: turning, throttle, manoeuvring, guns, rockets, looking around, zooming
        /// out.
        /// </summary>
        private void BuildObjectives()
        {
            _objectives.Add(new FlightSchoolObjectiveTurn());
            _objectives.Add(new FlightSchoolObjectiveThrottle());
            _objectives.Add(new FlightSchoolObjectiveManeuver());
            _objectives.Add(new FlightSchoolObjectiveFireGuns());
            _objectives.Add(new FlightSchoolObjectiveFireRockets());
            _objectives.Add(new FlightSchoolObjectiveLookAround());
            _objectives.Add(new FlightSchoolObjectiveZoomOut());
        }

        /// <summary>
        /// Clears the lesson queue first, so no message from the previous objective survives.
        /// IsComplete is reset, otherwise Update would advance past a reloaded objective straight
        /// away. Entering the rocket lesson, or reloading it, refills the aircraft's rockets to
        /// RocketCap. When Objective is null the method only clears the queue.
        /// </summary>
        private void LoadObjective()
        {
            _lessonMessageSystem.Clear();

            if (Objective != null)
            {
                Objective.IsComplete = false;
                Objective.QueueBodyMessages(_lessonMessageSystem);

                if (Objective is FlightSchoolObjectiveFireRockets)
                {
                    _playerOneAircraft.SecondaryAmmo = Constants.RocketCap;
                }
            }            
        }

        /// <summary>
        /// Goes back to the first objective and queues its messages, whatever the current index is.
        /// </summary>
        private void RestartLesson()
        {
            _objectiveIndex = 0;
            LoadObjective();
        }

        #region Private methods
        /// <summary>
        /// Restarts the game.
        /// </summary>
        private void Restart()
        {
            // Clear scene entities.
            _world.Reset();

            // Restart resets the world and both players' stats, returns to the first objective and
            // clears the stored warning severity, so the first excursion can warn again.
            LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset();
            LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset();

            RestartLesson();

            PlayerOne.LastLeavingCombatZoneSeverity = 0;

            // Re-applies the camera physics and projection before the aircraft are respawned and
            // the camera is snapped to them.
            InitCamera();

            // The aircraft are gathered from the world into a separate list first, and the second
            // loop works on that list rather than on the live entity list.
            List<AircraftInGame> aircraftInGame = new List<AircraftInGame>();
            for (int i = 0; i < _world.Entities.Count; ++i)
            {
                AircraftInGame item = _world.Entities[i] as AircraftInGame;
                if (item != null)
                {
                    aircraftInGame.Add(item);
                }
            }

            for (int i = 0; i < aircraftInGame.Count; ++i)
            {
                AircraftInGame aircraft = aircraftInGame[i];

                // Every aircraft must be flown by a HumanPilot; any other pilot type makes this
                // cast throw.
                HumanPilot pilot = (HumanPilot)aircraft.Pilot;
                if (LegendsGame.PlayerManager[pilot.PlayerIndex].Active)
                {
                    // The no-argument overload centres on player one's aircraft. If it is at (10,
                    // 5): x is widened by 50 and then by a clamped 200 on each side, giving
                    // -240..260; y lies between -15 and 25, and z between 0 and 32. The heading is
                    // a random 0 to 360 degrees.
                    Vector3 position = GetRandomRespawnPosition();
                    float heading = RandomHelper.GetRandomFloat(0.0f, 360.0f);

                    // Resurrect!
                    aircraft.Respawn(position, heading, true, true, true);
                }
                else
                {
                    aircraft.Kill();
                    aircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
                }
            }

            // Snaps player one's camera to the new aircraft position, so it does not sweep across
            // from where it was.
            PlayerOne.Camera.SetView(_playerOneAircraft.Position);
        }

        /// <summary>
        /// Event-handler-shaped wrapper around Restart.
        /// </summary>
        private void PlayFlightSchoolScreen_Restart(object sender, EventArgs e)
        {
            Restart();
        }
        #endregion Private methods

        #region Public properties
        /// <summary>
        /// Gets the 3D world.
        /// </summary>
        public World World 
        {
            get { return _world; }
        }

        /// <summary>
        /// Gets or sets whether the entire game is paused.
        /// </summary>
        public bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        /// <summary>
        /// Gets or sets the environment for the level.
        /// </summary>
        public IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }
        #endregion Public properties

        /// <summary>
        /// Projection: a 45 degree field of view, the aspect ratio of the whole screen, a near
        /// plane of 1 and a far plane of 1000. The world's camera spring values are applied through
        /// the player manager at the same time.
        /// </summary>
        public void InitCamera()
        {
            float fieldOfView = MathHelper.PiOver4;
            float aspectRatio = LegendsGame.EntireViewport.AspectRatio;
            float nearPlane = 1.0f;
            float farPlane = 1000;

            LegendsGame.PlayerManager.SetCameraPositionPhysics(_world.CameraPositionStiffness, _world.CameraPositionDamping, _world.CameraPositionMass);
            LegendsGame.PlayerManager.SetProjections(fieldOfView, aspectRatio, nearPlane, farPlane);
        }

        #region Public methods
        /// <summary>
        /// The screen will actually do some stuff when you press the A-button.
        /// </summary>
        /// <param name="input">The input container.</param>
        public override void HandleInput(GameControls input)
        {
            // Start on the controller and Escape both open the pause menu, credited to player one.
            // Escape is only checked when Start was not pressed, so one frame never opens two
            // menus.
            bool pause = false;
            ParticipantIndex? pauser = null;

            // Check for start pressed
            if (PlayerOne.Controls.PauseGame)
            {
                pause = true;
                pauser = ParticipantIndex.One;
            }

            // Check for escape pressed
            if (!pause)
            {
                if (GameControls.Instance.EscapePressed)
                {
                    pause = true;
                    pauser = ParticipantIndex.One;
                }
            }

            // Aircraft sounds are paused before the pause menu is pushed and resumed in
            // PauseScreen_Resume. Update does nothing while the menu keeps this screen inactive,
            // but _paused itself is not changed here.
            if (pause)
            {
                // Pause menu
                PauseMenuScreen pauseScreen = new PauseMenuScreen(pauser, false);
                pauseScreen.DropOut +=
                new EventHandler<PauseMenuScreenEventArgs>(DropOut);
                pauseScreen.OnResume += new EventHandler<System.EventArgs>(PauseScreen_Resume);
                PauseSounds();
                ScreenManager.AddScreen(pauseScreen);
            }

            else if (PlayerOne.Controls.MenuMarketplaceSelect)
            {
                // The select button pages the lesson. While an objective exists, it steps to the
                // next message, and once the queue is empty it marks the objective complete;
                // Update then moves on during its next call.
                if (Objective != null)
                {
                    if (_lessonMessageSystem.Count >= 0)
                    {
                        _lessonMessageSystem.NextMessage();
                    }
                    
                    // An empty queue after stepping means the last message was dismissed: a click
                    // sound plays and the objective completes. Otherwise a tap sound plays and the
                    // lesson stays on the same objective.
                    if(_lessonMessageSystem.Count == 0)
                    {
                        PlayMenuClick();
                        Objective.IsComplete = true;
                    }
                    else
                    {
                        
                        PlayMenuTap();
                    }
                }
                else
                {
                    // With every objective done, the same button starts the lesson again from the
                    // first objective.
                    RestartLesson();
                }
            }
        }

        private void PauseScreen_Resume(object sender, EventArgs e)
        {
            ResumeSounds();
        }

        /// <summary>
        /// Pauses the sounds of every aircraft in the world's entity list; ResumeSounds below walks
        /// the same list in the same way.
        /// </summary>
        private void PauseSounds()
        {
            for (int i = 0; i < _world.Entities.Count; ++i)
            {
                AircraftInGame aircraft = _world.Entities[i] as AircraftInGame;
                if (aircraft != null)
                {
                    aircraft.PauseSounds();
                }
            }
        }
        private void ResumeSounds()
        {
            for (int i = 0; i < _world.Entities.Count; ++i)
            {
                AircraftInGame aircraft = _world.Entities[i] as AircraftInGame;
                if (aircraft != null)
                {
                    aircraft.ResumeSounds();
                }
            }

        }

        /// <summary>
        /// Handles a player dropping out.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DropOut(object sender, PauseMenuScreenEventArgs e)
        {
        }

        /// <summary>
        /// Returns player one's message system whatever the arguments are, since this screen has
        /// only one player.
        /// </summary>
        private MessageSystem GetMessageSystemForPlayer(Player player, bool activeOnly)
        {
            return _playerOneMessageSystem;
        }

        /// <summary>
        /// Returns player one's aircraft whatever the arguments are.
        /// </summary>
        private AircraftInGame GetAircraftForPlayer(Player player, bool activeOnly)
        {
            return _playerOneAircraft;
        }

        /// <summary>
        /// Warns when the world reports an altitude warning severity above 0. A message is only
        /// queued when severity has not dropped since the last frame and nothing is already
        /// showing. For example, with last = 0.3 and new = 0.4 and an empty queue, a warning is
        /// queued; at new = 0.2 it is not, because the player is turning back. The stored severity
        /// is written on every call and becomes 0 when the player is inactive or not in normal
        /// flight.
        /// </summary>
        private void HandleLeavingCombatZone(Player player)
        {
            float newSeverity = 0;

            if (player.Active)
            {
                MessageSystem playerMesssageSystem = GetMessageSystemForPlayer(player, false);
                AircraftInGame aircraft = GetAircraftForPlayer(player, false);

                if (aircraft.AircraftState == AircraftState.NormalFlight)
                {
                    newSeverity = _world.GetAltitudeWarningSeverity(aircraft);
                    if (newSeverity > 0 && newSeverity >= player.LastLeavingCombatZoneSeverity && playerMesssageSystem.Count == 0)
                    {
                        playerMesssageSystem.EnqueueMessage(
                            new GenericTextMessage(playerMesssageSystem, MessageAnimationStyle.Countdown, 1.5f,
                            "Leaving the training grounds - Turn around!", 0.5f));
                    }
                }
            }

            player.LastLeavingCombatZoneSeverity = newSeverity;
        }

        /// <summary>
        /// Updates the state of the game.
        /// </summary>
        /// <param name="gameTime">An object containing the game time.</param>
        /// <param name="otherScreenHasFocus">Whether another level has focus.</param>
        /// <param name="coveredByOtherScreen">Whether another level is covering this level.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing below runs unless this screen is active, so a pause menu on top freezes the
            // scene, objectives and messages.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                // Copies the screen-wide pause flag onto each scene item before the scene updates.
                _playerOneAircraft.Paused = _paused;

                _skybox.Paused = _paused;
                _cloudManagerBackground.Paused = _paused;
                _cloudManagerForeground.Paused = _paused;

                Scene.Update(gameTime.TotalGameTime, gameTime.ElapsedGameTime);

                // The out-of-bounds check and collisions only run while unpaused. The message
                // system, camera and lesson still update while paused.
                if (!_paused)
                {
                    HandleLeavingCombatZone(PlayerOne);

                    HandleCollisions(gameTime);
                }

                _playerOneMessageSystem.Update(gameTime);

                // The camera is updated after the scene, so it follows the aircraft's position
                // from this frame.
                UpdatePlayerCamera(gameTime, _playerOneAircraft, ParticipantIndex.One);

                if (Objective != null)
                {
                    Objective.Update(gameTime);

                    if (Objective.IsComplete)
                    {
                        // Incrementing through the property loads the next objective's messages.
                        // After the last one, Objective becomes null and the queue is cleared.
                        ObjectiveIndex++;
                    }
                }

                _lessonMessageSystem.Update(gameTime);
                // If the lesson queue has emptied without the objective completing first, the
                // current objective's messages are queued again from the start and its completion
                // flag is reset. Once the lesson is over this only clears the queue each frame.
                if (_lessonMessageSystem.Count == 0)
                {
                    LoadObjective();
                }
            }
        }

        /// <summary>
        /// Aims player one's camera. It is a no-op if the player has no camera.
        /// </summary>
        private void UpdatePlayerCamera(GameTime gameTime, AircraftInGame aircraft, ParticipantIndex playerIndex)
        {
            Camera camera = LegendsGame.PlayerManager[playerIndex].Camera;
            if (camera != null)
            {
                Vector3 targetView;
                // With no free-look input, or when the pilot changes view, the camera targets the
                // aircraft itself.
                if (aircraft.Pilot.ChangeView || aircraft.Pilot.FreeLookDirection == Vector2.Zero)
                {
                    targetView = aircraft.Position;

                    // Do this first so that we target normal flight when doing our zooming calcs.
                    camera.SetView(aircraft.Position, targetView, aircraft.Pilot.ZoomOutFull, aircraft.AircraftState == AircraftState.NormalFlight);
                }
                else
                {
                    // Free look pushes the target 200 units along the stick direction in x and y
                    // and puts it at z = 16. For example, an aircraft at (100, 50, 20) with a
                    // free-look direction of (0.5, 0) targets (200, 50, 16). Free look also forces
                    // the default camera style.
                    targetView = aircraft.Position + new Vector3(aircraft.Pilot.FreeLookDirection * 200.0f, 16.0f - aircraft.Position.Z);
                    camera.CameraStyle = CameraStyle.Default;

                    // Do this first so that we target normal flight when doing our zooming calcs.
                    camera.SetView(aircraft.Position, targetView, aircraft.Pilot.ZoomOutFull, aircraft.AircraftState == AircraftState.NormalFlight);
                }
                
                // The camera's own update runs after SetView, so it moves toward the target set
                // this frame.
                camera.Update(gameTime);
            }
        }

        /// <summary>
        /// Renders the level.
        /// </summary>
        /// <param name="gameTime">An object containing game time information.</param>
        private void RenderHUD(GameTime gameTime)
        {
            #region Render HUD
            // The whole HUD is drawn inside one sprite batch over the entire screen. That includes
            // the lesson messages, which are drawn before End is called.
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

            // Calcualte scores region
            Rectangle scoresRegion = _scoresGrid[0, 0];

            // Render scores
            // Calcualte some fonts
            string text;
            Color textColor = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)(TransitionAlpha * 1.0f));

            _textContext.Font = ScreenManager.HintFont;
            _textContext.SpriteBatch = ScreenManager.SpriteBatch;

            _buttonsContext.SpriteBatch = _textContext.SpriteBatch;
            _buttonsContext.Font = ScreenManager.ButtonFont;

            // The objective heading is drawn only while an objective exists, at 1.25 times the
            // normal text and button scales. It uses full opacity rather than the transition
            // alpha.
            if (Objective != null)
            {
                float headingScale = 1.25f;
                Color objectiveColor = new Color(Color.White.R, Color.White.G, Color.White.B);

                _textContext.Color = objectiveColor;
                _textContext.Scale = Constants.ControlsFontScale * headingScale;

                _buttonsContext.Color = objectiveColor;
                _buttonsContext.Scale = Constants.ButtonsFontScale * headingScale;

                LayoutManager.DrawComboText(_textContext,
                    _objectiveHeadingRegion, PointAlignment.TopCenter, PointAlignment.TopCenter,
                    Objective.HeadingFormatText,
                    _buttonsContext, Objective.HeadingFormatParams);
            }

            // The footer text and buttons fade with the screen transition through TransitionAlpha.
            _buttonsContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            _buttonsContext.Scale = Constants.ButtonsFontScale;

            _textContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
            _textContext.Scale = Constants.ControlsFontScale;

            // The footer prompt's "{0}" is filled with the select button by DrawControlsText. The
            // wording changes once the lesson is over, to match what HandleInput does.
            if (Objective == null)
            {
                text = "{0} Restart the lesson";
            }
            else
            {
                text = "{0} Next";
            }
            
            LayoutManager.DrawControlsText(_textContext, _buttonsContext,
                _footerLeftRegion, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                PlayerOne.Controls.IsGamePadConnected, text, "(");
            
            // Lesson messages are drawn last, so they appear on top of the heading and footer.
            _lessonMessageSystem.Draw(gameTime);

            ScreenManager.SpriteBatch.End();
            #endregion Render HUD
        }

        /// <summary>
        /// Renders the 3D scene from one player's camera into the viewport that matches renderMode.
        /// It then switches to the whole screen to draw that player's name under the aircraft, and
        /// finally draws the player's message system in the chosen viewport.
        /// </summary>
        public void RenderPlayerPOV(GameTime gameTime, CameraManagerRenderMode renderMode, AircraftInGame aircraft, ParticipantIndex renderPlayer)
        {
            // Draw the maaaaaaan
            LegendsGame.PlayerManager.RenderCameraPlayer = renderPlayer;
            LegendsGame.PlayerManager.RenderCamera.RenderCameraMode = renderMode;

            // Set the viewport
            Viewport viewportToUse;
            // Top and bottom viewports are for split screen; any other mode renders to the whole
            // screen.
            switch (renderMode)
            {
                case CameraManagerRenderMode.TopViewport:
                    {
                        viewportToUse = LegendsGame.TopViewport;
                    }
                    break;
                case CameraManagerRenderMode.BottomViewport:
                    {
                        viewportToUse = LegendsGame.BottomViewport;
                    }
                    break;
                default:
                    {
                        viewportToUse = LegendsGame.EntireViewport;
                    }
                    break;
            }

            ScreenManager.Game.GraphicsDevice.Viewport = viewportToUse;

            // Draw the scene
            ScreenManager.Game.GraphicsDevice.Clear(_clearColor);

            // HACK: Set the skybox just in front and behind of the plane.
            if (aircraft.Pilot.ChangeView)
            {
                // The skybox is always centred on the render camera. In the changed view it is not
                // rotated.
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
                _skybox.Rotation.Y = 0.0f;
                _skybox.CalcWorldMatrix();
            }
            else
            {
                // In normal view the skybox yaws against the aircraft's x position, half a degree
                // per unit. At x = 90 the yaw is -45 degrees, which is -π/4 radians.
                float yaw = -aircraft.Position.X / 2.0f;
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
                _skybox.Rotation.Y = MathHelper.ToRadians(yaw);
                _skybox.CalcWorldMatrix();
            }

            Scene.Render();


            var renderer = LegendsGame.PlayerManager[renderPlayer].Name;
            AircraftInGame otherAircraft = null;
            string otherName = string.Empty;
            Texture2D otherLabel = null;
            MessageSystem messageSystem = _playerOneMessageSystem;

            otherName = string.Empty;
            otherAircraft = null;
            otherLabel = _player2Label;

            var renderCamera = LegendsGame.PlayerManager[renderPlayer].Camera;

            // The 2D overlay is drawn on the whole screen, but positions are projected with the
            // scene's viewport so labels line up with the 3D view.
            ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;
            ScreenManager.SpriteBatch.Begin();

            // Do naming
            TextContext context = new TextContext();
            context.Color = new Color(Color.Black.R, Color.Black.G, Color.Black.B, TransitionAlpha);
            context.Font = _namesFont;
            context.Scale = 0.6f;
            context.SpriteBatch = ScreenManager.SpriteBatch;

            // Name labels sit 50 pixels below the aircraft in a split viewport and 80 pixels below
            // on the full screen.
            float labelOffset;
            if (renderMode != CameraManagerRenderMode.EntireViewport)
            {
                labelOffset = 50.0f;
            }
            else
            {
                labelOffset = 80;
            }

            // Projects the aircraft's world position to screen pixels with the camera's projection
            // and view. X and Y are the screen point; Z is dropped.
            Vector3 aircraftProjected = viewportToUse.Project(aircraft.WorldPosition, renderCamera.Projection, renderCamera.View, Matrix.Identity);
            Vector2 currentPlayerOnScreenLocation = new Vector2(aircraftProjected.X, aircraftProjected.Y);
            
            // The name is only drawn when the aircraft's first proximity sphere touches the camera
            // frustum, so no label appears for an aircraft that is off screen.
            bool okToDraw = renderCamera.BoundingFrustrum.Intersects(aircraft.BoundingParts[0].ProximitySphereTransformed);
            if (okToDraw)
            {
                string currentPlayerName = LegendsGame.PlayerManager[renderPlayer].Name;
                LayoutManager.DrawText(context, 0.0f,
                    currentPlayerOnScreenLocation + new Vector2(0, labelOffset), PointAlignment.BottomCenter, currentPlayerName);
            }
            
            if (otherAircraft != null)
            {
                Vector3 difference = otherAircraft.WorldPosition - aircraft.WorldPosition;
                float distance = difference.Length();
                difference.Normalize();

                Vector3 otherAircraftProjected = viewportToUse.Project(otherAircraft.WorldPosition, renderCamera.Projection, renderCamera.View, Matrix.Identity);
                Vector2 otherPlayerOnScreenLocation = new Vector2(otherAircraftProjected.X, otherAircraftProjected.Y);

                Vector3 otherDirectionProjectionWorld = aircraft.WorldPosition + difference * 20.0f;
                Vector3 otherDirectionProjectionScreen = viewportToUse.Project(otherDirectionProjectionWorld, renderCamera.Projection, renderCamera.View, Matrix.Identity);
                Vector2 otherDirectionProjectionScreen2d = new Vector2(otherDirectionProjectionScreen.X, otherDirectionProjectionScreen.Y);

                okToDraw = renderCamera.BoundingFrustrum.Intersects(otherAircraft.BoundingParts[0].ProximitySphereTransformed);
                if (okToDraw)
                {
                    LayoutManager.DrawText(context, 0.0f,
                        otherPlayerOnScreenLocation + new Vector2(0, labelOffset), PointAlignment.BottomCenter, otherName);
                }

                if (!aircraft.Pilot.ChangeView)
                {
                    var screenDistance = (otherPlayerOnScreenLocation - currentPlayerOnScreenLocation).Length();
                    float pointerAlphaScale = 0.0f;
                    if (screenDistance > POINTER_FADE_FULL)
                    {
                        pointerAlphaScale = MathHelper.Lerp(0.0f, 1.0f, 
                            MathHelper.Clamp((screenDistance - POINTER_FADE_FULL) / POINTER_FADE_START, 0.0f, 1.0f));
                    }

                    double time = gameTime.TotalGameTime.TotalSeconds;

                    float alpha = (float)Math.Sin(time * 4.0) + 1.0f;
                    alpha *= 0.5f;
                    alpha += (1.0f - pointerAlphaScale);
                    alpha = MathHelper.Clamp(alpha, 0.0f, 1.0f);
                    Byte resultAlpha = PositionToAlpha(alpha);

                    float pointerScale = 0.5f;

                    Color color = new Color(Color.White.R, Color.White.G, Color.White.B, resultAlpha);
                    Rectangle destination = new Rectangle((int)otherDirectionProjectionScreen2d.X, (int)otherDirectionProjectionScreen2d.Y, _otherPlayerPointer.Width, _otherPlayerPointer.Height);
                    float angle = MathHelper.ToRadians(MathHelperExtended.DegreesFromVector(new Vector2(-difference.X, difference.Y)));

                    Vector2 centre = new Vector2(_otherPlayerPointer.Width / 2, _otherPlayerPointer.Height / 2);
                    ScreenManager.SpriteBatch.Draw(_otherPlayerPointer, otherDirectionProjectionScreen2d, null, color, angle, centre, pointerScale, SpriteEffects.None, 0.0f);

                    destination = new Rectangle((int)otherDirectionProjectionScreen2d.X, (int)otherDirectionProjectionScreen2d.Y, _player1Label.Width, _player1Label.Height);
                    centre = new Vector2(otherLabel.Width / 2, otherLabel.Height / 2);
                    ScreenManager.SpriteBatch.Draw(otherLabel, otherDirectionProjectionScreen2d, null, color, 0.0f, centre, pointerScale, SpriteEffects.None, 0.0f);
                }
            }
            
            ScreenManager.SpriteBatch.End();

            // The player's messages are drawn after the sprite batch has ended, in the same
            // viewport the scene used.
            if (messageSystem != null)
            {
                messageSystem.Viewport = viewportToUse;
                messageSystem.Draw(gameTime);
            }
        }

        /// <summary>
        /// Renders the level.
        /// </summary>
        /// <param name="gameTime">An object containing game time information.</param>
        public override void Draw(GameTime gameTime)
        {
            // Order of events
            // 1. Draw game world
            // 2. Draw HUD
            // 3. Render transitions to screens

            #region Draw
            RenderPlayerPOV(gameTime, CameraManagerRenderMode.EntireViewport, _playerOneAircraft, ParticipantIndex.One);
            
            // The HUD goes on after the scene, so it overlays it.
            RenderHUD(gameTime);

            // During a transition the back buffer is darkened by 255 minus TransitionAlpha. For
            // example, an alpha of 55 gives a fade amount of 200.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            #endregion Draw
        }

        /// <summary>
        /// Finds every pair of colliding aircraft and damages each aircraft involved once per
        /// frame, however many aircraft it touches.
        /// </summary>
        protected virtual void HandleCollisions(GameTime gameTime)
        {
            if (!_paused)
            {
                // Get aircraft in the game

                List<AircraftInGame> aircrafts = new List<AircraftInGame>();
                List<Bullet> bullets = new List<Bullet>();

                for (int i = 0; i < _world.Entities.Count; ++i)
                {
                    IEntity item = _world.Entities[i];

                    // Only aircraft with every render and update flag set are tested, so aircraft
                    // hidden with RenderNoneAndUpdateNone never collide.
                    if ((item is AircraftInGame) && (item.RenderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll) == SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll)
                    {
                        AircraftInGame aircraft = (AircraftInGame)item;
                        aircrafts.Add(aircraft);

                    }
                }

                // Work out aircraft to aircraft collisions
                List<AircraftInGame> aircraftsAlreadyProcessed = new List<AircraftInGame>();

                // Each aircraft is tested against every other aircraft. An aircraft already
                // recorded in a collision skips its own pass, since it will be damaged anyway.
                for (int i = 0; i < aircrafts.Count; ++i)
                {
                    AircraftInGame aircraftA = aircrafts[i];

                    if (!aircraftsAlreadyProcessed.Contains(aircraftA))
                    {
                        for (int j = 0; j < aircrafts.Count; ++j)
                        {
                            AircraftInGame aircraftB = aircrafts[j];

                            if (aircraftA != aircraftB)
                            {
                                if (aircraftA.Collide(aircraftB))
                                {
                                    if (!aircraftsAlreadyProcessed.Contains(aircraftA))
                                        aircraftsAlreadyProcessed.Add(aircraftA);

                                    if (!aircraftsAlreadyProcessed.Contains(aircraftB))
                                        aircraftsAlreadyProcessed.Add(aircraftB);
                                }
                            }
                        }
                    }
                }

                // Damage is applied after all tests are done, so the order of testing cannot
                // change who gets hit.
                for (int i = 0; i < aircraftsAlreadyProcessed.Count; ++i)
                {
                    AircraftInGame item = aircraftsAlreadyProcessed[i];

                    DoAircraftCollision(gameTime, item);
                }
            }

        }

        /// <summary>
        /// Collision damage is a per-second rate scaled by the frame time. At 60 frames per second
        /// each frame deals about 1/60 of the rate, so damage builds for as long as the aircraft
        /// overlap.
        /// </summary>
        private void DoAircraftCollision(GameTime gameTime, AircraftInGame aircraft)
        {
            aircraft.TakeDamage(Constants.AircraftCollisionDamagePerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds, null, true);
        }
        #endregion Public methods

        /// <summary>
        /// Drops the screen's references to the world, aircraft, skybox, clouds and environment,
        /// silences the scene, then forces a garbage collection.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();

            _world = null;
            _playerOneAircraft = null;
            _skybox = null;
            _cloudManagerBackground = null;
            _cloudManagerForeground = null;
            _environment = null;

            // The scene is silenced before its reference is dropped, so its sounds do not keep
            // playing.
            if (Scene != null)
            {
                Scene.Silence();
                Scene = null;
            }

            System.GC.Collect();
        }

        /// <summary>
        /// Scene.OnCreateDevice relies on the scene built in the constructor, so content can only
        /// load after construction. The HUD fonts and textures load next, followed by both message
        /// systems' content.
        /// </summary>
        public override void LoadContent()
        {
            Scene.OnCreateDevice();

            _scoreFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Title1");
            _namesFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/NormalFont");
            _scoreSubtextFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Heading2");
            _subHeadingFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/SubHeading1");
            _scoreBoxTexture = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Panel");

            _otherPlayerPointer = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/PlayerArrow");
            _player1Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player1Label");
            _player2Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player2Label");

            // Both message systems load their own content here, before any Draw uses them.
            _lessonMessageSystem.DoLoadContent();
            _playerOneMessageSystem.DoLoadContent();

            System.GC.Collect();
        }

        /// <summary>
        /// Handles an aircraft's death: records the death for its player and team, credits a kill
        /// when the killer is an aircraft, and respawns the pilot if that player is still active.
        /// </summary>
        public void Aircraft_SceneItemDies(object sender, SceneItemEventArgs e)
        {
            AircraftInGame aircraft = e.SceneItem as AircraftInGame;
            if (aircraft != null)
            {
                AircraftInGame killerAircraft = null;

                // Both the victim and the killer must be flown by a HumanPilot, or these casts
                // throw.
                HumanPilot pilot = (HumanPilot)aircraft.Pilot;
                LegendsGame.PlayerManager[pilot.PlayerIndex].Stats.AddDeath(false);
                _world.TeamsList[aircraft.Team].Stats.AddDeath(false);

                // A killer that is not an aircraft, or no killer at all, gives no kill credit to
                // anyone.
                if (e.Killer != null)
                {
                    killerAircraft = e.Killer as AircraftInGame;
                    if (killerAircraft != null)
                    {
                        pilot = (HumanPilot)killerAircraft.Pilot;
                        LegendsGame.PlayerManager[pilot.PlayerIndex].Stats.AddKill();
                        _world.TeamsList[killerAircraft.Team].Stats.AddKill();

                    }
                }

                // An active player is respawned at a random point around player one's aircraft,
                // with a random heading, and the camera is snapped to the new position.
                HumanPilot deadPilot = (HumanPilot)aircraft.Pilot;
                if (LegendsGame.PlayerManager[deadPilot.PlayerIndex].Active)
                {
                    Vector3 position = GetRandomRespawnPosition();

                    // Resurrect!
                    aircraft.Respawn(position, GetRandomRespawnHeading(), true);
                    LegendsGame.PlayerManager[deadPilot.PlayerIndex].Camera.SetView(position);
                }
            }
        }

        /// <summary>
        /// A random heading between 0 and 360 degrees.
        /// </summary>
        private float GetRandomRespawnHeading()
        {
            return RandomHelper.GetRandomFloat(0.0f, 360.0f);
        }
        /// <summary>
        /// Samples around the current position of player one's aircraft, passing the same point as
        /// both hotspots.
        /// </summary>
        private Vector3 GetRandomRespawnPosition()
        {
            return GetRandomRespawnPosition(_playerOneAircraft.WorldPosition, _playerOneAircraft.WorldPosition);
        }
        /// <summary>
        /// Picks a random point in a box around two hotspots, retrying when the point lands too
        /// close to an aircraft or bullet. Only a rejection counts as an attempt, so after 10
        /// rejections the last sample is returned even though it is too close.
        /// </summary>
        private Vector3 GetRandomRespawnPosition(Vector3 hotspot1, Vector3 hotspot2)
        {
            Vector3 result = Vector3.Zero;

            int numAttempts = 0;
            bool acceptable = false;
            while (!acceptable && numAttempts < 10)
            {
                float min = MathHelper.Min(hotspot1.X, hotspot2.X);
                float max = MathHelper.Max(hotspot1.X, hotspot2.X);

                float difference = Math.Abs(max - min);
                // Hotspots less than 100 apart in x are first spread by 50 on each side, so the
                // clamp below starts from at least 100.
                if (difference < 100.0f)
                {
                    min -= 50.0f;
                    max += 50.0f;
                }

                // Take smaller of the worlds
                float size = MathHelper.Clamp(Math.Abs(max - min), 200.0f, 300.0f);
                // The margin added to each side is clamped to 200..300. Two identical hotspots at
                // x = 0 give a range of -250..250.
                min -= size;
                max += size;

                // y is held to 20 beyond the hotspots on each side, and z is sampled between 0 and
                // 32.
                float top = Math.Min(hotspot1.Y, hotspot2.Y) - 20.0f;
                float bottom = Math.Max(hotspot1.Y, hotspot2.Y) + 20.0f;

                result = RandomHelper.GetRandomVector3(new Vector3(min, bottom, 0),new Vector3(max, top, 32.0f));

                acceptable = true;
                for (int i = 0; i < _world.Entities.Count; ++i)
                {
                    IEntity item = _world.Entities[i];

                    // Aircraft need 50 units of clearance and bullets 10. Every other entity gets
                    // 0, which a distance can never fall below, so such entities never reject a
                    // point.
                    float clearance = 0.0f;

                    if (item is AircraftInGame)
                    {
                        clearance = 50.0f;
                    }
                    else if (item is Bullet)
                    {
                        clearance = 10.0f;
                    }

                    float length = (item.WorldPosition - result).Length();

                    // One close entity is enough to reject the sample; the scan stops and a new
                    // point is drawn.
                    if (length < clearance)
                    {
                        acceptable = false;
                        numAttempts++;
                        
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a debug XML element named after the screen's runtime type, and places the scene's
        /// own dump inside it when the scene still exists.
        /// </summary>
        public override void PopulateDumpXML(XmlElement element)
        {
            string name = GetType().Name;

            // Append my self.
            XmlElement elementMe = element.OwnerDocument.CreateElement(name);
            element.AppendChild(elementMe);

            if (Scene != null)
            {
                Scene.PopulateDumpXML(elementMe);
            }
        }
    }
}
