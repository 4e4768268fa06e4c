/*
 * Runs a two-player free-flight mode. The constructor builds a World, a SceneItem holding the
 * skybox, two cloud layers and one human-piloted aircraft per participant, then calls Restart, and
 * LoadContent must follow because it uses that Scene and both message systems. Each active Update
 * copies the pause flag onto the scene items, advances the scene, and warns players flying out of
 * bounds. It also damages touching aircraft and steers each player's camera. HandleInput lets a
 * spare controller join an inactive slot or opens a pause screen whose DropOut callback removes a
 * player again. Draw renders one full-screen or two stacked viewports with callsigns, a pointer to
 * the other aircraft and each player's messages, then join prompts, and Aircraft_SceneItemDies
 * records stats and respawns the fallen aircraft.
 */
using System; 
using System.Collections.Generic; 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.Xml;
using Legends.Common; 
using Legends.Environments;
using Legends.GameStateManagement; 
using Legends.Messages;

namespace Legends.Screens
{
	public class PlayAirShowScreen : GameScreen
	{
		#region Constants  
		const float FONT_SCALE_SCORE_SUBHEADING = 1f;
        const float FONT_SCALE_SCORE_SUBTEXT = 1f;
		/// <summary>
		/// Screen-pixel gap between the other aircraft's projected position and the pointer's
		/// position at which the pointer starts fading in; below this the fade value stays 0.
		/// </summary>
		const float POINTER_FADE_FULL = 200f;
        /// <summary>
        /// Width of the fade ramp past POINTER_FADE_FULL: a gap of 225 gives (225 - 200) / 50 =
        /// 0.5, and 250 or more gives 1.
        /// </summary>
        const float POINTER_FADE_START = 50f; 
		#endregion

		#region Fields 

		/// <summary>
		/// Slot-one aircraft; the constructor gives it a HumanPilot for participant One and the
		/// death handler. Inactive players keep their aircraft but it is killed and set to render
		/// and update nothing.
		/// </summary>
		protected AircraftInGame _playerOneAircraft = null;  
		protected AircraftInGame _playerTwoAircraft = null;  
		/// <summary>
		/// Per-player hint and warning queues; both are cleared in Restart, updated every active
		/// frame and drawn into the owner's viewport.
		/// </summary>
		private MessageSystem _playerOneMessageSystem; 
		private MessageSystem _playerTwoMessageSystem;

        /// <summary>
        /// Layout cells from three and five size specs; only cell [1,0] is read here, as the box
        /// for the join-in prompt.
        /// </summary>
        Rectangle[,] _scoresGrid;
        CloudManager _cloudManagerBackground; 
        CloudManager _cloudManagerForeground;
		IEnvironment _environment;

		/// <summary>
		/// Copied each active frame onto both aircraft, the skybox and both cloud layers, and also
		/// gates the out-of-bounds checks and collision damage.
		/// </summary>
		bool _paused;

        Texture2D _scoreBoxTexture;
        Texture2D _otherPlayerPointer;
        Texture2D _player1Label;
        Texture2D _player2Label;
        SpriteFont _scoreFont;
        SpriteFont _namesFont; 
        SpriteFont _scoreSubtextFont;
        protected Skybox _skybox; 
        SpriteFont _subHeadingFont; 
        World _world;
        public SceneItem Scene; 

		/// <summary>
		/// Colour each player's viewport is cleared to before the scene is rendered into it.
		/// </summary>
		Color _clearColor = Color.Black;
		/// <summary>
		/// Reused between frames for the join prompt; _buttonsContext draws the button glyphs at
		/// half the text scale.
		/// </summary>
		TextContext _textContext = new TextContext(); 
		TextContext _buttonsContext = new TextContext(); 

        /// <summary>
        /// Assumes the player manager holds at least two players, slot 0 for participant One and
        /// slot 1 for participant Two.
        /// </summary>
        Player PlayerOne
        {
            get { return LegendsGame.PlayerManager.Players[0]; }
        }

        Player PlayerTwo
        {
            get { return LegendsGame.PlayerManager.Players[1]; }
        }

		#endregion

		#region Initialization 

