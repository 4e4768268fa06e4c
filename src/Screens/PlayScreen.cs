/*
 * Runs a two-team aerial match for up to two local players, from setup through play to the
 * game-over hand-off. The constructor builds a World and a SceneItem holding the skybox, two cloud
 * layers and both player aircraft, then calls Restart, which resets limits, stats, messages and
 * music and respawns every aircraft. Each Update pushes the shared _paused flag into the scene,
 * counts down any time limit, advances the scene, runs combat-zone warnings and collisions, tops
 * each team up with CPU aircraft and checks for a winner. Draw renders one full-screen view or a
 * top and bottom pair through RenderPlayerPOV, then overlays the shared score HUD. Aircraft deaths
 * come back through Aircraft_SceneItemDies, which credits kills and respawns the aircraft at a
 * free spot near both players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Legends;
using Legends.Common;
using Legends.GameStateManagement;
using Legends.Environments;
using Legends.Messages;

namespace Legends.Screens
{
    /// <summary>
    /// Holds all state for one match. The two player aircraft are kept in their own fields as well
    /// as in the World's entity list, and cameras, labels, message systems, spawn hotspots and
    /// split-screen selection all refer to those two fields directly.
    /// </summary>
    public class PlayScreen : GameScreen
    {
        #region Constants
        #region Inner
        /// <summary>
        /// Desaturation given wherever a pilot is swapped to AIPilot; human-piloted aircraft are
        /// always set to 0.
        /// </summary>
        const float CPU_AIRCRAFT_DESATURATION = 0;
        const float FONT_SCALE_SCORE_SUBHEADING = 1f;
        const float FONT_SCALE_SCORE_SUBTEXT = 1f;
        /// <summary>
        /// Screen-space pixel distances used by RenderPlayerPOV for the arrow to the other player:
        /// the fade value is 0 up to POINTER_FADE_FULL from the player's own projected position and
        /// reaches 1 at POINTER_FADE_START beyond it, so between 200 and 250 pixels.
        /// </summary>
        const float POINTER_FADE_FULL = 200;
        const float POINTER_FADE_START = 50;
        /// <summary>
        /// Award levels up to and including this number also queue the streak hint, so levels 1 to
        /// 3 show it and level 4 onward do not.
        /// </summary>
        private const int StreakMessageHints = 3;
        #endregion
        #endregion

        #region Fields
        #region Private
        /// <summary>
        /// Queue for match-wide announcements, such as the minute and final-seconds countdown,
        /// drawn across the whole screen; the two per-player queues are drawn inside each player's
        /// own viewport.
        /// </summary>
        MessageSystem _gameMessageSystem;
        protected AircraftInGame _playerOneAircraft;
        MessageSystem _playerOneMessageSystem;
        protected AircraftInGame _playerTwoAircraft;
        MessageSystem _playerTwoMessageSystem;
        /// <summary>
        /// Cell rectangles computed once in the constructor; RenderHUD only indexes into them,
        /// reading [1,0] for the join prompt and [0,0]/[2,0] or [0,2]/[2,2] for the score groups.
        /// </summary>
        Rectangle[,] _scoresGrid;

        CloudManager _cloudManagerBackground;
        CloudManager _cloudManagerForeground;
        IEnvironment _environment;
        /// <summary>
        /// Match pause flag. While the screen is active, Update copies it onto each scene item's
        /// Paused every frame and skips combat-zone, stats and collision work while it is set.
        /// </summary>
        bool _paused;
        Texture2D _scoreBoxTexture;
        Texture2D _otherPlayerPointer;
        Texture2D _player1Label;
        Texture2D _player2Label;
        SpriteFont _scoreFont;
        SpriteFont _hudFont;
        SpriteFont _namesFont;
        SpriteFont _scoreSubtextFont;
        protected Skybox _skybox;
        SpriteFont _subHeadingFont;
        World _world;
        /// <summary>
        /// Chosen end condition; InitEndGame turns it into either a point target in _scoreLimit or
        /// a running clock in _timeRemaining.
        /// </summary>
        EndGameTypes _endGameType;
        private int _scoreLimit;
        private bool _isTimeLimit;
        /// <summary>
        /// Seconds left under a time limit. It is only decremented while above zero, so it can step
        /// once to just below zero and then stays there.
        /// </summary>
        private float _timeRemaining;
        /// <summary>
        /// The last countdown value announced, in seconds: a whole number of minutes while 10 or
        /// more seconds remain, then single seconds. A new message is queued only when the current
        /// rounded value falls below this.
        /// </summary>
        private int _lastTimeMessage;
        private Random random = new Random();
        #endregion
        #endregion

        #region Properties
        #region Public
        public int ScoreLimit
        {
            get { return _scoreLimit; }
            set { _scoreLimit = value; }
        }
        /// <summary>
        /// Root scene item. The constructor adds the skybox, clouds and player aircraft, Update
        /// adds CPU aircraft, and Shutdown silences it before dropping the reference.
        /// </summary>
        public SceneItem Scene;
        #endregion

        #region Private
        private Player PlayerOne
        {
            get { return LegendsGame.PlayerManager.Players[0]; }
        }

        private Player PlayerTwo
        {
            get { return LegendsGame.PlayerManager.Players[1]; }
        }
        #endregion
        #endregion

        #region Construction & Initialization
        /// <summary>
        /// Clears every limit field before the switch so that only the one limit chosen by
        /// _endGameType is in force; any other value, such as None, leaves both limits off. This
        /// runs again on Restart, so the clock starts fresh each time.
        /// </summary>
        private void InitEndGame()
        {
            _isTimeLimit = false;
            _timeRemaining = 0;
            _scoreLimit = 0;
            _lastTimeMessage = 0;

            switch (_endGameType)
            {
                case EndGameTypes.ScoreLimitSmall:
                case EndGameTypes.ScoreLimitMedium:
                case EndGameTypes.ScoreLimitLarge:
                    // EndGameLimits is indexed by the enum's integer value, so each score-limit
                    // member reads its own table entry, used directly as the point target.
                    _scoreLimit = Constants.EndGameLimits[(int)_endGameType];
                    break;
                case EndGameTypes.TimeLimitShort:
                case EndGameTypes.TimeLimitMedium:
                case EndGameTypes.TimeLimitLong:
                    // The table entry is read as minutes and turned into seconds; Math.Abs makes
                    // the count positive whatever sign the entry has. An entry of 5 gives 300
                    // seconds.
                    _timeRemaining = Math.Abs(Constants.EndGameLimits[(int)_endGameType]) * 60;
                    // Seeds the marker at the starting minute boundary so nothing is announced at
                    // the start: 300 seconds gives ceil(5) * 60 = 300, and the first "4 minutes
                    // remaining!" is queued once the clock reaches 240.
                    _lastTimeMessage = (int)Math.Ceiling(_timeRemaining / 60f) * 60;
                    _isTimeLimit = true;
                    break;
            }
        }

        #region Constructor
        /// <summary>
        /// Builds the world with equal team capacities, the scene and both player aircraft, and
        /// wires their death events. It finishes with Restart, which resets again and respawns
        /// every aircraft, so the spawn points chosen here are replaced before play begins.
        /// </summary>
        public PlayScreen(Game game, MenuEnvironment playEnvironment, int teamSize, EndGameTypes endGameType, GameSpeed gameSpeed)
        {
            _endGameType = endGameType;
            InitEndGame();

            _world = new World();
            _world.AlliesTeamCapacity = teamSize;
            _world.AxisTeamCapacity = teamSize;
            _world.GameSpeed = gameSpeed;
            _world.Reset();

            LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset();
            LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset();

            // Award threshold scaled by the world modifier and truncated: a base of 50 with a
            // modifier of 2 gives 25 hits, with 3 it gives 16. This replaces the field's initial
            // value of 50.
            _rocketAwardTarget = (int)(Constants.RocketAwardTarget / _world.ModifierRocketAwardTarget);

            // Any menu environment other than Dusk and Morning falls back to the midday
            // environment.
            switch (playEnvironment)
            {
                case MenuEnvironment.Dusk: Environment = new DuskOrangeEnvironment(); break;
                case MenuEnvironment.Morning: Environment = new HeavyEnvironment(); break;
                default: Environment = new MiddaySunnyEnvironment(); break;
            }

            Scene = new SceneItem(game);

            _skybox = new Skybox(game, Environment.SkyboxType, new Vector3(0, 0, 16));
            Scene.Add(_skybox);

            // Each of the two cloud layers gets half of the overall cloud budget.
            _cloudManagerBackground = new CloudManager(game, CloudManagerType.Background, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerBackground);

            _gameMessageSystem = new MessageSystem(game);
            _gameMessageSystem.Viewport = LegendsGame.EntireViewport;

            // Initial spawn drawn around two hotspots 400 units apart in X: the 300-unit margin
            // added in GetRandomRespawnPosition widens the range to -500..500, and Y is drawn from
            // -40..40 after the altitude clamp.
            _playerOneAircraft = new AircraftInGame(game, _world, LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle, GetRandomRespawnPosition(new Vector3(-200, -20, 16), new Vector3(200, 20, 16)), ParticipantIndex.One, true);
            Scene.Add(_playerOneAircraft);
            // Registering with the World puts the aircraft into _world.Entities, which collisions,
            // spawn spacing, sound pausing and Restart all iterate.
            _world.AddTeamMember(_playerOneAircraft);
            _playerOneMessageSystem = new MessageSystem(game, SoundCues.Message);

            _playerTwoAircraft = new AircraftInGame(game, _world, LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle, GetRandomRespawnPosition(new Vector3(-200, -20, 16), new Vector3(200, 20, 16)), ParticipantIndex.Two, true);
            Scene.Add(_playerTwoAircraft);
            _world.AddTeamMember(_playerTwoAircraft);
            _playerTwoMessageSystem = new MessageSystem(game, SoundCues.Message);

            _cloudManagerForeground = new CloudManager(game, CloudManagerType.Foreground, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerForeground);

            // Every scene item starts paused; Update copies _paused onto them only while the
            // screen is active, so nothing moves before that.
            _skybox.Paused = true;
            _skybox.Radius = 15f;
            _skybox.Name = "Skybox";

            _cloudManagerBackground.Paused = true;
            // Background clouds sit at Z 30 to 40, deeper than the foreground layer set below at Z
            // 1 to 10; both layers are centred around both player aircraft.
            _cloudManagerBackground.ZPositionMax = 40;
            _cloudManagerBackground.ZPositionMin = 30;
            _cloudManagerBackground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerBackground.CentreAround.Add(_playerTwoAircraft);
            _cloudManagerBackground.RestockClouds(true);

            _playerOneAircraft.Paused = true;
            _playerOneAircraft.Name = string.Format("{0}-P1", LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle);
            // An inactive player slot still gets an aircraft, flown by an AI pilot; HandleInput
            // can later hand it to a controller that joins in.
            if (LegendsGame.PlayerManager.PlayerOneActive)
            {
                _playerOneAircraft.Pilot = new HumanPilot(ParticipantIndex.One);
                _playerOneAircraft.Desaturation = 0;
            }
            else
            {
                _playerOneAircraft.Pilot = new AIPilot();
                _playerOneAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
            }
            // Player aircraft report deaths to the same handler as CPU aircraft, which updates
            // stats and respawns them.
            _playerOneAircraft.OnSceneItemDies += new SceneItemDiesEventDelegate(Aircraft_SceneItemDies);
            _playerOneAircraft.IsAffectedByGravity = false;

            _playerTwoAircraft.Paused = true;
            _playerTwoAircraft.Name = string.Format("{0}-P2", LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle);
            if (LegendsGame.PlayerManager.PlayerTwoActive)
            {
                _playerTwoAircraft.Pilot = new HumanPilot(ParticipantIndex.Two);
                _playerTwoAircraft.Desaturation = 0;
            }
            else
            {
                _playerTwoAircraft.Pilot = new AIPilot();
                _playerTwoAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
            }
            _playerTwoAircraft.OnSceneItemDies += new SceneItemDiesEventDelegate(Aircraft_SceneItemDies);
            _playerTwoAircraft.IsAffectedByGravity = false;

            _cloudManagerForeground.Paused = true;
            _cloudManagerForeground.ZPositionMax = 10;
            _cloudManagerForeground.ZPositionMin = 1;
            _cloudManagerForeground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerForeground.CentreAround.Add(_playerTwoAircraft);
            _cloudManagerForeground.RestockClouds(true);

            Scene.Environment = Environment;

            // Layout is fixed here: changing the HUD arrangement means changing these size lists
            // and the indices RenderHUD reads together.
            _scoresGrid = LegendsGame.LayoutManager.GetCellRectangles(new string[3] { "0.2", "*", "0.2" },
                new string[5] { "0.1", "*", "0.1", "*", "0.1" }, true);

            // Restart resets the match state a second time and respawns every aircraft; the
            // game-over screen's restart request takes the same path.
            Restart();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the match to its opening state in place, reusing the same World, scene, aircraft
        /// and message systems.
        /// </summary>
        private void Restart()
        {
            InitEndGame();

            _world.Reset();

            LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset();
            LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset();

            _gameMessageSystem.Clear();
            _playerOneMessageSystem.Clear();
            _playerTwoMessageSystem.Clear();

            // Clearing the stored severity lets HandleLeavingCombatZone warn again from zero
            // rather than compare against the previous match's last value.
            PlayerOne.LastLeavingCombatZoneSeverity = 0.0f;
            PlayerTwo.LastLeavingCombatZoneSeverity = 0.0f;

            LegendsGame.MusicManager.PlayFromBeginning(MusicThemeCues.Action, AudioStopOptions.AsAuthored);

            // Pushes the world's camera stiffness, damping and mass and the projection settings to
            // the player cameras before they are re-aimed at the end of this method.
            InitCamera();

            // Aircraft are gathered from the entity list first and respawned in a second pass.
            List<AircraftInGame> entities = new List<AircraftInGame>();
            for (int index = 0; index < _world.Entities.Count; index++)
                if (_world.Entities[index] is AircraftInGame)
                    entities.Add((AircraftInGame)_world.Entities[index]);

            for (int index = 0; index < entities.Count; index++)
            {
                AircraftInGame aircraft = entities[index];
                // Each position is drawn around the two player aircraft's current positions, so
                // once a player aircraft has been respawned, aircraft later in the loop are placed
                // around its new spot.
                Vector3 position = GetRandomRespawnPosition();
                float heading = RandomHelper.GetRandomFloat(0, 360);
                aircraft.Respawn(position, heading, true, true, true);
            }

            // Cameras are pointed at the player aircraft after the loop, once their final
            // positions are known.
            PlayerOne.Camera.SetView(_playerOneAircraft.Position);
            PlayerTwo.Camera.SetView(_playerTwoAircraft.Position);
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Occurs when the player selects restart from the pause game menu.
        /// </summary>
        private void PlayScreen_Restart(object sender, EventArgs e)
        {
            Restart();
        }
        #endregion

        #region IScreen Members
        #region Methods
        #region Public
        public World World
        {
            get { return _world; }
        }

        public bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        public IEnvironment Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        /// <summary>
        /// Uses a 45-degree field of view and the full screen's aspect ratio for every camera, with
        /// clipping from 1 to 1000 world units.
        /// </summary>
        public void InitCamera()
        {
            float fieldOfView = MathHelper.PiOver4;
            float aspectRatio = LegendsGame.EntireViewport.AspectRatio;
            float nearClip = 1f;
            float farClip = 1000f;

            LegendsGame.PlayerManager.SetCameraPositionPhysics(_world.CameraPositionStiffness,
                                                               _world.CameraPositionDamping,
                                                               _world.CameraPositionMass);

            LegendsGame.PlayerManager.SetProjections(fieldOfView, aspectRatio, nearClip, farClip);
        }

        /// <summary>
        /// Does two jobs each frame: lets a new controller take over an inactive player slot, and
        /// opens the pause menu for whoever asked, passing that player as its owner.
        /// </summary>
        public override void HandleInput(GameControls input)
        {
            bool playerPaused = false;
            ParticipantIndex? playerPausedParticipantIndex = null;

            // Controller indexes of whoever pressed Start or menu-select this frame; null when
            // nobody did.
            PlayerIndex? startPressedWho = GameControls.Instance.StartPressedWho;
            PlayerIndex? menuSelectWho = GameControls.Instance.MenuSelectWho;

            if (LegendsGame.PlayerManager.PlayerOneActive)
            {
                if (PlayerOne.Controls.PauseGame)
                {
                    playerPaused = true;
                    playerPausedParticipantIndex = ParticipantIndex.One;
                }
            }
            else
            {
                PlayerIndex? playerIndex = null;
                // A press claims player one's slot only if it came from a controller other than
                // player two's, so one controller cannot fly both aircraft; menu-select wins over
                // Start when both came this frame.
                if (menuSelectWho.HasValue && menuSelectWho.Value != PlayerTwo.PlayerControlIndex)
                {
                    playerIndex = menuSelectWho.Value;
                }
                else if (startPressedWho.HasValue && startPressedWho.Value != PlayerTwo.PlayerControlIndex)
                {
                    playerIndex = startPressedWho.Value;
                }
                if (playerIndex.HasValue)
                {
                    // Marks the slot active, binds it to the claiming controller and swaps the
                    // aircraft's AI pilot for a human one.
                    LegendsGame.PlayerManager.PlayerOneActive = true;
                    PlayerOne.PlayerControlIndex = playerIndex.Value;
                    _playerOneAircraft.Pilot = new HumanPilot(ParticipantIndex.One);
                    _playerOneAircraft.Desaturation = 0;
                    // Both presses are consumed so the same button cannot also claim player two's
                    // slot in this call.
                    menuSelectWho = null;
                    startPressedWho = null;
                }
            }

            if (LegendsGame.PlayerManager.PlayerTwoActive)
            {
                if (PlayerTwo.Controls.PauseGame)
                {
                    playerPaused = true;
                    playerPausedParticipantIndex = ParticipantIndex.Two;
                }
            }
            else
            {
                PlayerIndex? playerIndex = null;
                if (menuSelectWho.HasValue && menuSelectWho.Value != PlayerOne.PlayerControlIndex)
                {
                    playerIndex = menuSelectWho.Value;
                }
                else if (startPressedWho.HasValue && startPressedWho.Value != PlayerOne.PlayerControlIndex)
                {
                    playerIndex = startPressedWho.Value;
                }
                if (playerIndex.HasValue)
                {
                    LegendsGame.PlayerManager.PlayerTwoActive = true;
                    PlayerTwo.PlayerControlIndex = playerIndex.Value;
                    _playerTwoAircraft.Pilot = new HumanPilot(ParticipantIndex.Two);
                    _playerTwoAircraft.Desaturation = 0;
                    menuSelectWho = null;
                    startPressedWho = null;
                }
            }

            // Escape is checked only when no player pause fired. It is credited to player one if
            // active, otherwise to player two, so the pause menu is always opened with an owner.
            if (!playerPaused)
                if (GameControls.Instance.EscapePressed)
                {
                    playerPaused = true;
                    if (LegendsGame.PlayerManager.PlayerOneActive)
                        playerPausedParticipantIndex = ParticipantIndex.One;
                    else
                        playerPausedParticipantIndex = ParticipantIndex.Two;
                }

            if (playerPaused)
            {
                // The menu's DropOut and OnResume events come back to this screen. Aircraft sounds
                // are paused before the menu is added and resumed in PauseScreen_Resume, or in
                // DropOut when an owner is given.
                PauseMenuScreen pauseScreen = new PauseMenuScreen(playerPausedParticipantIndex, true);
                pauseScreen.DropOut += new EventHandler<PauseMenuScreenEventArgs>(DropOut);
                pauseScreen.OnResume += new EventHandler<EventArgs>(PauseScreen_Resume);
                PauseSounds();
                ScreenManager.AddScreen(pauseScreen);
            }
        }

        private void PauseScreen_Resume(object sender, EventArgs e)
        {
            ResumeSounds();
        }

        /// <summary>
        /// Pauses sound only on aircraft among the world's entities; ResumeSounds below mirrors it.
        /// </summary>
        private void PauseSounds()
        {
            for (int index = 0; index < _world.Entities.Count; index++)
                if (_world.Entities[index] is AircraftInGame)
                    ((AircraftInGame)_world.Entities[index]).PauseSounds();
        }

        private void ResumeSounds()
        {
            for (int index = 0; index < _world.Entities.Count; index++)
                if (_world.Entities[index] is AircraftInGame)
                    ((AircraftInGame)_world.Entities[index]).ResumeSounds();
        }

        /// <summary>
        /// Lets the pause-menu owner leave, but only while the other player is still active, so at
        /// least one human stays in. The leaving slot is marked inactive, and any aircraft whose
        /// human pilot is bound to that participant gets an AI pilot and CPU desaturation.
        /// </summary>
        private void DropOut(object sender, PauseMenuScreenEventArgs e)
        {
            if (e.Owner.HasValue)
            {
                switch (e.Owner.Value)
                {
                    case ParticipantIndex.One:
                        if (LegendsGame.PlayerManager.PlayerTwoActive)
                        {
                            LegendsGame.PlayerManager.PlayerOneActive = false;
                            if (_playerOneAircraft.HasHumanPilot && ((HumanPilot)(_playerOneAircraft.Pilot)).PlayerIndex == ParticipantIndex.One)
                            {
                                _playerOneAircraft.Pilot = new AIPilot();
                                _playerOneAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
                            }
                            if (_playerTwoAircraft.HasHumanPilot && ((HumanPilot)(_playerTwoAircraft.Pilot)).PlayerIndex == ParticipantIndex.One)
                            {
                                _playerTwoAircraft.Pilot = new AIPilot();
                                _playerTwoAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
                            }
                        }
                        break;
                    case ParticipantIndex.Two:
                        if (LegendsGame.PlayerManager.PlayerOneActive)
                        {
                            LegendsGame.PlayerManager.PlayerTwoActive = false;
                            if (_playerOneAircraft.HasHumanPilot && ((HumanPilot)(_playerOneAircraft.Pilot)).PlayerIndex == ParticipantIndex.Two)
                            {
                                _playerOneAircraft.Pilot = new AIPilot();
                                _playerOneAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
                            }
                            if (_playerTwoAircraft.HasHumanPilot && ((HumanPilot)(_playerTwoAircraft.Pilot)).PlayerIndex == ParticipantIndex.Two)
                            {
                                _playerTwoAircraft.Pilot = new AIPilot();
                                _playerTwoAircraft.Desaturation = CPU_AIRCRAFT_DESATURATION;
                            }
                        }
                        break;
                }
                // Sounds resume whenever an owner was given, including when the drop-out was
                // refused because the other player was inactive.
                ResumeSounds();
            }
        }

        /// <summary>
        /// Updates all entities in the scene.
        /// </summary>        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Team AI skill is rebalanced on every call, even while another screen covers this
            // one; everything below runs only while the screen is active.
            _world.TeamsList[Teams.Allies].AISkill = _world.GetTeamBalanceSkill(Teams.Allies);
            _world.TeamsList[Teams.Axis].AISkill = _world.GetTeamBalanceSkill(Teams.Axis);

            if (IsActive)
            {
                // Pause state is pushed down every frame, so a change to Paused takes effect on
                // the next active Update.
                _playerOneAircraft.Paused = _paused;
                _playerTwoAircraft.Paused = _paused;
                _skybox.Paused = _paused;
                _cloudManagerBackground.Paused = _paused;
                _cloudManagerForeground.Paused = _paused;

                if (_isTimeLimit)
                {
                    // The clock stops once it reaches zero or below; the game-over check further
                    // down then waits until the scores differ.
                    if (_timeRemaining > 0.0f)
                    {
                        _timeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        // Below 10 seconds each whole second is announced: 9.98 rounds up to 10,
                        // which is below the stored 60, so "10" shows, then 9 and so on. The frame
                        // that takes the clock just below zero rounds to 0 and announces "0" once.
                        if (_timeRemaining < 10f)
                        {
                            int roundTime = (int)Math.Ceiling(_timeRemaining);
                            if (roundTime < _lastTimeMessage)
                            {
                                _gameMessageSystem.EnqueueMessage(new GenericTextMessage(_gameMessageSystem,
                                MessageAnimationStyle.Countdown, 1f, roundTime.ToString(), 1f, null, true));
                                _lastTimeMessage = roundTime;
                                Sound.Play(SoundCues.Countdown);
                            }
                        }
                        else
                        {
                            // From 10 seconds up the clock is rounded up to a whole minute: 239.5
                            // seconds gives ceil(3.99) * 60 = 240, below 300, so "4 minutes
                            // remaining!" is queued and 240 becomes the new marker.
                            int timeRemaining = (int)Math.Ceiling(_timeRemaining / 60f) * 60;
                            if (timeRemaining < _lastTimeMessage)
                            {
                                // The 60-second step gets its own text instead of "1 minutes
                                // remaining!".
                                if (timeRemaining == 60)
                                    _gameMessageSystem.EnqueueMessage(new GenericTextMessage(_gameMessageSystem,
                                        MessageAnimationStyle.TimeRemaining, 7f, "FINAL MINUTE!"));
                                else
                                    _gameMessageSystem.EnqueueMessage(new GenericTextMessage(_gameMessageSystem,
                                        MessageAnimationStyle.TimeRemaining, 7f, string.Format("{0} minutes remaining!", timeRemaining / 60)));
                                _lastTimeMessage = timeRemaining;
                                Sound.Play(SoundCues.Countdown);
                            }
                        }
                    }
                }

                // The scene updates even while paused; each item already received the pause flag
                // above.
                Scene.Update(gameTime.TotalGameTime, gameTime.ElapsedGameTime);

                // Combat-zone warnings, stats and collisions advance only while unpaused; message
                // queues and cameras keep updating.
                if (!_paused)
                {
                    HandleLeavingCombatZone(PlayerOne);
                    HandleLeavingCombatZone(PlayerTwo);

                    LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Update(gameTime);
                    LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Update(gameTime);

                    HandleCollisions(gameTime);
                }

                _gameMessageSystem.Update(gameTime);

                _playerOneMessageSystem.Update(gameTime);
                // Each camera is updated right after its player's message queue;
                // UpdatePlayerCamera does nothing when the player has no camera.
                UpdatePlayerCamera(gameTime, _playerOneAircraft, ParticipantIndex.One);

                _playerTwoMessageSystem.Update(gameTime);
                UpdatePlayerCamera(gameTime, _playerTwoAircraft, ParticipantIndex.Two);

                AircraftInGame teamMember;
                PlayerVehicle vehicle;
                // At most one CPU aircraft is added per team per Update, so a team short of three
                // places takes three frames to fill.
                if (_world.AlliesTeamCount < _world.AlliesTeamCapacity)
                {
                    // With more than two places per team the world hands out vehicles in turn;
                    // with two or fewer the last vehicle is repeated.
                    if (_world.AlliesTeamCapacity > 2)
                        vehicle = _world.GetNextAlliedVehicle();
                    else
                        vehicle = _world.LastAlliedVehicle;

                    // Passed a null participant index, unlike the two player aircraft, and spawned
                    // around the player aircraft.
                    teamMember = new AircraftInGame(ScreenManager.Game, _world, vehicle, GetRandomRespawnPosition(), null, true);
                    teamMember.Pilot = new AIPilot();
                    teamMember.Desaturation = CPU_AIRCRAFT_DESATURATION;
                    teamMember.Name = string.Format("{0}-CPU", vehicle);
                    teamMember.Team = Teams.Allies;
                    teamMember.IsAffectedByGravity = false;
                    teamMember.OnSceneItemDies += new SceneItemDiesEventDelegate(Aircraft_SceneItemDies);
                    Scene.Add(teamMember);
                    _world.AddTeamMember(teamMember);
                }

                if (_world.AxisTeamCount < _world.AxisTeamCapacity)
                {
                    if (_world.AxisTeamCapacity > 2)
                        vehicle = _world.GetNextAxisVehicle();
                    else
                        vehicle = _world.LastAxisVehicle;

                    teamMember = new AircraftInGame(ScreenManager.Game, _world, vehicle, GetRandomRespawnPosition(), null, true);
                    teamMember.Pilot = new AIPilot();
                    teamMember.Desaturation = CPU_AIRCRAFT_DESATURATION;
                    teamMember.Name = string.Format("{0}-CPU", vehicle);
                    teamMember.Team = Teams.Axis;
                    teamMember.IsAffectedByGravity = false;
                    teamMember.OnSceneItemDies += new SceneItemDiesEventDelegate(Aircraft_SceneItemDies);
                    Scene.Add(teamMember);
                    _world.AddTeamMember(teamMember);
                }

                // Runs only with an end condition and never on a tied score, so a time limit that
                // expires on a tie keeps play going until one team leads. For score limits, the
                // first frame a team reaches the limit ends the match.
                if (_endGameType != EndGameTypes.None)
                    if (_world.TeamsList[Teams.Allies].Stats.Score != _world.TeamsList[Teams.Axis].Stats.Score)
                        if ((_scoreLimit > 0 && (_world.TeamsList[Teams.Allies].Stats.Score >= _scoreLimit || _world.TeamsList[Teams.Axis].Stats.Score >= _scoreLimit)) ||
                            (_isTimeLimit && _timeRemaining <= 0))
                        {
                            Teams winner, loser;
                            IStats winnerStats, loserStats;
                            // Equal scores never reach this point, so the else branch always means
                            // Axis leads.
                            if (_world.TeamsList[Teams.Allies].Stats.Score > _world.TeamsList[Teams.Axis].Stats.Score)
                            {
                                winner = Teams.Allies;
                                loser = Teams.Axis;
                                winnerStats = _world.TeamsList[Teams.Allies].Stats;
                                loserStats = _world.TeamsList[Teams.Axis].Stats;
                            }
                            else
                            {
                                winner = Teams.Axis;
                                loser = Teams.Allies;
                                winnerStats = _world.TeamsList[Teams.Axis].Stats;
                                loserStats = _world.TeamsList[Teams.Allies].Stats;
                            }

                            // Both players' individual stats go to the game-over screen as left
                            // and right, whichever team each flew for.
                            IStats leftPlayerStats = LegendsGame.PlayerManager[ParticipantIndex.One].Stats;
                            IStats rightPlayerStats = LegendsGame.PlayerManager[ParticipantIndex.Two].Stats;

                            // Every aircraft in the world is silenced before the game-over screen
                            // is added.
                            for (int index = 0; index < _world.Entities.Count; index++)
                            {
                                AircraftInGame aircraft = _world.Entities[index] as AircraftInGame;
                                if (aircraft != null)
                                    aircraft.Silence();
                            }

                            GameOverScreen gameOverScreen = new GameOverScreen(winner, loser, winnerStats, loserStats,
                                                                                leftPlayerStats, rightPlayerStats);
                            // A restart from the game-over screen calls Restart on this same
                            // screen instance.
                            gameOverScreen.OnRestart += new EventHandler(PlayScreen_Restart);
                            ScreenManager.AddScreen(gameOverScreen);
                        }
            }
        }

        /// <summary>
        /// Handles any player leaving the combat zone.
        /// </summary>
        /// <param name="player">The player.</param>
        private void HandleLeavingCombatZone(Player player)
        {
            // Severity stays 0 for inactive players and for aircraft not in normal flight, which
            // also resets the stored value.
            float severity = 0.0f;
            if (player.Active)
            {
                MessageSystem playerMessageSystem = GetMessageSystemForPlayer(player, false);
                AircraftInGame aircraft = GetAircraftForPlayer(player, false);
                if (aircraft.AircraftState == AircraftState.NormalFlight)
                {
                    severity = _world.GetAltitudeWarningSeverity(aircraft);
                    // Warns only while the severity is positive and not falling since last frame,
                    // so turning back stops new warnings: 0.2 then 0.3 warns, 0.3 then 0.25 does
                    // not. The empty-queue check keeps warnings from stacking.
                    if (severity > 0 && severity >= player.LastLeavingCombatZoneSeverity)
                        if (playerMessageSystem.Count == 0)
                            playerMessageSystem.EnqueueMessage(new GenericTextMessage(
                                    playerMessageSystem,
                                    MessageAnimationStyle.Countdown,
                                    1.5f,
                                    "Leaving the combat zone - Turn around!",
                                    0.5f, SoundCues.None));
                }
            }
            // Stored on every call so the next frame compares against this frame's value.
            player.LastLeavingCombatZoneSeverity = severity;
        }

        /// <summary>
        /// Picks one aircraft's camera target: a padlock view on the nearest enemy while the pilot
        /// holds change-view, a default chase view toward the nearest enemy when free-look is
        /// centred, or a point along the free-look direction otherwise.
        /// </summary>
        private void UpdatePlayerCamera(GameTime gameTime, AircraftInGame aircraft, ParticipantIndex playerIndex)
        {
            AircraftInGame enemyAircraft = null;
            Camera camera = LegendsGame.PlayerManager[playerIndex].Camera;
            if (camera != null)
            {
                if (aircraft.Pilot.ChangeView || aircraft.Pilot.FreeLookDirection == Vector2.Zero)
                {
                    // The nearest enemy comes from the aircraft's own threat list, filtered by its
                    // team.
                    ThreatInfo closestEnemyAircraft = aircraft.Threats.GetClosestEnemyAircraft(aircraft.Team);
                    if (closestEnemyAircraft != null)
                    {
                        enemyAircraft = (AircraftInGame)closestEnemyAircraft.Entity;
                        Vector3 point = enemyAircraft.Position;
                        if (aircraft.Pilot.ChangeView)
                        {
                            camera.CameraStyle = CameraStyle.Padlock;
                            camera.SetView(aircraft.Position, point);
                        }
                        else
                        {
                            camera.CameraStyle = CameraStyle.Default;
                            // Also passes the pilot's full zoom-out request and whether the
                            // aircraft is in normal flight.
                            camera.SetView(aircraft.Position, point, aircraft.Pilot.ZoomOutFull,
                                           aircraft.AircraftState == AircraftState.NormalFlight);
                        }
                    }
                    else
                    {
                        // With no enemy the camera looks at the aircraft itself. CameraStyle is
                        // left as it was, including Padlock while change-view is held.
                        Vector3 point = aircraft.Position;
                        camera.SetView(aircraft.Position, point, aircraft.Pilot.ZoomOutFull,
                                       aircraft.AircraftState == AircraftState.NormalFlight);
                    }
                }
                else
                {
                    // Free-look target is 200 units along the stick direction with Z set to 16: an
                    // aircraft at (10, 5, 3) with free-look (1, 0) gives (210, 5, 16).
                    Vector3 point = aircraft.Position + new Vector3(aircraft.Pilot.FreeLookDirection * 200, 16 - aircraft.Position.Z);
                    camera.CameraStyle = CameraStyle.Default;
                    camera.SetView(aircraft.Position, point, aircraft.Pilot.ZoomOutFull,
                                   aircraft.AircraftState == AircraftState.NormalFlight);
                }
                // The camera moves once per frame, after its target has been set.
                camera.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the match-wide overlay on the whole screen in one SpriteBatch pass: team scores,
        /// then each player's name, score and rocket status or a pulsing join prompt, then the
        /// shared message queue.
        /// </summary>
        private void RenderHUD(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

            #region Draw Team Scores
            string scoreSubtext;
            float subtextScale;
            Vector2 stringPosition;
            Vector2 stringSize;
            Vector2 stringOrigin;
            int stringOffsetX;
            int stringOffsetY;
            // Every colour carries the screen's transition alpha so the HUD fades with the screen.
            Color color = new Color(Color.White.R, Color.White.G, Color.White.B, Convert.ToByte(TransitionAlpha * 1.0f));

            Rectangle leftHeading = _scoresGrid[1, 0];
            Rectangle leftGroup;
            Rectangle rightGroup;
            bool bothPlayersActive = LegendsGame.PlayerManager.BothPlayersActive;
            // With both players active the score groups use cells [0,2] and [2,2], so player lines
            // can sit above and below them; otherwise cells [0,0] and [2,0] are used.
            if (bothPlayersActive)
            {
                leftGroup = _scoresGrid[0, 2];
                rightGroup = _scoresGrid[2, 2];
            }
            else
            {
                leftGroup = _scoresGrid[0, 0];
                rightGroup = _scoresGrid[2, 0];
            }

            #region Draw - Headings
            stringOffsetY = (leftGroup.Height / 2) + leftGroup.Y;
            scoreSubtext = "Allies ] ";
            subtextScale = FONT_SCALE_SCORE_SUBHEADING;
            const float subHeadingOffsetFromEdgeX = 0;
            stringPosition = new Vector2(leftGroup.X, stringOffsetY);
            stringSize = _scoreSubtextFont.MeasureString(scoreSubtext);
            // Origin X of 0 anchors the Allies heading at its left edge, and its number is placed
            // right after the heading's measured width; the half-height origin centres both on
            // stringOffsetY.
            stringOrigin = new Vector2(subHeadingOffsetFromEdgeX, stringSize.Y / 2.0f);
            ScreenManager.SpriteBatch.DrawString(_scoreSubtextFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

            //If the Allied team score is negative
            if (_world.TeamsList[Teams.Allies].Stats.Score < 0)
            {
                // Negative team scores are drawn in red.
                color = new Color(Color.Red.R, Color.Red.G, Color.Red.B, Convert.ToByte(TransitionAlpha * 1.0f));
            }

            stringOffsetX = (int)stringSize.X + (int)stringPosition.X;
            scoreSubtext = string.Format("{0}", _world.TeamsList[Teams.Allies].Stats.Score);
            subtextScale = 0.8f;
            stringPosition = new Vector2(stringOffsetX, stringOffsetY);
            stringSize = _scoreFont.MeasureString(scoreSubtext);
            stringOrigin = new Vector2(subHeadingOffsetFromEdgeX, stringSize.Y / 2.0f);
            ScreenManager.SpriteBatch.DrawString(_scoreFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

            // Colour goes back to white so a red Allies score does not tint the Axis heading.
            color = new Color(Color.White.R, Color.White.G, Color.White.B, Convert.ToByte(TransitionAlpha * 1.0f));
            stringOffsetY = (rightGroup.Height / 2) + rightGroup.Y;
            scoreSubtext = " [ Axis";
            subtextScale = FONT_SCALE_SCORE_SUBHEADING;
            stringPosition = new Vector2(rightGroup.X + rightGroup.Width, stringOffsetY);
            stringSize = _scoreSubtextFont.MeasureString(scoreSubtext);
            // Axis texts use an origin at their full width, so the draw position becomes their
            // right edge and the text grows leftwards from the group's right side.
            stringOrigin = new Vector2(stringSize.X, stringSize.Y / 2.0f);
            ScreenManager.SpriteBatch.DrawString(_scoreSubtextFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

            //If the Axis team score is negative
            if (_world.TeamsList[Teams.Axis].Stats.Score < 0)
            {
                color = new Color(Color.Red.R, Color.Red.G, Color.Red.B, Convert.ToByte(TransitionAlpha * 1.0f));
            }

            // The Axis number's right edge is placed where the heading begins: the heading's right
            // edge minus its width.
            stringOffsetX = (int)stringPosition.X - (int)stringSize.X;
            scoreSubtext = string.Format("{0}", _world.TeamsList[Teams.Axis].Stats.Score);
            subtextScale = 0.8f;
            stringPosition = new Vector2(stringOffsetX, stringOffsetY);
            stringSize = _scoreFont.MeasureString(scoreSubtext);
            stringOrigin = new Vector2(stringSize.X, stringSize.Y / 2.0f);
            ScreenManager.SpriteBatch.DrawString(_scoreFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);
            #endregion

            #region Draw - StreakText
            // One TextContext serves all text below; its font, colour and scale are reassigned
            // before each use.
            _textContext.SpriteBatch = ScreenManager.SpriteBatch;

            for (int index = 0; index < LegendsGame.PlayerManager.Players.Length; index++)
            {
                Player player = LegendsGame.PlayerManager.Players[index];
                // With both players active, player one's line sits 10 pixels above the score group
                // and player two's just below it; with one player active the line sits below the
                // group.
                if (bothPlayersActive)
                {
                    if (player.PlayerIndex == ParticipantIndex.One)
                        stringOffsetY = leftGroup.Y - 10;
                    else
                        stringOffsetY = leftGroup.Y + leftGroup.Height;
                }
                else
                {
                    stringOffsetY = leftGroup.Y + leftGroup.Height;
                }
                if (player.Active)
                {
                    AircraftInGame playerAircraft = GetPlayersAircraft(player);
                    // Share of the award target reached, e.g. 20 progress against a target of 50
                    // gives 0.4.
                    float targetProgress = (float)player.Stats.RocketProgress / (float)(_rocketAwardTarget);
                    int rocketAmmo = playerAircraft.SecondaryAmmo;
                    // The line is placed by team, not by player number: Allies on the left, Axis
                    // mirrored on the right.
                    switch (player.Team)
                    {
                        case Teams.Allies:
                            {
                                color = new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, Convert.ToByte(TransitionAlpha * 1.0f));

                                scoreSubtext = player.Name;
                                subtextScale = 0.7f;
                                stringPosition = new Vector2(leftGroup.X, stringOffsetY);
                                stringSize = _scoreSubtextFont.MeasureString(scoreSubtext);

                                stringOrigin = new Vector2(0, stringSize.Y / 2.0f);
                                ScreenManager.SpriteBatch.DrawString(_scoreSubtextFont, scoreSubtext, stringPosition,
                                    color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

                                if (player.Stats.Score < 0)
                                {
                                    color = new Color(Color.Red.R, Color.Red.G, Color.Red.B, Convert.ToByte(TransitionAlpha * 1.0f));
                                }

                                stringOffsetX = (int)stringSize.X + (int)stringPosition.X;
                                scoreSubtext = string.Format("{0}", player.Stats.Score);
                                subtextScale = 0.5f;
                                stringPosition = new Vector2(stringOffsetX, stringOffsetY);
                                stringSize = _scoreFont.MeasureString(scoreSubtext);
                                stringOrigin = new Vector2(0, stringSize.Y / 2.0f);
                                ScreenManager.SpriteBatch.DrawString(_scoreFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

                                // A zero-size rectangle acts as a point just after the score
                                // number, from which DrawComboText lays out the rocket text.
                                Rectangle rocketsPositionLeft = new Rectangle(stringOffsetX + (int)stringSize.X, stringOffsetY, 0, 0);
                                _textContext.Font = _scoreFont;
                                _textContext.Color = new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, Convert.ToByte(TransitionAlpha * 1.0f));
                                _textContext.Scale = 0.4f;

                                _rocketsTextContext.SpriteBatch = _textContext.SpriteBatch;
                                _rocketsTextContext.Font = _hudFont;
                                _rocketsTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
                                _rocketsTextContext.Scale = 0.23f;

                                // The literal "{0}" is passed as an argument so it survives this
                                // Format call and reaches DrawComboText as a placeholder: 5
                                // rockets at 0.4 progress give "  {0}x5  (40 %)", with the percent
                                // spacing set by culture.
                                scoreSubtext = string.Format("  {0}x{1}  ({2:P0})", "{0}", rocketAmmo, targetProgress);

                                LayoutManager.DrawComboText(_textContext, rocketsPositionLeft, PointAlignment.MiddleLeft, PointAlignment.MiddleLeft, scoreSubtext, _rocketsTextContext, "  ");
                                break;
                            }
                        case Teams.Axis:
                            {
                                color = new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, Convert.ToByte(TransitionAlpha * 1.0f));

                                scoreSubtext = player.Name;
                                subtextScale = 0.7f;
                                stringPosition = new Vector2(rightGroup.X + rightGroup.Width, stringOffsetY);
                                stringSize = _scoreSubtextFont.MeasureString(scoreSubtext);

                                stringOrigin = new Vector2(stringSize.X, stringSize.Y / 2.0f);
                                ScreenManager.SpriteBatch.DrawString(_scoreSubtextFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

                                if (player.Stats.Score < 0)
                                {
                                    color = new Color(Color.Red.R, Color.Red.G, Color.Red.B, Convert.ToByte(TransitionAlpha * 1.0f));
                                }

                                stringOffsetX = (int)stringPosition.X - (int)stringSize.X;
                                scoreSubtext = string.Format("{0}", player.Stats.Score);
                                subtextScale = 0.5f;
                                stringPosition = new Vector2(stringOffsetX, stringOffsetY);
                                stringSize = _scoreFont.MeasureString(scoreSubtext);
                                stringOrigin = new Vector2(stringSize.X, 0 + stringSize.Y / 2.0f);
                                ScreenManager.SpriteBatch.DrawString(_scoreFont, scoreSubtext, stringPosition, color, 0, stringOrigin, subtextScale, SpriteEffects.None, 0);

                                Rectangle rocketsPositionRight = new Rectangle(stringOffsetX - (int)stringSize.X, stringOffsetY, 0, 0);
                                _textContext.Font = _scoreFont;
                                _textContext.Color = new Color(Color.Silver.R, Color.Silver.G, Color.Silver.B, Convert.ToByte(TransitionAlpha * 1.0f));
                                _textContext.Scale = 0.4f;

                                _rocketsTextContext.SpriteBatch = _textContext.SpriteBatch;
                                _rocketsTextContext.Font = _hudFont;
                                _rocketsTextContext.Color = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);
                                _rocketsTextContext.Scale = 0.23f;

                                // Mirrored order for the right side: 5 rockets at 0.4 progress
                                // give "(40 %)  5x{0}  ", right-aligned at the point left of the
                                // score.
                                scoreSubtext = string.Format("({0:P0})  {1}x{2}  ", targetProgress, rocketAmmo, "{0}");

                                LayoutManager.DrawComboText(_textContext, rocketsPositionRight, PointAlignment.MiddleRight, PointAlignment.MiddleRight, scoreSubtext, _rocketsTextContext, "  ");
                                break;
                            }
                    }
                }
                else
                {
                    // An inactive player gets a pulsing join prompt: sin(6t) + 1 runs 0 to 2 and
                    // is halved to 0 to 1 before conversion to alpha, one pulse about every 1.05
                    // seconds.
                    double totalSeconds = gameTime.TotalGameTime.TotalSeconds;
                    float transitionProgress = (float)Math.Sin(totalSeconds * 6) + 1;
                    byte alphaValue = PositionToAlpha(transitionProgress * 0.5f);
                    color = new Color(Color.White.R, Color.White.G, Color.White.B, alphaValue);
                    subtextScale = 0.7f;
                    _textContext.Font = ScreenManager.HintFont;
                    _textContext.Color = color;
                    _textContext.Scale = subtextScale;

                    _buttonsContext.SpriteBatch = _textContext.SpriteBatch;
                    _buttonsContext.Font = ScreenManager.ButtonFont;
                    _buttonsContext.Color = color;
                    _buttonsContext.Scale = subtextScale * 0.5f;

                    // Drawn centred in cell [1,0], passing whether the player's gamepad is
                    // connected.
                    LayoutManager.DrawControlsText(_textContext, _buttonsContext, leftHeading, PointAlignment.MiddleCenter, PointAlignment.MiddleCenter,
                        player.Controls.IsGamePadConnected, "{0} to join-in", "'");
                }
            }
            #endregion

            // Match-wide messages are drawn inside the same SpriteBatch pass, after the HUD text.
            _gameMessageSystem.Draw(gameTime);

            ScreenManager.SpriteBatch.End();
            #endregion
        }

        /// <summary>
        /// Renders one player's view into one viewport: the 3D scene from that player's camera,
        /// then name labels, a score pop-up and an arrow to the other human player, then that
        /// player's message queue.
        /// </summary>
        public void RenderPlayerPOV(GameTime gameTime, CameraManagerRenderMode renderMode,
                                    AircraftInGame aircraft, ParticipantIndex renderPlayer)
        {
            // Chosen before Scene.Render below, which draws through the render camera selected
            // here.
            LegendsGame.PlayerManager.RenderCameraPlayer = renderPlayer;
            LegendsGame.PlayerManager.RenderCamera.RenderCameraMode = renderMode;

            Viewport viewport;
            switch (renderMode)
            {
                case CameraManagerRenderMode.TopViewport: viewport = LegendsGame.TopViewport; break;
                case CameraManagerRenderMode.BottomViewport: viewport = LegendsGame.BottomViewport; break;
                default: viewport = LegendsGame.EntireViewport; break;
            }

            // True for the top and bottom viewports, which get the smaller label offset below.
            bool splitHorizontal = renderMode != CameraManagerRenderMode.EntireViewport;

            #region Draw - 3D scene
            ScreenManager.Game.GraphicsDevice.Viewport = viewport;

            ScreenManager.Game.GraphicsDevice.Clear(_clearColor);
            // The skybox is always centred on the camera. In padlock view its yaw is zeroed;
            // otherwise it turns with the aircraft's X position, so X = 100 gives -50 degrees and
            // the sky scrolls as the aircraft flies sideways.
            if (aircraft.Pilot.ChangeView)
            {
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
                _skybox.Rotation.Y = 0;
                _skybox.CalcWorldMatrix();
            }
            else
            {
                float skyboxOffsetX = -aircraft.Position.X / 2;
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
                _skybox.Rotation.Y = MathHelper.ToRadians(skyboxOffsetX);
                _skybox.CalcWorldMatrix();
            }

            Scene.Render();
            #endregion

            MessageSystem renderMessageSystem;
            AircraftInGame enemyAircraft = null;
            string enemyName = String.Empty;
            Texture2D enemyLabel = null;
            // Only the other human player gets a label and arrow; when that player is inactive,
            // enemyAircraft stays null and only the name is filled in.
            switch (renderPlayer)
            {
                case ParticipantIndex.One:
                    renderMessageSystem = _playerOneMessageSystem;
                    enemyName = LegendsGame.PlayerManager[ParticipantIndex.Two].Name;
                    if (LegendsGame.PlayerManager.PlayerTwoActive)
                    {
                        enemyAircraft = _playerTwoAircraft;
                        enemyLabel = _player2Label;
                    }
                    break;
                case ParticipantIndex.Two:
                    renderMessageSystem = _playerTwoMessageSystem;
                    enemyName = LegendsGame.PlayerManager[ParticipantIndex.One].Name;
                    if (LegendsGame.PlayerManager.PlayerOneActive)
                    {
                        enemyAircraft = _playerOneAircraft;
                        enemyLabel = _player1Label;
                    }
                    break;
                default:
                    renderMessageSystem = null;
                    enemyAircraft = null;
                    enemyName = string.Empty;
                    enemyLabel = null;
                    break;
            }
            Camera camera = LegendsGame.PlayerManager[renderPlayer].Camera;

            // The 3D pass drew into the player's viewport, while sprites draw on the entire
            // screen; positions from viewport.Project already include the viewport's offset, so
            // labels land inside the right half.
            ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;
            ScreenManager.SpriteBatch.Begin();

            #region Draw - Reticule/Pointer
            Color opposingTint = new Color(Color.Black.R, Color.Black.G, Color.Black.B, TransitionAlpha);
            const float namesFontScale = 0.6f;
            _textContext.Color = opposingTint;
            _textContext.Font = _namesFont;
            _textContext.Scale = namesFontScale;
            _textContext.SpriteBatch = ScreenManager.SpriteBatch;

            float labelOffset;
            if (splitHorizontal)
                labelOffset = 50f;
            else
                labelOffset = 80f;

            // Projects the player's aircraft into screen pixels; Matrix.Identity because
            // WorldPosition is already in world space.
            Vector3 friendlyPosition2D = viewport.Project(aircraft.WorldPosition, camera.Projection, camera.View, Matrix.Identity);
            Vector2 localPosition2D = new Vector2(friendlyPosition2D.X, friendlyPosition2D.Y);
            // Visibility tests the first bounding part's sphere against the camera frustum; the
            // label is drawn only when they intersect.
            bool isVisible = camera.BoundingFrustrum.Intersects(aircraft.BoundingParts[0].ProximitySphereTransformed);
            if (isVisible)
            {
                string localPlayerName = LegendsGame.PlayerManager[renderPlayer].Name;
                // Screen Y grows downwards, so the label's bottom edge sits labelOffset pixels
                // below the aircraft.
                Vector2 defaultTextPosition = localPosition2D + new Vector2(0, labelOffset);
                _textContext.Color = opposingTint;
                _textContext.Scale = namesFontScale;
                Vector2 localPlayerTextSize = LayoutManager.DrawText(_textContext, 0, defaultTextPosition, PointAlignment.BottomCenter, localPlayerName);

                int lastScore = LegendsGame.PlayerManager[renderPlayer].Stats.LastScore;
                float lastScoreRelevance = LegendsGame.PlayerManager[renderPlayer].Stats.LastScoreRelevance;
                // The pop-up appears only for a non-zero last score with relevance above zero. Its
                // scale runs from 1.8 at relevance 0 down to 0.6 at relevance 1, and the format
                // prints 25 as "+ 25" and -10 as "- 10".
                if ((lastScore != 0) && (lastScoreRelevance > 0.0f))
                {
                    byte alpha = PositionToAlpha(MathHelper.Lerp(0, 1, (1 - lastScoreRelevance) * (1 - TransitionPosition)));
                    if (lastScore < 0)
                        _textContext.Color = new Color(Color.Red.R, Color.Red.G, Color.Red.B, alpha);
                    else
                        _textContext.Color = new Color(Color.Green.R, Color.Green.G, Color.Green.B, alpha);
                    defaultTextPosition.Y += localPlayerTextSize.Y;
                    _textContext.Scale = MathHelper.Lerp(namesFontScale * 3f, namesFontScale, lastScoreRelevance);
                    LayoutManager.DrawText(_textContext, 0, defaultTextPosition, PointAlignment.TopCenter, lastScore.ToString("+ ###;- ###"));
                }
            }
            // Restores the tint and scale the pop-up changed, so the other player's name uses the
            // normal settings.
            _textContext.Color = opposingTint;
            _textContext.Scale = namesFontScale;
            if (enemyAircraft != null)
            {
                // Unit direction to the other aircraft in world space; the arrow is drawn at the
                // projection of a point 20 units along it, so it sits beside the player's aircraft
                // and points the way.
                Vector3 toEnemy = enemyAircraft.WorldPosition - aircraft.WorldPosition;
                toEnemy.Normalize();

                Vector3 enemyPosition2D = viewport.Project(enemyAircraft.WorldPosition, camera.Projection, camera.View, Matrix.Identity);
                Vector2 enemyScreenPosition = new Vector2(enemyPosition2D.X, enemyPosition2D.Y);

                Vector3 enemyDirection = aircraft.WorldPosition + (toEnemy * 20f);
                Vector3 directionPosition2D = viewport.Project(enemyDirection, camera.Projection, camera.View, Matrix.Identity);
                Vector2 enemyDirection2D = new Vector2(directionPosition2D.X, directionPosition2D.Y);

                isVisible = camera.BoundingFrustrum.Intersects(enemyAircraft.BoundingParts[0].ProximitySphereTransformed);

                if (isVisible)
                {
                    Vector2 defaultTextPosition;
                    defaultTextPosition = enemyScreenPosition + new Vector2(0, labelOffset);
                    LayoutManager.DrawText(_textContext, 0, defaultTextPosition, PointAlignment.BottomCenter, enemyName);
                }

                // The arrow is hidden in padlock view.
                if (!aircraft.Pilot.ChangeView)
                {
                    float screenDistance = (enemyScreenPosition - localPosition2D).Length();
                    float pointerFadeProgress = 0;
                    // The value passed to PositionToAlpha is the pulse (0 to 1) plus 1 minus the
                    // fade, clamped to 1. Within 200 pixels the fade is 0 and the value is fixed
                    // at 1; at 225 it is 0.5 and the value pulses 0.5 to 1; from 250 it pulses 0
                    // to 1.
                    if (screenDistance > POINTER_FADE_FULL)
                        pointerFadeProgress = MathHelper.Lerp(0, 1, MathHelper.Clamp((screenDistance - POINTER_FADE_FULL) / POINTER_FADE_START, 0, 1));

                    double totalSeconds = gameTime.TotalGameTime.TotalSeconds;
                    float transitionProgress = (float)Math.Sin(totalSeconds * 4) + 1;
                    transitionProgress *= 0.5f;
                    transitionProgress += 1 - pointerFadeProgress;
                    transitionProgress = MathHelper.Clamp(transitionProgress, 0.0f, 1.0f);
                    byte alpha = PositionToAlpha(transitionProgress);

                    float pointerScale = 0.5f;
                    Color color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);
                    // Rotation comes from the direction's X and Y with X negated, converted from
                    // degrees to radians.
                    float rotation = MathHelper.ToRadians(MathHelperExtended.DegreesFromVector(new Vector2(-toEnemy.X, toEnemy.Y)));
                    Vector2 origin = new Vector2(_otherPlayerPointer.Width / 2, _otherPlayerPointer.Height / 2);
                    ScreenManager.SpriteBatch.Draw(_otherPlayerPointer, enemyDirection2D, null, color, rotation, origin, pointerScale, SpriteEffects.None, 0);

                    // The player label texture is drawn centred on the same point, unrotated, in
                    // the same pulsing colour.
                    origin = new Vector2(enemyLabel.Width / 2, enemyLabel.Height / 2);
                    ScreenManager.SpriteBatch.Draw(enemyLabel, enemyDirection2D, null, color, 0, origin, pointerScale, SpriteEffects.None, 0);
                }
            }
            #endregion

            ScreenManager.SpriteBatch.End();

            // The player's message queue is drawn into its own viewport after the sprite pass has
            // ended.
            if (renderMessageSystem != null)
            {
                renderMessageSystem.Viewport = viewport;
                renderMessageSystem.Draw(gameTime);
            }
        }

        /// <summary>
        /// Returns null for any index other than One or Two; unlike GetAircraftForPlayer it has no
        /// default.
        /// </summary>
        private AircraftInGame GetPlayersAircraft(Player player)
        {
            AircraftInGame result = null;
            switch (player.PlayerIndex)
            {
                case ParticipantIndex.One:
                    result = _playerOneAircraft;
                    break;
                case ParticipantIndex.Two:
                    result = _playerTwoAircraft;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Draws all entities in the scene.
        /// </summary>        
        public override void Draw(GameTime gameTime)
        {
            // Two viewports when both player aircraft have human pilots, player one on top;
            // otherwise one full-screen view for player one if human, else for player two.
            if (_playerOneAircraft.HasHumanPilot)
            {
                if (_playerTwoAircraft.HasHumanPilot)
                {
                    RenderPlayerPOV(gameTime, CameraManagerRenderMode.TopViewport, _playerOneAircraft, ParticipantIndex.One);
                    RenderPlayerPOV(gameTime, CameraManagerRenderMode.BottomViewport, _playerTwoAircraft, ParticipantIndex.Two);
                }
                else
                    RenderPlayerPOV(gameTime, CameraManagerRenderMode.EntireViewport, _playerOneAircraft, ParticipantIndex.One);
            }
            else
                RenderPlayerPOV(gameTime, CameraManagerRenderMode.EntireViewport, _playerTwoAircraft, ParticipantIndex.Two);

            // The HUD is drawn after the player views so it lies over them.
            RenderHUD(gameTime);

            // While transitioning, the whole back buffer is darkened by the inverse of the
            // transition alpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion

        #region Protected
        /// <summary>
        /// Performs collisions detection between players and bullets and
        /// rockets.
        /// </summary>
        protected virtual void HandleCollisions(GameTime gameTime)
        {
            if (!_paused)
            {
                // Build local new entity lists to avoid collection was modified exceptions 
                List<AircraftInGame> activeAircraft = new List<AircraftInGame>();
                List<IProjectile> activeProjectiles = new List<IProjectile>();

                // Seperate the entity list into aircraft and rockets for faster collision checks
                IEntity entity;
                for (int index = 0; index < _world.Entities.Count; index++)
                {
                    entity = _world.Entities[index];

                    // Only entities with every RenderAllAndUpdateAll flag bit set take part, and
                    // aircraft already exploding are left out of the list.
                    if (entity is AircraftInGame && (entity.RenderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll) == SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll)
                    {
                        AircraftInGame aircraft = (AircraftInGame)entity;
                        if (aircraft.AircraftState != AircraftState.Exploding)
                            activeAircraft.Add(aircraft);
                    }
                    else if (entity is IProjectile && (entity.RenderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll) == SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll)
                    {
                        IProjectile projectile = (IProjectile)entity;
                        activeProjectiles.Add(projectile);
                    }
                }

                // Perform collisions
                for (int pIndex = 0; pIndex < activeProjectiles.Count; pIndex++)
                {
                    IProjectile projectile = activeProjectiles[pIndex];
                    for (int aIndex = 0; aIndex < activeAircraft.Count; aIndex++)
                    {
                        AircraftInGame aircraft = activeAircraft[aIndex];
                        // Each projectile is tested against every aircraft other than its owner,
                        // and only while Used is true.
                        if (projectile != null && projectile.Used)
                        {
                            AircraftInGame projectileOwner = projectile.Owner as AircraftInGame;
                            if (projectileOwner != aircraft)
                            {
                                bool hit = projectile.Collide(aircraft);

                                if (hit)
                                {
                                    // Calculate score
                                    bool notAlreadyDead = aircraft.AircraftState != AircraftState.Exploding;
                                    int score;
                                    // A rocket hit scores RocketHitScore. A bullet hit scores 1,
                                    // multiplied by the target's speed modifier when above 1 and
                                    // rounded, so 1.6 gives 2 and 1.4 gives 1. An aircraft that
                                    // started exploding earlier in this pass scores 0 but still
                                    // takes the damage.
                                    if (notAlreadyDead)
                                        if (projectile is Rocket)
                                            score = Constants.RocketHitScore;
                                        else
                                        {
                                            score = 1;
                                            if (aircraft.AircraftCharacteristics.ModifierSpeed > 1.0f)
                                                score = (int)Math.Round(score * aircraft.AircraftCharacteristics.ModifierSpeed);
                                        }
                                    else
                                        score = 0;

                                    // Retire the projectile
                                    projectile.Retire();

                                    // Affect health, update player stats and player messages
                                    aircraft.TakeDamage(projectile.Damage * _world.ModifierDamage, projectile.Owner, true);
                                    // Only human owners get personal stats. Hitting a team-mate
                                    // counts as team damage and costs the points the hit would
                                    // have earned; enemy hits add the points and also advance
                                    // rocket progress.
                                    if (projectileOwner.HasHumanPilot)
                                    {
                                        HumanPilot ownerPilot = (HumanPilot)projectileOwner.Pilot;
                                        if (projectileOwner.Team == aircraft.Team)
                                        {
                                            LegendsGame.PlayerManager[ownerPilot.PlayerIndex].Stats.AddTeamDamage();
                                            LegendsGame.PlayerManager[ownerPilot.PlayerIndex].Stats.AddScore(-score);
                                        }
                                        else
                                        {
                                            LegendsGame.PlayerManager[ownerPilot.PlayerIndex].Stats.AddBulletHitsFor();
                                            LegendsGame.PlayerManager[ownerPilot.PlayerIndex].Stats.AddScore(score);
                                            AddRocketProgress(LegendsGame.PlayerManager[ownerPilot.PlayerIndex]);
                                        }
                                    }

                                    // Update allied and axis team stats
                                    if (projectileOwner.Team == aircraft.Team)
                                    {
                                        // Team totals follow the same sign rule as personal
                                        // scores.
                                        _world.TeamsList[projectileOwner.Team].Stats.AddScore(-score);
                                    }
                                    else
                                    {
                                        _world.TeamsList[projectileOwner.Team].Stats.AddBulletHitsFor();
                                        _world.TeamsList[projectileOwner.Team].Stats.AddScore(score);
                                    }

                                    // Update stats for the player who was hit
                                    if (aircraft.HasHumanPilot)
                                    {
                                        HumanPilot victimPilot = (HumanPilot)aircraft.Pilot;
                                        LegendsGame.PlayerManager[victimPilot.PlayerIndex].Stats.AddBulletHitsAgainst();
                                    }
                                    // The victim's team records the hit whether or not it was
                                    // friendly fire.
                                    _world.TeamsList[aircraft.Team].Stats.AddBulletHitsAgainst();
                                }
                            }
                        }
                    }
                }

                // Calculate aircraft to aircraft collisions
                List<AircraftInGame> collidedAircraft = new List<AircraftInGame>();
                // Each aircraft not yet marked is tested against every other; a contact marks
                // both.
                for (int index = 0; index < activeAircraft.Count; index++)
                {
                    AircraftInGame aircraft1 = activeAircraft[index];
                    if (!collidedAircraft.Contains(aircraft1))
                    {
                        for (int index2 = 0; index2 < activeAircraft.Count; index2++)
                        {
                            AircraftInGame aircraft2 = activeAircraft[index2];
                            if (aircraft1 != aircraft2)
                                if (aircraft1.Collide(aircraft2))
                                {
                                    if (!collidedAircraft.Contains(aircraft1))
                                        collidedAircraft.Add(aircraft1);
                                    if (!collidedAircraft.Contains(aircraft2))
                                        collidedAircraft.Add(aircraft2);
                                }
                        }
                    }
                }
                // Damage is applied after detection, once per marked aircraft per frame, however
                // many others it touched.
                for (int index = 0; index < collidedAircraft.Count; index++)
                {
                    AircraftInGame aircraft = collidedAircraft[index];
                    DoAircraftCollision(gameTime, aircraft);
                }
            }
        }

        private void DoAircraftCollision(GameTime gameTime, AircraftInGame aircraft)
        {
            // Damage scales with frame time so it acts as a rate: at 30 per second and a
            // 1/60-second frame the aircraft loses 0.5. No source aircraft is passed.
            aircraft.TakeDamage(Constants.AircraftCollisionDamagePerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds, null, true);
        }

        /// <summary>
        /// With activeOnly false the aircraft is returned whether or not the player is active; any
        /// index other than Two maps to player one's aircraft.
        /// </summary>
        private AircraftInGame GetAircraftForPlayer(Player player, bool activeOnly)
        {
            AircraftInGame result = null;
            if (!activeOnly || player.Active)
            {
                switch (player.PlayerIndex)
                {
                    case ParticipantIndex.Two:
                        result = _playerTwoAircraft;
                        break;
                    default:
                        result = _playerOneAircraft;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Same selection rule as GetAircraftForPlayer, returning the player's own message queue.
        /// </summary>
        private MessageSystem GetMessageSystemForPlayer(Player player, bool activeOnly)
        {
            MessageSystem result = null;
            if (!activeOnly || player.Active)
            {
                switch (player.PlayerIndex)
                {
                    case ParticipantIndex.Two:
                        result = _playerTwoMessageSystem;
                        break;
                    default:
                        result = _playerOneMessageSystem;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Enemy hits needed for the next rocket award; set in the constructor from
        /// Constants.RocketAwardTarget and the world modifier.
        /// </summary>
        private int _rocketAwardTarget = 50;
        /// <summary>
        /// Called for each enemy hit by a human-piloted aircraft. When progress reaches the target
        /// it restarts from zero, the award level rises, and an active player's aircraft is granted
        /// rockets with a message.
        /// </summary>
        private void AddRocketProgress(Player player)
        {
            int progress = player.Stats.AddRocketProgress();
            if (progress >= _rocketAwardTarget)
            {
                player.Stats.ResetRocketProgress();
                player.Stats.AddRocketAwardLevel();

                AircraftInGame aircraft = GetAircraftForPlayer(player, true);
                if (aircraft != null)
                {
                    // The grant grows by two per level: level 1 gives 0, level 2 gives 2, level 3
                    // gives 4.
                    int awardedAmount = player.Stats.RocketAwardLevel * 2 - 2;
                    MessageSystem messageSystem = GetMessageSystemForPlayer(player, true);

                    // The grant is capped at the free space: with 17 rockets, a cap of 20 and an
                    // award of 4, only 3 are added.
                    int delta = Math.Min(awardedAmount, Constants.RocketCap - aircraft.SecondaryAmmo);
                    aircraft.SecondaryAmmo += delta;

                    // Reaching the cap, or already sitting at it, shows the full message;
                    // otherwise the amount awarded is shown.
                    if (aircraft.SecondaryAmmo == Constants.RocketCap)
                    {
                        if (messageSystem != null)
                        {
                            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
                                MessageAnimationStyle.PlayerInGame, 4f, string.Format("ROCKETS FULL! Rocket level #{0} achieved!", player.Stats.RocketAwardLevel)));
                            // The streak hint follows only for the first StreakMessageHints
                            // levels.
                            if (player.Stats.RocketAwardLevel <= StreakMessageHints)
                                messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
                                    MessageAnimationStyle.PlayerInGame, 5f, string.Format("Score a streak of hits to level-up & get greater Rocket awards.", player.Stats.RocketAwardLevel)));
                        }
                    }
                    else
                    {
                        if (messageSystem != null)
                        {
                            messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
                                MessageAnimationStyle.PlayerInGame, 4f, string.Format("+{0} Rockets awarded! Rocket level #{1} achieved.", awardedAmount, player.Stats.RocketAwardLevel)));
                            if (player.Stats.RocketAwardLevel <= StreakMessageHints)
                                messageSystem.EnqueueMessage(new GenericTextMessage(messageSystem,
                                    MessageAnimationStyle.PlayerInGame, 5f, string.Format("Score a streak of hits to level-up & get greater Rocket awards.", player.Stats.RocketAwardLevel)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Colour each player viewport is cleared to before the 3D pass.
        /// </summary>
        private Color _clearColor = Color.Black;
        /// <summary>
        /// Text settings reused across frames; HUD and label drawing reassign their fields before
        /// each call.
        /// </summary>
        private TextContext _textContext = new TextContext();
        private TextContext _rocketsTextContext = new TextContext();
        private TextContext _buttonsContext = new TextContext();

        private string lastDebugString = string.Empty;
        private float _damageAndRocketTargetModifier;

        /// <summary>
        /// Drops references to the world, aircraft, sky, clouds and environment, silences the scene
        /// before releasing it, then forces a garbage collection.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();

            _world = null;
            _playerOneAircraft = null;
            _playerTwoAircraft = null;
            _skybox = null;
            _cloudManagerBackground = null;
            _cloudManagerForeground = null;
            _environment = null;

            if (Scene != null)
            {
                Scene.Silence();
                Scene = null;
            }
            GC.Collect();
        }

        /// <summary>
        /// Creates the scene's device resources first, then loads fonts and textures, then each
        /// message queue's own content, finishing with a garbage collection.
        /// </summary>
        public override void LoadContent()
        {
            Scene.OnCreateDevice();

            _scoreFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Title1");
            _hudFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/HUD");
            _namesFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/NormalFont");
            _scoreSubtextFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Heading2");
            // This font comes from the screen manager's content manager; the rest come from
            // LegendsGame's.
            _subHeadingFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/SubHeading1");

            _scoreBoxTexture = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Panel");
            _otherPlayerPointer = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/PlayerArrow");
            _player1Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player1Label");
            _player2Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player2Label");

            _gameMessageSystem.DoLoadContent();
            _playerOneMessageSystem.DoLoadContent();
            _playerTwoMessageSystem.DoLoadContent();

            GC.Collect();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles any aircraft death: records it for the victim and its team, credits a kill when
        /// the killer is an aircraft, and respawns the victim at once at a free spot with a random
        /// heading.
        /// </summary>
        public void Aircraft_SceneItemDies(object sender, SceneItemEventArgs e)
        {
            AircraftInGame aircraft = e.SceneItem as AircraftInGame;
            if (aircraft != null)
            {
                AircraftInGame killer = null;

                if (aircraft.HasHumanPilot)
                {
                    HumanPilot pilot = (HumanPilot)aircraft.Pilot;
                    Player player = LegendsGame.PlayerManager[pilot.PlayerIndex];
                    player.Stats.AddDeath(false);
                    // Whether rocket progress is lost on death is set by a global constant.
                    if (Constants.ResetRocketAwardProgressOnDeath)
                    {
                        player.Stats.ResetRocketProgress();
                    }
                    // Cleared so the combat-zone warning starts fresh after the respawn.
                    player.LastLeavingCombatZoneSeverity = 0.0f;
                }

                _world.TeamsList[aircraft.Team].Stats.AddDeath(false);
                
                // A death with no aircraft killer is still counted for the victim but credits no
                // kill.
                if (e.Killer != null)
                {
                    killer = e.Killer as AircraftInGame;
                    
                    if (killer != null)
                    {
                        if (killer.HasHumanPilot)
                        {
                            HumanPilot pilot = (HumanPilot)killer.Pilot;
                            LegendsGame.PlayerManager[pilot.PlayerIndex].Stats.AddKill();
                        }
                        _world.TeamsList[killer.Team].Stats.AddKill();
                    }
                }

                float heading = RandomHelper.GetRandomFloat(0, 360);
                Vector3 position = GetRandomRespawnPosition();
                aircraft.Respawn(position, heading, true);

                // Only player aircraft have a camera to re-centre on the new position.
                if (aircraft == _playerOneAircraft)
                    PlayerOne.Camera.SetView(position);
                else if (aircraft == _playerTwoAircraft)
                    PlayerTwo.Camera.SetView(position);
            }
        }
        /// <summary>
        /// Uses the two player aircraft's current positions as the hotspots.
        /// </summary>
        private Vector3 GetRandomRespawnPosition()
        {
            return GetRandomRespawnPosition(_playerOneAircraft.WorldPosition, _playerTwoAircraft.WorldPosition);
        }

        /// <summary>
        /// Tries up to 10 random points in a box around the two hotspots and keeps the first that
        /// is at least 50 units from every aircraft and 10 from every projectile. If all 10 are
        /// rejected, the last candidate is returned anyway.
        /// </summary>
        private Vector3 GetRandomRespawnPosition(Vector3 hotspot1, Vector3 hotspot2)
        {
            Vector3 position = Vector3.Zero;

            // Total number of attempts to find an empty spot
            int attempts = 0;
            bool found = false;

            while (!found && (attempts < 10))
            {
                float minX = MathHelper.Min(hotspot1.X, hotspot2.X);
                float maxX = MathHelper.Max(hotspot1.X, hotspot2.X);

                float difference = Math.Abs(maxX - minX);
                // Hotspots close together in X are pushed to at least 100 apart: 0 and 40 become
                // -50 and 90.
                if (difference < 100.0f)
                {
                    minX -= 50.0f;
                    maxX += 50.0f;
                }

                // The box then grows on each side by its width clamped to 200..300: a width of 140
                // adds 200, giving -250 to 290.
                float margin = MathHelper.Clamp(Math.Abs(maxX - minX), 200f, 300);
                minX -= margin;
                maxX += margin;

                // Y stays within 20 units of the hotspots but is clamped to 1.5 altitude-warning
                // distances inside the floor and ceiling, keeping spawn heights clear of the
                // warning band.
                float minY = MathHelper.Clamp(Math.Min(hotspot1.Y, hotspot2.Y) - 20, _world.FloorAltitudeY + 1.5f * _world.AltitudeWarningDistanceY, _world.CeilingAltitudeY - 1.5f * _world.AltitudeWarningDistanceY);
                float maxY = MathHelper.Clamp(Math.Max(hotspot1.Y, hotspot2.Y) + 20, _world.FloorAltitudeY + 1.5f * _world.AltitudeWarningDistanceY, _world.CeilingAltitudeY - 1.5f * _world.AltitudeWarningDistanceY);

                // Z is drawn from 0 to 32.
                position = RandomHelper.GetRandomVector3(new Vector3(minX, maxY, 0), new Vector3(maxX, minY, 32));

                found = true;
                for (int index = 0; index < _world.Entities.Count; index++)
                {
                    IEntity entity = _world.Entities[index];
                    float distance = 0f;
                    // Entities that are neither aircraft nor projectiles get a distance of 0, so
                    // they never block a spot.
                    if (entity is AircraftInGame)
                        distance = 50f;
                    else if (entity is IProjectile)
                        distance = 10;
                    float entityDistance = (entity.WorldPosition - position).Length();
                    if (entityDistance < distance)
                    {
                        found = false;
                        // attempts counts only rejected candidates.
                        attempts++;
                        break;
                    }
                }
            }

            return position;
        }
        #endregion

        #region IXMLExportable Members
        /// <summary>
        /// Gets XML for this instance.
        /// </summary>
        public override void PopulateDumpXML(System.Xml.XmlElement element)
        {
            // The element is named after the runtime type, so a subclass of PlayScreen writes
            // under its own name; the scene's dump is nested inside it.
            string name = this.GetType().Name;

            System.Xml.XmlElement screenElement = element.OwnerDocument.CreateElement(name);
            element.AppendChild(screenElement);

            if (Scene != null)
                Scene.PopulateDumpXML(screenElement);
        }
        #endregion
        #endregion
        #endregion
    }
}
