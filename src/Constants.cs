/*
 * Collects game-wide tuning values, display-name tables and the enumerations shared across the
 * game. Several arrays follow the member order of a matching enumeration, so an enum value cast to
 * int selects its entry, and reordering either side breaks that pairing. The fields are public
 * static and not readonly, so any code can change them at run time. Three helper methods mark
 * which aircraft, environments and end-game settings are limited to the full game.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    #region Static Constants

    public static class Constants
    {
        /// <summary>
        /// CultureInfo.InvariantCulture formats numbers and text the same way whatever the
        /// machine's regional settings are.
        /// </summary>
        public static CultureInfo SupportedCulture = CultureInfo.InvariantCulture;

        public static int MaxClouds = 16;

        public static float SpitfireScale = 0.127f;
        public static float BulletScale = 0.15f;
        public static float SkyboxScale = 1.0f;

        /// <summary>
        /// Built from the enum member names in CloudTypes order, so entry 0 is "None" and
        /// (int)CloudTypes.CloudTallWhite512x512 = 3 picks the last name.
        /// </summary>
        public static string[] CloudTypeNames = new string[] {
            CloudTypes.None.ToString(),
            CloudTypes.CloudLargeWhite512x512.ToString(),
            CloudTypes.CloudMediumWhite256x256.ToString(),
            CloudTypes.CloudTallWhite512x512.ToString()};

        /// <summary>
        /// Same layout as CloudTypeNames but in SkyboxTypes order, so index 2 is "SkyboxHeavy".
        /// </summary>
        public static string[] SkyboxTypeNames = new string[] {
            SkyboxTypes.None.ToString(),
            SkyboxTypes.SkyboxBlue.ToString(),
            SkyboxTypes.SkyboxHeavy.ToString(),
            SkyboxTypes.SkyboxDusk.ToString()};

        /// <summary>
        /// Five entries matching the five PlayerVehicle members: PlayerVehicle.None at 0 gets the
        /// empty string, and (int)PlayerVehicle.BF109 = 3 gives "Messerschmitt BF 109".
        /// </summary>
        public static string[] VehicleDisplayNames = new string[] {"", "Supermarine Spitfire", "Hawker Tempest", "Messerschmitt BF 109", "Focke-Wulf FW 190D-9"};

        /// <summary>
        /// Also five entries in PlayerVehicle order, so None maps to black and Tempest to
        /// GreenYellow.
        /// </summary>
        public static Color[] VehicleSkywritingColors = new Color[] {
            Color.Black,
            Color.Red,
            Color.GreenYellow,
            Color.MediumBlue,
            Color.Fuchsia
        };

        /// <summary>
        /// Splits the four real vehicles between the two sides; None is in neither array.
        /// </summary>
        public static PlayerVehicle[] AlliedVehicles = new PlayerVehicle[] {PlayerVehicle.Spitfire, PlayerVehicle.Tempest};
        public static PlayerVehicle[] AxisVehicles = new PlayerVehicle[] { PlayerVehicle.BF109, PlayerVehicle.FW190 };

        /// <summary>
        /// Follows GameMode order, so (int)GameMode.Duel = 2 picks "Duel".
        /// </summary>
        public static string[] GameModeNames = new string[] {
            "Air war",
            "Patrol",
            "Duel",
            "Air show",
            "Flight School"};

        /// <summary>
        /// Seven entries matching the seven EndGameTypes members: None at 0, the three time-limit
        /// members at 1 to 3 holding negative values, and the three score-limit members at 4 to 6
        /// holding 500, 1000 and 2000.
        /// </summary>
        public static int[] EndGameLimits = new int[] {
            0,
            -3,
            -5,
            -10,
            500,
            1000,
            2000};

        public static float HintDurationSeconds = 8;
        public static float ControlsTextFadeInSeconds = 2;

        public static float ControlsFontScale = 1;
        public static float ButtonsFontScale = 0.5f;
        /// <summary>
        /// Computed once when the class is initialized, from the two fields declared above it: 0.5
        /// / 1 = 0.5. Static initializers run in textual order, so placing this line above them
        /// would divide 0 by 0 and give NaN, and later changes to either scale do not update it.
        /// </summary>
        public static float ButtonsToControlsScaleRatio = ButtonsFontScale / ControlsFontScale;

        public static int RocketHitScore = 25;
        public static int RocketAwardTarget = 25;
        public static int RocketCap = 16;
        public static int RocketCapAI = 6;
        public static int RocketAwardAmmo = 2;
        public static bool ResetRocketAwardProgressOnDeath = true;
        public static bool ResetRocketAmmoOnDeath = false;

        public static float AircraftCollisionDamagePerSecond = 0.5f;

        public static float RespawnInvulnerabilitySeconds = 2;

        public static float LastScoreDisplaySeconds = 1;

        /// <summary>
        /// Maps four exact key names to the strings "1" to "4"; any other name, including null,
        /// returns an empty string. The == comparison is ordinal and case-sensitive, so "f1" or
        /// "NumPad7" does not match.
        /// </summary>
        public static string FontValueForKeyName(string keyName)
        {
            if (keyName == "F1")
            {
                return "1";
            }
            else if (keyName == "F2")
            {
                return "2";
            }
            else if (keyName == "E")
            {
                return "3";
            }
            else if (keyName == "NumPad 7")
            {
                return "4";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only Spitfire and BF109 return false; every other value, including None and any
        /// undefined cast number, returns true.
        /// </summary>
        public static bool IsAircraftFullGameOnly(PlayerVehicle playerVehicle)
        {
            switch (playerVehicle)
            {
                case PlayerVehicle.Spitfire:
                case PlayerVehicle.BF109:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Sunny is the only environment that returns false; None, Morning and Dusk return true.
        /// </summary>
        public static bool IsEnvironmentFullGameOnly(MenuEnvironment environment)
        {
            switch (environment)
            {
                case MenuEnvironment.Sunny:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Only TimeLimitShort returns false; None and every other limit return true.
        /// </summary>
        public static bool IsEndGameFullGameOnly(EndGameTypes endGame)
        {
            switch (endGame)
            {
                case EndGameTypes.TimeLimitShort:
                    return false;
                default:
                    return true;
            }
        }
    }
    #endregion

    #region Game State And Mode Enumerations

    public enum GameState
    {
        None,
        Started,
        LogoSplash,
        Lobby,
        PlayGame,
        Exit
    }

    public enum GameMode
    {
        AirWar,
        Patrol,
        Duel,
        AirShow,
        FlightSchool
    }

    /// <summary>
    /// BEGIN and END bracket the other members, so the values strictly between them run from 1 to
    /// 16.
    /// </summary>
    public enum Hints
    {
        BEGIN,
        GameSpeed,
        EarnRockets,
        LevelUpReward,
        DontUnderestimateBullets,
        JoinInDropOutFreely,
        ControlToSteer,
        ControlToFireGuns,
        ControlToFireRockets,
        ControlToSpeedUp,
        ControlToManeuver,
        ControlToLookAround,
        ControlToZoomOut,
        SmartView,
        GunsOverheat,
        PromoteAirShow,
        UniqueAircraftPerformance,
        END
    }
    #endregion

    #region Aircraft Enumerations

    public enum PlayerVehicle
    {
        None,
        Spitfire,
        Tempest,
        BF109,
        FW190
    }

    public enum ThreatTypes
    {
        None = 0,
        Proximity = 1,
        Enemy = 2
    }

    /// <summary>
    /// Flag values let a threat lie in two zones at once: FrontAndBelow is 1 | 2 = 3. Opposite
    /// pairs such as Front and Behind have no named combination.
    /// </summary>
    [FlagsAttribute]
    public enum ThreatZones
    {
        None = 0,
        Front = 1,
        Below = 2,
        Behind = 4,
        Above = 8,
        FrontAndBelow = Front | Below,
        BehindAndBelow = Behind | Below,
        BehindAndAbove = Behind | Above,
        FrontAndAbove = Front | Above
    }

    public enum AircraftState
    {
        None,
        NormalFlight,
        Landing,
        Landed,
        Crashing,
        Exploding,
        Dead
    }

    public enum AircraftManeuver
    {
        None,
        EvadeUp,
        EvadeRight,
        EvadeDown,
        EvadeLeft
    }

    public enum AircraftManeuverPhase
    {
        None,
        LeadIn,
        Perform,
        LeadOut,
        Abort,
        Crash,
        Explode
    }
    #endregion

    #region Display And Graphics Enumerations

    public enum SkyboxTypes
    {
        None,
        SkyboxBlue,
        SkyboxHeavy,
        SkyboxDusk
    }

    public enum CloudTypes
    {
        None,
        CloudLargeWhite512x512,
        CloudMediumWhite256x256,
        CloudTallWhite512x512
    }


    public enum CloudManagerType
    {
        Background,
        Foreground
    }

    #endregion

    #region Particle event enumerations

    public enum FireballParticleSystemStyle
    {
        Fireball,
        Explosion
    }

    public enum MenuEnvironment
    {
        None,
        Sunny,
        Morning,
        Dusk
    }

    public enum UserExperience
    {
        Demo,
        TimeTrial,
        FullGame
    }
    #endregion

    #region --- Shape-based data structures

    public enum LightingType
    {
        InGame,
        Menu
    }

    public enum ParticipantIndex
    {
        One,
        Two
    }

    public enum CameraManagerRenderMode
    {
        EntireViewport,
        TopViewport,
        BottomViewport
    }

    public enum CameraStyle
    {
        Default,
        Padlock
    }

    /// <summary>
    /// Independent bits for rendering and updating the item itself and its children:
    /// RenderAllAndUpdateAll is 15, and RenderOnlyChildrenAndUpdateAll is 14, which clears only
    /// RenderSelf.
    /// </summary>
    [FlagsAttribute]
    public enum SceneItemRenderUpdateBehavior
    {
        RenderNoneAndUpdateNone = 0,
        RenderSelf = 1,
        RenderChildren = 2,
        UpdateSelf = 4,
        UpdateChildren = 8,
        RenderAllAndUpdateAll = RenderSelf | RenderChildren | UpdateSelf | UpdateChildren,
        RenderOnlyChildrenAndUpdateAll = RenderChildren | UpdateSelf | UpdateChildren
    }
    #endregion

    #region --- Scorekeeping enums

    public enum EndGameTypes
    {
        None,
        TimeLimitShort,
        TimeLimitMedium,
        TimeLimitLong,
        ScoreLimitSmall,
        ScoreLimitMedium,
        ScoreLimitLarge
    }
    #endregion

    #region Game-Play Enumerations

    public enum GamePlayMode
    {
        Vs,
        Coop,
        AirShow,
    }

    public enum GameSpeed
    {
        Normal,
        Speedy,
        MANIC
    }

    public enum Teams
    {
        Neutral,
        Allies,
        Axis
    }

    public enum PlayerBuyStates
    {
        PlayerNotSignedIn,
        PlayerNotOnXboxLive,
        PlayerLacksPrivilage,
        PlayerCanBuy
    }
    #endregion

    #region Sound Cues

    public enum MusicThemeCues
    {
        MainTheme,
        Action
    }

    public enum SoundCues
    {
        None,
        GunLoop,
        GunRelease,
        MachineGunBurst,
        MachineGunLoop,
        MachineGunShot,
        Rocket,
        ExplosionDeep,
        ExplosionSharp,
        ExplosionHollow,
        FireStart,
        FireStartBang,
        FireStartAndBurn,
        FireStartBangAndBurn,
        FireLoop,
        FireLoopGround,
        SpittyEngine,
        ME109Engine,
        Hit,
        GunOverheat,
        GunMisfire,
        MenuTap,
        MenuClick,
        Countdown,
        Crunch,
        Message
    }
    #endregion
}