		public PlayAirShowScreen(
            Microsoft.Xna.Framework.Game game, 
            MenuEnvironment playEnvironment, 
            int teamSize, 
            GameSpeed gameSpeed)
		{
			// The world takes the team sizes and game speed before Reset so the reset starts from
			// these settings.
			_world = new World(); 
			_world.AlliesTeamCapacity = teamSize;
			_world.AxisTeamCapacity = teamSize;
			_world.GameSpeed = gameSpeed; 
			_world.Reset(); 

			LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset(); 
			LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset(); 

			// Dusk and Morning pick their own environment; any other value falls back to the
			// midday one. Environment must be set here because the skybox below reads its
			// SkyboxType.
			switch (playEnvironment)
			{
				case MenuEnvironment.Dusk: 
					Environment = new DuskOrangeEnvironment(); 
					break; 
				case MenuEnvironment.Morning:
					Environment = new HeavyEnvironment(); 
					break; 
				default:
					Environment = new MiddaySunnyEnvironment(); 
					break; 
			}

			Scene = new SceneItem(game);

            // Items join the scene in this order: skybox, background clouds, both aircraft, then
            // foreground clouds.
            _skybox = new Skybox(game, Environment.SkyboxType, new Vector3(0, 0, 16));
            Scene.Add(_skybox);

            _cloudManagerBackground = new CloudManager(game, CloudManagerType.Background, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerBackground);

            // The aircraft fields are still null here, so the explicit hotspots replace the
            // parameterless overload that reads them. With x from -200 to 200 the width clamps to
            // 300, giving spawn x in -500..500, y in -40..40 and z in 0..32.
            _playerOneAircraft = new AircraftInGame(
                game,
                _world,
                LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle,
                GetRandomRespawnPosition(new Vector3(-200f, -20f, 16f), new Vector3(200f, 20, 16f)),
                ParticipantIndex.One,
                false);
            Scene.Add(_playerOneAircraft);
			_world.AddTeamMember(_playerOneAircraft); 

			_playerOneMessageSystem = new MessageSystem(game, SoundCues.Message);

			// An absent player's aircraft is killed and set to neither render nor update, which
			// also keeps it out of HandleCollisions. The death handler is not attached until
			// later, so it cannot receive anything raised by this Kill.
			if (!LegendsGame.PlayerManager.PlayerOneActive)
			{
				_playerOneAircraft.Kill();
				_playerOneAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone; 
			}

			_playerTwoAircraft = new AircraftInGame(
                game,
                _world,
                LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle,
                GetRandomRespawnPosition(new Vector3(-200f, -20f, 16f), new Vector3(200f, 20, 16f)),
                ParticipantIndex.Two,
                false);
            Scene.Add(_playerTwoAircraft);
			_world.AddTeamMember(_playerTwoAircraft);

			_playerTwoMessageSystem = new MessageSystem(game, SoundCues.Message);

			if (!LegendsGame.PlayerManager.PlayerTwoActive)
			{
				_playerTwoAircraft.Kill();
				_playerTwoAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone; 
			}
			
            _cloudManagerForeground = new CloudManager(game, CloudManagerType.Foreground, Constants.MaxClouds / 2);
            Scene.Add(_cloudManagerForeground);

            // Everything starts paused; the first Update while the screen is active overwrites
            // these flags with _paused.
            _skybox.Paused = true;
			_skybox.Radius = 15f;
			_skybox.Name = "Skybox"; 

            _cloudManagerBackground.Paused = true;
            // Background clouds sit at z 30..40 and foreground clouds at z 1..10, on either side
            // of the z = 16 plane the aircraft spawn around.
            _cloudManagerBackground.ZPositionMax = 40f;
            _cloudManagerBackground.ZPositionMin = 30f;
            // Both cloud layers are centred on both aircraft, and RestockClouds fills them once
            // the z range is set.
            _cloudManagerBackground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerBackground.CentreAround.Add(_playerTwoAircraft);
            _cloudManagerBackground.RestockClouds(true);

            _playerOneAircraft.Paused = true;
			// The scene name joins the player's vehicle with a P1 or P2 suffix.
			_playerOneAircraft.Name = string.Format("{0}-P1", LegendsGame.PlayerManager[ParticipantIndex.One].Vehicle); 
			_playerOneAircraft.Pilot = new HumanPilot(ParticipantIndex.One); 
			// Every aircraft death goes through Aircraft_SceneItemDies, which records stats and
			// respawns active players.
			_playerOneAircraft.OnSceneItemDies += Aircraft_SceneItemDies; 
			_playerOneAircraft.IsAffectedByGravity = false; 

			_playerTwoAircraft.Paused = true;
			_playerTwoAircraft.Name = string.Format("{0}-P2", LegendsGame.PlayerManager[ParticipantIndex.Two].Vehicle); 
			_playerTwoAircraft.Pilot = new HumanPilot(ParticipantIndex.Two); 
			_playerTwoAircraft.OnSceneItemDies += Aircraft_SceneItemDies; 
			_playerTwoAircraft.IsAffectedByGravity = false; 

            _cloudManagerForeground.Paused = true;
			_cloudManagerForeground.ZPositionMax = 10f;
            _cloudManagerForeground.ZPositionMin = 1f;    
            _cloudManagerForeground.CentreAround.Add(_playerOneAircraft);
            _cloudManagerForeground.CentreAround.Add(_playerTwoAircraft);
            _cloudManagerForeground.RestockClouds(true);


            Scene.Environment = Environment; 

            // The grid is fetched once here; RenderHUD reads cell [1,0] every frame.
            _scoresGrid = LegendsGame.LayoutManager.GetCellRectangles(
				new string[3] { "0.2", "*", "0.2" },
				new string[5] { "0.1", "*", "0.1", "*", "0.1" },
				true);

			// Restart resets the world, stats and messages a second time, queues the hints, sets
			// up cameras and places the aircraft.
			Restart(); 
		}

		#endregion

		#region Update and Draw

		/// <summary>
		/// Puts the session back to its starting state. Message systems must exist and both
		/// aircraft must be built, because positions are drawn around their current locations and
		/// cameras are snapped to them afterwards.
		/// </summary>
		void Restart()
		{
			_world.Reset(); 
			LegendsGame.PlayerManager[ParticipantIndex.One].Stats.Reset();
			LegendsGame.PlayerManager[ParticipantIndex.Two].Stats.Reset();

			// Set up messages 
			_playerOneMessageSystem.Clear();
			_playerTwoMessageSystem.Clear();
			// Zeroing the last severity means the first out-of-bounds frame compares against 0 and
			// can raise a warning at once.
			PlayerOne.LastLeavingCombatZoneSeverity = 0f;
			PlayerTwo.LastLeavingCombatZoneSeverity = 0f;
			if (PlayerOne.Active)
			{
				// Six-second hint, queued only for active players; the final string fills the {0}
				// placeholder.
				_playerOneMessageSystem.EnqueueMessage(new GenericTextMessage(
					_playerOneMessageSystem,
					MessageAnimationStyle.GlobalHint,
					6f,
					"Hold {0} to Skywrite",
					"'"));
			}
			if (PlayerTwo.Active)
			{
				_playerTwoMessageSystem.EnqueueMessage(new GenericTextMessage(
					_playerTwoMessageSystem,
					MessageAnimationStyle.GlobalHint,
					6f,
					"Hold {0} to Skywrite",
					"'"));
			}

			InitCamera();

			// Aircraft are gathered first so the loop below walks a fixed list regardless of what
			// Respawn or Kill do to _world.Entities.
			List<AircraftInGame> aircraft = new List<AircraftInGame>();
			for (int i = 0; i < _world.Entities.Count; ++i)
			{
				AircraftInGame ac = _world.Entities[i] as AircraftInGame;
				if (ac != null)
				{
					aircraft.Add(ac);
				}
			}
			for (int i = 0; i < aircraft.Count; i++)
			{
				AircraftInGame ac = aircraft[i];
				// Direct cast: every aircraft this screen puts in the world gets a HumanPilot in
				// the constructor, which maps it back to its Player.
				HumanPilot hp = (HumanPilot) ac.Pilot;
				Player p = LegendsGame.PlayerManager[hp.PlayerIndex];
				if (p.Active)
				{
					Vector3 randomPosition = GetRandomRespawnPosition();
					// Heading is drawn in 0..360, the same range GetRandomRespawnHeading uses.
					float randomHeading = RandomHelper.GetRandomFloat(0f, 360f);
					ac.Respawn(randomPosition, randomHeading, true, true, false);
				}
				else
				{
					ac.Kill();
					ac.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
				}
			}

			// Cameras are moved onto the aircraft's new positions.
			PlayerOne.Camera.SetView(_playerOneAircraft.Position);
			PlayerTwo.Camera.SetView(_playerTwoAircraft.Position);
		}

		void PlayAirShowScreen_Restart(object sender, EventArgs e)
		{
			Restart(); 
		}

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

		public void InitCamera()
		{
			// Setup the camera
			float viewAngle = MathHelper.PiOver4;
			// The aspect ratio comes from the whole screen even when the view is split into two
			// viewports.
			float aspectRatio = LegendsGame.EntireViewport.AspectRatio;
			float minDistance = 1;
			float maxDistance = 1000;

			// Camera spring stiffness, damping and mass come from the world, then every player
			// gets a 45-degree projection with near plane 1 and far plane 1000.
			LegendsGame.PlayerManager.SetCameraPositionPhysics(_world.CameraPositionStiffness, _world.CameraPositionDamping, _world.CameraPositionMass);
			LegendsGame.PlayerManager.SetProjections(viewAngle, aspectRatio, minDistance, maxDistance);
		}

		/// <summary>
		/// Runs once per input frame. Active players can request a pause; an inactive slot is
		/// filled by a Select or Start press from a controller the other player is not using.
		/// Escape pauses on behalf of player one if active, otherwise player two.
		/// </summary>
		public override void HandleInput(GameControls input)
		{
			bool pauseRequested = false;
			ParticipantIndex? pauseWho = null; 
			
			// Select is checked before Start, so a controller pressing both joins through Select.
			PlayerIndex? startPressedWho = GameControls.Instance.StartPressedWho;
			PlayerIndex? selectPressedWho = GameControls.Instance.MenuSelectWho;

			if (LegendsGame.PlayerManager.PlayerOneActive)
			{
				if (PlayerOne.Controls.PauseGame)
				{
					pauseRequested = true;
					pauseWho = ParticipantIndex.One;
				}
			}
			else
			{
				PlayerIndex? playerControlIndex = null;
				// A controller already bound to player two cannot also claim player one.
				if (selectPressedWho.HasValue && selectPressedWho.Value != PlayerTwo.PlayerControlIndex)
				{
					playerControlIndex = selectPressedWho.Value;
				}
				else if (startPressedWho.HasValue && startPressedWho.Value != PlayerTwo.PlayerControlIndex)
				{
					playerControlIndex = startPressedWho.Value;
				}
				if (playerControlIndex.HasValue)
				{
					LegendsGame.PlayerManager.PlayerOneActive = true;
					PlayerOne.PlayerControlIndex = playerControlIndex.Value;
					_playerOneAircraft.Desaturation = 0f;
					// Both presses are cleared so the same press cannot also make this controller
					// join player two in the block below.
					selectPressedWho = null;
					startPressedWho = null;

					// The joining aircraft is respawned somewhere clear of existing aircraft and
					// bullets, and its camera is snapped there.
					Vector3 respawnPosition = GetRandomRespawnPosition();
					_playerOneAircraft.Respawn(respawnPosition, GetRandomRespawnHeading(), false);
					PlayerOne.Camera.SetView(respawnPosition);
				}
			}

			if (LegendsGame.PlayerManager.PlayerTwoActive)
			{
				if (PlayerTwo.Controls.PauseGame)
				{
					pauseRequested = true;
					// If both players ask to pause in one frame, player two becomes the pause
					// owner.
					pauseWho = ParticipantIndex.Two;
				}
			}
			else
			{
				PlayerIndex? playerControlIndex = null;
				if (selectPressedWho.HasValue && selectPressedWho.Value != PlayerOne.PlayerControlIndex)
				{
					playerControlIndex = selectPressedWho.Value;
				}
				else if (startPressedWho.HasValue && startPressedWho.Value != PlayerOne.PlayerControlIndex)
				{
					playerControlIndex = startPressedWho.Value;
				}
				if (playerControlIndex.HasValue)
				{
					LegendsGame.PlayerManager.PlayerTwoActive = true;
					PlayerTwo.PlayerControlIndex = playerControlIndex.Value;
					_playerTwoAircraft.Desaturation = 0f;
					selectPressedWho = null;
					startPressedWho = null;

					Vector3 respawnPosition = GetRandomRespawnPosition();
					_playerTwoAircraft.Respawn(respawnPosition, GetRandomRespawnHeading(), false);
					PlayerTwo.Camera.SetView(respawnPosition);
				}
			}

			
			// Pause game
			if (!pauseRequested)
			{
				// Escape is only consulted when no player-specific pause was requested.
				if (GameControls.Instance.EscapePressed)
				{
					pauseRequested = true;
					if (LegendsGame.PlayerManager.PlayerOneActive)
					{
						pauseWho = ParticipantIndex.One;
					}
					else
					{
						pauseWho = ParticipantIndex.Two;
					}
				}
			}
			if (pauseRequested)
			{
				// The owner passed here comes back in PauseMenuScreenEventArgs.Owner so DropOut
				// knows who left. Aircraft sounds are paused before the pause screen is pushed.
				PauseMenuScreen pauseScreen = new PauseMenuScreen(pauseWho, true);
				pauseScreen.DropOut += DropOut;
				pauseScreen.OnResume += PauseScreen_Resume; 
				PauseSounds();
				ScreenManager.AddScreen(pauseScreen);
			}
		}

		void PauseScreen_Resume(object sender, EventArgs e)
		{
			ResumeSounds();
		}

		/// <summary>
		/// Walks every world entity and pauses only the aircraft; ResumeSounds below mirrors it.
		/// </summary>
		private void PauseSounds()
		{
			for (int i = 0; i < _world.Entities.Count; i++)
			{
				AircraftInGame ac = _world.Entities[i] as AircraftInGame;
				if (ac != null)
				{
					ac.PauseSounds();
				}
			}
		}

		private void ResumeSounds()
		{
			for (int i = 0; i < _world.Entities.Count; i++)
			{
				AircraftInGame ac = _world.Entities[i] as AircraftInGame;
				if (ac != null)
				{
					ac.ResumeSounds();
				}
			}
		}

		/// <summary>
		/// A leaving player is only dropped while the other player is active, so the last active
		/// player always stays in. Both aircraft are checked by pilot index and whichever the
		/// leaver flies is killed and hidden. Sounds resume whenever an owner is present, even if
		/// no one was dropped.
		/// </summary>
		void DropOut(object sender, PauseMenuScreenEventArgs e)
		{
			if (e.Owner.HasValue)
			{
				switch (e.Owner.Value)
				{
					case ParticipantIndex.One:
						if (LegendsGame.PlayerManager.PlayerTwoActive)
						{
							LegendsGame.PlayerManager.PlayerOneActive = false;
							if ((_playerOneAircraft.Pilot as HumanPilot).PlayerIndex == ParticipantIndex.One)
							{
								_playerOneAircraft.Kill();
								_playerOneAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
							}
							if ((_playerTwoAircraft.Pilot as HumanPilot).PlayerIndex == ParticipantIndex.One)
							{
								_playerTwoAircraft.Kill();
								_playerTwoAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
							}
						}
						break;
					case ParticipantIndex.Two:
						if (LegendsGame.PlayerManager.PlayerOneActive)
						{
							LegendsGame.PlayerManager.PlayerTwoActive = false;
							if ((_playerOneAircraft.Pilot as HumanPilot).PlayerIndex == ParticipantIndex.Two)
							{
								_playerOneAircraft.Kill();
								_playerOneAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
							}
							if ((_playerTwoAircraft.Pilot as HumanPilot).PlayerIndex == ParticipantIndex.Two)
							{
								_playerTwoAircraft.Kill();
								_playerTwoAircraft.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderNoneAndUpdateNone;
							}
						}
						break;
				}
				ResumeSounds();
			}
		}

		/// <summary>
		/// With activeOnly set, an inactive player yields null; any index other than Two maps to
		/// player one's queue. GetAircraftForPlayer applies the same rule to aircraft.
		/// </summary>
		MessageSystem GetMessageSystemForPlayer(Player player, bool activeOnly)
		{
			MessageSystem messageSystem = null;
			if (!activeOnly || player.Active)
			{
				switch (player.PlayerIndex)
				{
					case ParticipantIndex.Two:
						messageSystem = _playerTwoMessageSystem;
						break;
					default:
						messageSystem = _playerOneMessageSystem;
						break;
				}
			}
			return messageSystem;
		}

		AircraftInGame GetAircraftForPlayer(Player player, bool activeOnly)
		{
			AircraftInGame aircraft = null;
			if (!activeOnly || player.Active)
			{
				switch (player.PlayerIndex)
				{
					case ParticipantIndex.Two:
						aircraft = _playerTwoAircraft;
						break;
					default:
						aircraft = _playerOneAircraft;
						break;
				}
			}
			return aircraft;
		}

		/// <summary>
		/// Stores this frame's out-of-bounds severity on the player. It stays 0 when the player is
		/// inactive or not in normal flight.
		/// </summary>
		void HandleLeavingCombatZone(Player player)
		{
			float warningSeverity = 0f;

			if (player.Active)
			{
				MessageSystem msys = GetMessageSystemForPlayer(player, false);
				AircraftInGame aircraft = GetAircraftForPlayer(player, false);
				if (aircraft.AircraftState == AircraftState.NormalFlight)
				{
					warningSeverity = _world.GetAltitudeWarningSeverity(aircraft);
					// A warning is queued only if severity is positive, has not dropped since last
					// frame and the queue is empty. For example, 0.2 then 0.3 with an empty queue
					// warns, but 0.3 then 0.25 does not.
					if ((warningSeverity > 0f) && (warningSeverity >= player.LastLeavingCombatZoneSeverity) && (msys.Count == 0))
					{
						msys.EnqueueMessage(
							new GenericTextMessage(
								msys,
								MessageAnimationStyle.Countdown,
								1.5f,
								"Leaving the show - Turn around!",
								0.5f,
								SoundCues.None));
					}
				}
			}
			player.LastLeavingCombatZoneSeverity = warningSeverity; 
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen); 

            // Nothing here runs while another screen such as the pause menu is active over this
            // one.
            if (IsActive)
            {
				_playerOneAircraft.Paused = _paused;
                _playerTwoAircraft.Paused = _paused;
                _skybox.Paused = _paused;
                _cloudManagerBackground.Paused = _paused;
                _cloudManagerForeground.Paused = _paused;

                // The scene advances even while _paused is true; the paused flags set just above
                // govern what each item does.
                Scene.Update(gameTime.TotalGameTime,gameTime.ElapsedGameTime);

                if (!_paused)
                {
                    // Check for players leaving the combat zone and put messages in storage accordingly 
                    HandleLeavingCombatZone(PlayerOne);
                    // Out-of-bounds warnings and collision damage are skipped while paused, but
                    // message systems and cameras below keep updating.
                    HandleLeavingCombatZone(PlayerTwo);

                    HandleCollisions(gameTime);
                }

                _playerOneMessageSystem.Update(gameTime);
                UpdatePlayerCamera(gameTime, _playerOneAircraft, ParticipantIndex.One);

                _playerTwoMessageSystem.Update(gameTime);
                UpdatePlayerCamera(gameTime, _playerTwoAircraft, ParticipantIndex.Two);
            }
		}

		/// <summary>
		/// Chooses what the player's camera looks at and then updates it. With no freelook input,
		/// or while ChangeView is held, it looks toward the other player when both are active, or
		/// else at its own aircraft. Otherwise the freelook offset applies.
		/// </summary>
		private void UpdatePlayerCamera(GameTime gameTime, AircraftInGame aircraft, ParticipantIndex playerIndex)
		{
			AircraftInGame otherPlayerAircraft = null;
			Camera camera = LegendsGame.PlayerManager[playerIndex].Camera; 
			 
			if (camera != null)
			{
				Vector3 lookPosition;

				// Normal look-ahead camera, including freelook
				if (aircraft.Pilot.ChangeView || aircraft.Pilot.FreeLookDirection == Vector2.Zero)
				{
					// If both players playing, look-ahead camera is really 'head swivel' to look at buddy, otherwise it's just look-ahead
					if (LegendsGame.PlayerManager.BothPlayersActive)
					{
						if (playerIndex == ParticipantIndex.One)
						{
							otherPlayerAircraft = _playerTwoAircraft;
						}
						else
						{
							otherPlayerAircraft = _playerOneAircraft;
						}
						// With ChangeView held the camera switches to padlock style on the other
						// aircraft; otherwise it keeps default style, still aimed toward the other
						// aircraft, with zoom and the normal-flight flag passed through.
						lookPosition = otherPlayerAircraft.Position;

						if (aircraft.Pilot.ChangeView)
						{
							camera.CameraStyle = CameraStyle.Padlock;
							camera.SetView(aircraft.Position, lookPosition);
						}
						else
						{
							camera.CameraStyle = CameraStyle.Default;
							camera.SetView(aircraft.Position, lookPosition, aircraft.Pilot.ZoomOutFull, aircraft.AircraftState == AircraftState.NormalFlight);
						}
					}
					else
					{
						lookPosition = aircraft.Position;
						camera.SetView(aircraft.Position, lookPosition, aircraft.Pilot.ZoomOutFull, aircraft.AircraftState == AircraftState.NormalFlight);
					}
				}
                else
                {
                    // Freelook aims 200 units along the stick direction and always at height 16.
                    // An aircraft at (10, 5, 20) looking along (1, 0) aims at (210, 5, 16).
                    Vector3 lookAt = aircraft.Position + (new Vector3(aircraft.Pilot.FreeLookDirection * 200f, 16f - aircraft.Position.Z));

					camera.CameraStyle = CameraStyle.Default;
                    camera.SetView(aircraft.Position, lookAt, aircraft.Pilot.ZoomOutFull, aircraft.AircraftState == AircraftState.NormalFlight);
                }

				camera.Update(gameTime);
			}
		}

        /// <summary>
        /// Draws screen-wide overlays in one sprite batch over the whole screen after both player
        /// views.
        /// </summary>
        private void RenderHUD(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;

			float scale;
			Color clrText;

			// Draw 'please join in!' messages for inactive players 
			Rectangle joinMessageBlock = _scoresGrid[1, 0];
			// Every inactive player's prompt uses this same rectangle.
			Color color = Color.White;
			clrText = new Color(color.R, color.G, color.B, TransitionAlpha); 

			_textContext.SpriteBatch = ScreenManager.SpriteBatch;
			for (int idx = 0; idx < LegendsGame.PlayerManager.Players.Length; idx++)
			{
				Player player = LegendsGame.PlayerManager.Players[idx];
				if (!player.Active)
				{
					double s = gameTime.TotalGameTime.TotalSeconds;
					// sin(6s) + 1 spans 0..2; halving it gives a 0..1 pulse passed to
					// PositionToAlpha for the prompt's alpha.
					float unitSin = (float) Math.Sin(s * 6f) + 1f;
					byte alpha = PositionToAlpha(unitSin * 0.5f);

					color = Color.White;
					clrText = new Color(color.R, color.G, color.B, alpha);
					scale = 0.7f;
					_textContext.Font = ScreenManager.HintFont;
					_textContext.Color = clrText;
					_textContext.Scale = scale;

					_buttonsContext.SpriteBatch = _textContext.SpriteBatch;
					_buttonsContext.Font = ScreenManager.ButtonFont;
					_buttonsContext.Color = clrText;
					_buttonsContext.Scale = scale * 0.5f;

					LayoutManager.DrawControlsText(
						_textContext, 
						_buttonsContext, 
						joinMessageBlock, 
						PointAlignment.MiddleCenter, 
						PointAlignment.MiddleCenter, 
						player.Controls.IsGamePadConnected, 
						"{0} to join-in", 
						"'");
				}
			}
			ScreenManager.SpriteBatch.End(); 

        }

		/// <summary>
		/// Renders one player's view into its viewport, then draws the callsign and other-player
		/// pointer over the whole screen, then that player's messages. Draw calls it once per
		/// visible player.
		/// </summary>
		public void RenderPlayerPOV(GameTime gameTime, CameraManagerRenderMode renderMode, AircraftInGame aircraft, ParticipantIndex renderPlayer)
		{
			// We allow pilot and co-pilot to have separate perspectives - pilot is determined by which one you happen to be controlling at the moment 
			LegendsGame.PlayerManager.RenderCameraPlayer = renderPlayer;
			// The render camera is pointed at this player and viewport mode before the scene is
			// rendered.
			LegendsGame.PlayerManager.RenderCamera.RenderCameraMode = renderMode; 
			
			Viewport vp;

			switch (renderMode)
			{
				case CameraManagerRenderMode.TopViewport:
					vp = LegendsGame.TopViewport;
					break;
				case CameraManagerRenderMode.BottomViewport:
					vp = LegendsGame.BottomViewport;
					break;
				default:
					vp = LegendsGame.EntireViewport;
					break;
			}
            
			// Any mode other than EntireViewport means two stacked viewports, which shortens the
			// label offset below.
			bool splitHorizontal = (renderMode != CameraManagerRenderMode.EntireViewport); 

			ScreenManager.Game.GraphicsDevice.Viewport = vp;
			ScreenManager.Game.GraphicsDevice.Clear(_clearColor);

			// Update the skybox and scene 
			if (aircraft.Pilot.ChangeView)
			{
                // In ChangeView the skybox sits at the camera with no rotation.
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
				_skybox.Rotation.Y = 0f;
                _skybox.CalcWorldMatrix();
			}
			else
			{
				// Otherwise the skybox turns with horizontal position: x = 90 gives a -45 degree
				// turn about Y, so flying sideways scrolls the sky.
				float headY = -aircraft.Position.X / 2f;
                _skybox.Position = LegendsGame.PlayerManager.RenderCamera.Position;
				_skybox.Rotation.Y = MathHelper.ToRadians(headY);
                _skybox.CalcWorldMatrix();
			}

			Scene.Render();
			
			// Render effects things, i.e. contrails and smoke and messages 
			string myName = LegendsGame.PlayerManager[renderPlayer].Name;
			// The other aircraft and its label texture are set only when that player is active, so
			// the pointer is skipped for a solo player.
			AircraftInGame otherAircraft = null;
			string otherPlayerName = string.Empty; 
			Texture2D pointerTexture = null;
			MessageSystem msgSys;

			switch (renderPlayer)
			{
				case ParticipantIndex.Two:
					msgSys = _playerTwoMessageSystem;
					otherPlayerName = LegendsGame.PlayerManager[ParticipantIndex.One].Name;
					if (LegendsGame.PlayerManager.PlayerOneActive)
					{
						otherAircraft = _playerOneAircraft;
						pointerTexture = this._player1Label;
					}
					break;
				case ParticipantIndex.One:
					msgSys = _playerOneMessageSystem;
					otherPlayerName = LegendsGame.PlayerManager[ParticipantIndex.Two].Name;
					if (LegendsGame.PlayerManager.PlayerTwoActive)
					{
						otherAircraft = _playerTwoAircraft;
						pointerTexture = this._player2Label;
					}
					break;
				default:
					msgSys = null; 
					otherAircraft = null;
					otherPlayerName = string.Empty;
					pointerTexture = null; 
					break;
			}
			
			Camera cameraHere = LegendsGame.PlayerManager[renderPlayer].Camera;
			// Viewport.Project includes the viewport's X and Y offset, so the projected points are
			// full-screen coordinates and can be drawn with the entire viewport set.
			ScreenManager.Game.GraphicsDevice.Viewport = LegendsGame.EntireViewport;
			ScreenManager.SpriteBatch.Begin();

			TextContext textContext = new TextContext();
			{
				Color color = Color.Black;
				textContext.Color = new Color(color.R, color.G, color.B, TransitionAlpha); 
			}
			textContext.Font = _namesFont;
			textContext.Scale = 0.6f;
			textContext.SpriteBatch = ScreenManager.SpriteBatch;

			float yOffset; 
			// Labels sit 50 pixels below the projected aircraft in split-screen and 80 pixels in
			// full-screen.
			if (splitHorizontal)
			{
				yOffset = 50f; 
			}
			else
			{
				yOffset = 80f; 
			}

			// Write my callsign above me 
			{
                Vector3 screenSpace = vp.Project(aircraft.WorldPosition, cameraHere.Projection, cameraHere.View, Matrix.Identity);
				Vector2 positionScreen = new Vector2(screenSpace.X, screenSpace.Y);

				// The label is drawn only when the proximity sphere of the aircraft's first
				// bounding part is inside the camera frustum.
				if (cameraHere.BoundingFrustrum.Intersects(aircraft.BoundingParts[0].ProximitySphereTransformed))
				{
					string label = LegendsGame.PlayerManager[renderPlayer].Name;
					LayoutManager.DrawText(textContext, 0f, positionScreen + new Vector2(0f, yOffset), PointAlignment.BottomCenter, label);
				}
			}

            // Find other player, if present, and write their callsign and pointer 
#region draw other player 

            if (otherAircraft != null)
            {
                // The pointer sits 20 world units from my aircraft toward the other one, then is
                // projected like the other aircraft's own position.
                Vector3 dirToOther = otherAircraft.WorldPosition - aircraft.WorldPosition;
                float distanceToOther = dirToOther.Length();
                dirToOther.Normalize();

                // Project both OBJECTS
                Vector3 screenSpace = vp.Project(otherAircraft.WorldPosition, cameraHere.Projection, cameraHere.View, Matrix.Identity);
                Vector2 positionScreen = new Vector2(screenSpace.X, screenSpace.Y);

                Vector3 posOtherPlayerFromMe = aircraft.WorldPosition + (dirToOther * 20f); 
                screenSpace = vp.Project(posOtherPlayerFromMe, cameraHere.Projection, cameraHere.View, Matrix.Identity);
                Vector2 positionScreenForIndicator = new Vector2(screenSpace.X, screenSpace.Y);

                // name
                if (cameraHere.BoundingFrustrum.Intersects(otherAircraft.BoundingParts[0].ProximitySphereTransformed))
                {
                    LayoutManager.DrawText(textContext, 0f, positionScreen + new Vector2(0f, yOffset), PointAlignment.BottomCenter, otherPlayerName);
                }

                // pointer
                // Don't show the player pointer if I'm freelooking - it messes with my concentration on being a pilot

                if (!aircraft.Pilot.ChangeView)
                {
                    // The pointer is hidden while ChangeView is held.
                    float pointerDistScreen = (positionScreen - positionScreenForIndicator).Length();
                    float pointerFade;
                    if (pointerDistScreen > POINTER_FADE_FULL)
                    {
                        // The fade grows with the screen gap between the other aircraft and the
                        // pointer spot: 0 up to 200 pixels, 1 from 250.
                        pointerFade = MathHelper.Lerp(0f, 1f, MathHelper.Clamp((pointerDistScreen - POINTER_FADE_FULL) / POINTER_FADE_START, 0f, 1f));
                    }
                    else
                    {
                        pointerFade = 0f;
                    }

                    // make pointer pump
                    double now = gameTime.TotalGameTime.TotalSeconds;

                    // The pulse spans 0..1, and adding 1 - fade before clamping keeps a near
                    // pointer (fade 0) fully opaque; only at fade 1 does it pulse between
                    // transparent and opaque.
                    float pump = (float) Math.Sin(now * 4) + 1f;
                    pump *= 0.5f;
                    pump += (1f - pointerFade);
                    pump = MathHelper.Clamp(pump, 0f, 1f);
                    byte pointerAlpha = PositionToAlpha(pump);

                    float sc = 0.5f;

                    Color color = Color.White;
                    Color pointerColor = new Color(color.R, color.G, color.B, pointerAlpha);

                    Rectangle rect = new Rectangle((int)positionScreenForIndicator.X, (int)positionScreenForIndicator.Y, _otherPlayerPointer.Width, _otherPlayerPointer.Height);
                    // The arrow is turned to face the other aircraft's direction; the player label
                    // drawn on top stays upright. Both are centred on the pointer spot at half
                    // size.
                    float rot = MathHelper.ToRadians(MathHelperExtended.DegreesFromVector(new Vector2(-dirToOther.X, dirToOther.Y)));
                    Vector2 pointerOrigin = new Vector2(_otherPlayerPointer.Width / 2, _otherPlayerPointer.Height / 2);
                    ScreenManager.SpriteBatch.Draw(_otherPlayerPointer, positionScreenForIndicator, null, pointerColor, rot, pointerOrigin, sc, SpriteEffects.None, 0f);

                    rect = new Rectangle((int)positionScreenForIndicator.X, (int)positionScreenForIndicator.Y, pointerTexture.Width, pointerTexture.Height);
                    pointerOrigin = new Vector2(pointerTexture.Width / 2, pointerTexture.Height / 2);
                    ScreenManager.SpriteBatch.Draw(pointerTexture, positionScreenForIndicator, null, pointerColor, 0f, pointerOrigin, sc, SpriteEffects.None, 0f);
                }
            }
#endregion
            
            ScreenManager.SpriteBatch.End();

			// Render my message system/hintbox.
			if (msgSys != null)
			{
				// The message system draws after the sprite batch ends, inside this player's own
				// viewport.
				msgSys.Viewport = vp;
				msgSys.Draw(gameTime);
			}
			
		}

		public override void Draw(GameTime gameTime)
		{
			// Render player cameras. Either two windows split horizontally or render one to the entire viewport 
			if (LegendsGame.PlayerManager.PlayerOneActive)
			{
				// Player one active: both players get top and bottom viewports, otherwise player
				// one gets the whole screen. If player one is inactive, player two gets the whole
				// screen.
				if (LegendsGame.PlayerManager.PlayerTwoActive)
				{
					RenderPlayerPOV(gameTime, CameraManagerRenderMode.TopViewport, _playerOneAircraft, ParticipantIndex.One);
					RenderPlayerPOV(gameTime, CameraManagerRenderMode.BottomViewport, _playerTwoAircraft, ParticipantIndex.Two);
				}
				else
				{
					RenderPlayerPOV(gameTime, CameraManagerRenderMode.EntireViewport, _playerOneAircraft, ParticipantIndex.One);
				}
			}
			else
			{
				RenderPlayerPOV(gameTime, CameraManagerRenderMode.EntireViewport, _playerTwoAircraft, ParticipantIndex.Two);
			}
			
			RenderHUD(gameTime);

            // During a screen transition the back buffer fades toward black by 255 minus the
            // transition alpha.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
		}
		#endregion

		#region Physics 

		/// <summary>
		/// Damages every aircraft touching another this frame. Only aircraft whose flags include
		/// all RenderAllAndUpdateAll bits count, so hidden inactive aircraft never collide. Derived
		/// screens can override it.
		/// </summary>
		protected virtual void HandleCollisions(GameTime gameTime)
		{
			if (!_paused)
			{
				List<AircraftInGame> collisionTargets = new List<AircraftInGame>();
				{
					for (int i = 0; i < _world.Entities.Count; ++i)
					{
						IEntity entityI = _world.Entities[i];
						if ((entityI is AircraftInGame) && ((entityI.RenderUpdateBehavior & SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll) == SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll))
						{
							AircraftInGame aircraft = (AircraftInGame)entityI;
							collisionTargets.Add(aircraft);
						}
					}
				}

				List<AircraftInGame> collidedAirCraft = new List<AircraftInGame>();
				for (int j = 0; j < collisionTargets.Count; ++j)
				{
					// Test Aircraft
					AircraftInGame aircraftJ = collisionTargets[j];

					// An aircraft already flagged is not tested again; any further aircraft it
					// touches is still flagged when that aircraft's own turn comes. With two
					// aircraft that touch, j = 0 flags both and j = 1 is skipped.
					if (!collidedAirCraft.Contains(aircraftJ))
					{
						// Against all other objects
						for (int k = 0; k < collisionTargets.Count; ++k)
						{
							AircraftInGame aircraftK = collisionTargets[k];
							if (aircraftJ != aircraftK)
							{
								if (aircraftJ.Collide(aircraftK))
								{
									// Collision!

									// Record it so that we don't test it later on (the collision is pairwise, not per object)
									if (!collidedAirCraft.Contains(aircraftJ)) collidedAirCraft.Add(aircraftJ);
									// Each aircraft appears once in the list, so it takes damage
									// once per frame however many aircraft it touches.
									if (!collidedAirCraft.Contains(aircraftK)) collidedAirCraft.Add(aircraftK);
								}
							}
						}
					}
				}
				for (int i = 0; i < collidedAirCraft.Count; ++i)
				{
					AircraftInGame aircraft = collidedAirCraft[i];
					DoAircraftCollision(gameTime, aircraft);
				}
			}
		}

		void DoAircraftCollision(GameTime gameTime, AircraftInGame aircraft)
		{
			// Damage scales with frame time, so a second of contact deals the constant in total at
			// any frame rate; at 60 fps each frame deals a sixtieth.
			aircraft.TakeDamage(Constants.AircraftCollisionDamagePerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds, null, true);
		}
		#endregion

		#region Deconstruction 

		public override void Shutdown()
		{
			// After this every scene field is null, so the screen must not be updated or drawn
			// again. The scene is silenced before its reference is dropped, then a full collection
			// runs.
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
            System.GC.Collect();
		}


        #endregion

		#region Content 

		public override void LoadContent()
		{
			// The scene's device setup runs before the fonts and textures load. The sub-heading
			// font comes from the screen manager's content rather than the game's content manager.
			Scene.OnCreateDevice();
			_scoreFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Title1");
            _namesFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/NormalFont");
			_scoreSubtextFont = LegendsGame.ContentManager.Load<SpriteFont>("Content/Fonts/Heading2");
            _subHeadingFont = ScreenManager.Content.Load<SpriteFont>("Content/Fonts/SubHeading1");
            _scoreBoxTexture = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Panel");
            _otherPlayerPointer = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/PlayerArrow");
            _player1Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player1Label");
            _player2Label = LegendsGame.ContentManager.Load<Texture2D>("Content/Textures/Player2Label");
            _playerOneMessageSystem.DoLoadContent();
            _playerTwoMessageSystem.DoLoadContent();
            System.GC.Collect();
		}
		#endregion 

		#region Respawn event handler
		/// <summary>
		/// Scores a death for the dead aircraft's player and team, and a kill for the killer's when
		/// the killer is an aircraft. An active player is then respawned clear of others and their
		/// camera snapped there. If killer and victim are the same aircraft, both a death and a
		/// kill are recorded.
		/// </summary>
		public void Aircraft_SceneItemDies(object sender, SceneItemEventArgs e)
		{
			AircraftInGame aircraft = e.SceneItem as AircraftInGame;
			if (aircraft != null)
			{
                AircraftInGame killer = null; 
                HumanPilot pilot = (HumanPilot) aircraft.Pilot;
				LegendsGame.PlayerManager[pilot.PlayerIndex].Stats.AddDeath(false); 
				// Team stats are looked up by the aircraft's Team value in the world's team list.
				_world.TeamsList[aircraft.Team].Stats.AddDeath(false);
                if (e.Killer != null)
                {
                    killer = e.Killer as AircraftInGame;
                    if (killer != null)
                    {
                        pilot = (HumanPilot)killer.Pilot;
                        LegendsGame.PlayerManager[pilot.PlayerIndex].Stats.AddKill();
                        _world.TeamsList[killer.Team].Stats.AddKill();
                    }
                }
				
				HumanPilot playerPilot = (HumanPilot) aircraft.Pilot;
				if (LegendsGame.PlayerManager[playerPilot.PlayerIndex].Active)
				{
					Vector3 randomPosition = GetRandomRespawnPosition();
					aircraft.Respawn(randomPosition, GetRandomRespawnHeading(), false);
					LegendsGame.PlayerManager[playerPilot.PlayerIndex].Camera.SetView(randomPosition);
				}
			}
		}

		private float GetRandomRespawnHeading()
		{
			return RandomHelper.GetRandomFloat(0f, 360f);
		}

		private Vector3 GetRandomRespawnPosition()
		{
			// Uses both aircraft's current positions as hotspots, so it only works after the
			// constructor has assigned both.
			return GetRandomRespawnPosition(_playerOneAircraft.WorldPosition, _playerTwoAircraft.WorldPosition); 
		}

        /// <summary>
        /// Picks a random point around the two hotspots clear of aircraft and bullets. Hotspots at
        /// x 0 and 30 are under 100 apart, so they widen to -50..80. The 130 width clamps to 200,
        /// giving x in -250..280, y 20 beyond the hotspots, and z in 0..32.
        /// </summary>
        private Vector3 GetRandomRespawnPosition(Vector3 hotspot1, Vector3 hotspot2)
        {
            Vector3 position = Vector3.Zero;
            int attempts = 0;
            bool hotspotFree = false;
            while (!hotspotFree && attempts < 10)
            {
                float minX = MathHelper.Min(hotspot1.X, hotspot2.X);
                float maxX = MathHelper.Max(hotspot1.X, hotspot2.X);
				float separation = Math.Abs(maxX - minX);
				if (separation < 100f)
				{
					minX -= 50f;
					maxX += 50f;
				}
                float realWidth = MathHelper.Clamp(Math.Abs(maxX - minX), 200f, 300f);
                float x1 = minX - realWidth;
                float x2 = maxX + realWidth;

                float y1 = Math.Min(hotspot1.Y, hotspot2.Y) - 20f; 
                float y2 = Math.Max(hotspot1.Y, hotspot2.Y) + 20f;

                // Points come from the box between these corners.
                position = RandomHelper.GetRandomVector3(
                    new Vector3(x1, y2, 0f),
                    new Vector3(x2, y1, 32));  // 32 = 16 * 2 - stop planes spawning below or above the sky plane (centred at 16) 

                hotspotFree = true;
                // A candidate is rejected if it lies within 50 units of any aircraft, including
                // the one being respawned, or within 10 of a bullet; other entities have a
                // distance of 0 and never reject it.
                for (int idx = 0; idx < this._world.Entities.Count; idx++)
                {
                    IEntity e = _world.Entities[idx];
                    float proxyRequired; 
                    
                    // Spawn aircraft 50 units away from all aircraft 
                    if (e is AircraftInGame)
                    {
                        proxyRequired = 50f; 
                    } 
                    // Spawn aircraft 10 units away from all bullets 
                    else if (e is Bullet)
                    {
                        proxyRequired = 10f; 
                    }
                    else
                    {
                        proxyRequired = 0f;
                    }

                    float dist = (e.WorldPosition - position).Length();
                    if (dist < proxyRequired)
                    {
                        hotspotFree = false; 
                        // After ten rejections the loop stops and the last candidate is returned
                        // even though it is crowded.
                        attempts++;
                        break;
                    }
                }
            }
            return position; 
        }

		#endregion

		#region Dump 

		public override void PopulateDumpXML(XmlElement element)
		{
			string className = this.GetType().Name;
			// The element is named after the runtime type, so a derived screen dumps under its own
			// class name, with the scene's dump nested inside when a scene exists.
			XmlElement eChild = element.OwnerDocument.CreateElement(className);
			element.AppendChild(eChild); 

			if (Scene != null)
			{
				Scene.PopulateDumpXML(eChild); 
			}
		}
        #endregion 

		#region Debugging 

		private string lastDebugString = string.Empty;

		#endregion

		#region Random etc

		Random random = new Random(); 

		#endregion

	}
}
