using System;
using System.Linq;
using Legends.Objectives;
using Legends.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Legends.Tests.GameRunner;

namespace Legends.Tests
{
    /// <summary>
    /// Air Show, the damaged aircraft's smoke trail and Flight School,
    /// played through the menus as a player would.
    /// </summary>
    public class AirShowFlightSchoolTests
    {
        [Fact]
        public void AirShow_FiringSkywritesInProportionToTheTimeHeld()
        {
            // Holding fire adds skywriting along the aircraft's path, twice as much for twice the
            // time, and none while not firing.
            using (GameRunner run = new GameRunner())
            {
                PlayAirShowScreen show = run.PlayThroughMenus<PlayAirShowScreen>(3, 1);
                AircraftInGame p1 = Field<AircraftInGame>(show, "_playerOneAircraft");
                Assert.IsType<SkywritingTrail>(p1.ShootSystem);
                ParticleSystem smoke = Field<ParticleSystem>(p1.ShootSystem, "_skywritingTrailParticles");
                Assert.Equal(0, ParticleCount(smoke));

                run.Hold(Keys.B, 1);
                int oneSecondParticles = ParticleCount(smoke);
                run.Seconds(1);
                Assert.Equal(oneSecondParticles, ParticleCount(smoke));

                Vector3 start = p1.Position;
                run.Hold(Keys.Space, 2);
                int twoSecondParticles = ParticleCount(smoke) - oneSecondParticles;

                Assert.InRange(oneSecondParticles, 18, 21);
                Assert.InRange(twoSecondParticles, 2 * oneSecondParticles - 2, 2 * oneSecondParticles + 2);
                // The 2 s of writing runs from where the aircraft was to where it is.
                Assert.InRange((Particle(smoke, oneSecondParticles).Position - start).Length(), 0f, 2f);
                Assert.InRange((Particle(smoke, oneSecondParticles + twoSecondParticles - 1).Position - p1.Position).Length(), 0f, 1f);
            }
        }

        [Fact]
        public void AirShow_AircraftFlownIntoEachOtherAreDamagedSmokeCrashAndRespawn()
        {
            // Two aircraft that collide are damaged, and a damaged aircraft
            // trails smoke; kept together they crash, explode and respawn whole.
            using (GameRunner run = new GameRunner())
            {
                PlayAirShowScreen show = run.PlayThroughMenus<PlayAirShowScreen>(3, 1);
                // Past player one's 2 s of invulnerability from the start.
                run.Seconds(2.5);
                run.Press(Keys.F2);
                Assert.True(LegendsGame.PlayerManager.PlayerTwoActive);
                AircraftInGame p1 = Field<AircraftInGame>(show, "_playerOneAircraft");
                AircraftInGame p2 = Field<AircraftInGame>(show, "_playerTwoAircraft");
                ParticleSystem p1Smoke = Field<ParticleSystem>(p1.SmokeTrail, "_smokeTrailParticles");
                int p2Deaths = LegendsGame.PlayerManager.PlayerTwo.Stats.Deaths;
                Assert.Equal(0, ParticleCount(p1Smoke));
                Assert.Equal(1f, p1.Health);

                p2.Position = p1.Position;
                p2.Angle = p1.Angle;
                run.Seconds(0.5);
                Assert.InRange(p1.Health, 0.5f, 0.9f);
                Assert.InRange(p2.Health, 0.5f, 0.9f);
                Assert.True(ParticleCount(p1Smoke) > 0);

                run.Seconds(1.5);
                Assert.NotEqual(AircraftState.NormalFlight, p1.AircraftState);
                Assert.NotEqual(AircraftState.NormalFlight, p2.AircraftState);

                WaitUntil(run, 15, () => p1.Health == 1f && p2.Health == 1f);
                Assert.Equal(1f, p1.Health);
                Assert.Equal(1f, p2.Health);
                Assert.Equal(AircraftState.NormalFlight, p1.AircraftState);
                Assert.Equal(AircraftState.NormalFlight, p2.AircraftState);
                Assert.Equal(1, LegendsGame.PlayerManager.PlayerOne.Stats.Deaths);
                Assert.Equal(p2Deaths + 1, LegendsGame.PlayerManager.PlayerTwo.Stats.Deaths);
                Assert.True((p1.Position - p2.Position).Length() > 10f);
            }
        }

        [Fact]
        public void FlightSchool_NextWalksTheSevenLessonsThenRestarts()
        {
            // Flight School flies a BF109 alone; each lesson stays until Next (F12) has been
            // pressed through all of its text; the rocket lesson refills rockets to 16; after the
            // last lesson Next restarts at lesson one.
            using (GameRunner run = new GameRunner())
            {
                PlayFlightSchoolScreen school = StartFlightSchool(run);
                AircraftInGame p1 = Field<AircraftInGame>(school, "_playerOneAircraft");
                Assert.Equal(PlayerVehicle.BF109, p1.PlayerVehicle);
                Assert.True(p1.GunsEnabled);
                Assert.False(LegendsGame.PlayerManager.PlayerTwoActive);
                Assert.Single(school.World.Entities.OfType<AircraftInGame>());
                Assert.Equal(GameSpeed.Speedy, school.World.GameSpeed);

                Type[] lessons = new Type[]
                {
                    typeof(FlightSchoolObjectiveTurn), typeof(FlightSchoolObjectiveThrottle),
                    typeof(FlightSchoolObjectiveManeuver), typeof(FlightSchoolObjectiveFireGuns),
                    typeof(FlightSchoolObjectiveFireRockets), typeof(FlightSchoolObjectiveLookAround),
                    typeof(FlightSchoolObjectiveZoomOut)
                };
                for (int i = 0; i < lessons.Length; i++)
                {
                    Assert.Equal(i, Field<int>(school, "_objectiveIndex"));
                    Assert.IsType(lessons[i], Lesson(school));
                    Assert.Equal(i < 4 ? 2 : Constants.RocketCap, p1.SecondaryAmmo);

                    int messages = LessonMessages(school).Count;
                    for (int m = 1; m < messages; m++)
                        run.Press(Keys.F12);
                    Assert.Equal(i, Field<int>(school, "_objectiveIndex"));
                    run.Press(Keys.F12);
                }

                Assert.Null(Lesson(school));
                run.Seconds(1);
                Assert.Null(Lesson(school));
                run.Press(Keys.F12);
                Assert.IsType<FlightSchoolObjectiveTurn>(Lesson(school));
                Assert.Equal(2, LessonMessages(school).Count);
            }
        }

        [Fact]
        public void FlightSchool_UnfinishedLessonTextLoopsAndEachLoadRefillsRockets()
        {
            // A lesson whose text runs out before Next has gone through all of it starts its text
            // again and does not move on; each load of the rocket lesson refills rockets to 16.
            using (GameRunner run = new GameRunner())
            {
                PlayFlightSchoolScreen school = StartFlightSchool(run);
                AircraftInGame p1 = Field<AircraftInGame>(school, "_playerOneAircraft");
                for (int i = 0; i < 30 && !(Lesson(school) is FlightSchoolObjectiveFireRockets); i++)
                    run.Press(Keys.F12);
                Assert.IsType<FlightSchoolObjectiveFireRockets>(Lesson(school));
                run.Hold(Keys.M, 1);
                Assert.True(p1.SecondaryAmmo < Constants.RocketCap);

                run.Press(Keys.F12);
                run.Press(Keys.F12);
                run.Press(Keys.F12);
                Assert.Equal(1, LessonMessages(school).Count);
                // The last message shows for 9 s, then the lesson loads again.
                run.Seconds(9.5);
                Assert.IsType<FlightSchoolObjectiveFireRockets>(Lesson(school));
                Assert.Equal(4, LessonMessages(school).Count);
                Assert.Equal(Constants.RocketCap, p1.SecondaryAmmo);
            }
        }

        private static PlayFlightSchoolScreen StartFlightSchool(GameRunner run)
        {
            run.ToPlayMenu();
            for (int i = 0; i < 4; i++)
                run.Press(Keys.Down);
            run.Press(Keys.Enter);
            return run.WaitFor<PlayFlightSchoolScreen>();
        }

        /// <summary>Steps the game until the condition holds, for at most the given time.</summary>
        private static void WaitUntil(GameRunner run, double seconds, Func<bool> condition)
        {
            for (int i = 0; i < seconds * 60 && !condition(); i++)
                run.Frames(1);
        }

        private static IObjective Lesson(PlayFlightSchoolScreen school)
        {
            int index = Field<int>(school, "_objectiveIndex");
            System.Collections.Generic.List<IObjective> all = Field<System.Collections.Generic.List<IObjective>>(school, "_objectives");
            return index < all.Count ? all[index] : null;
        }

        private static Legends.Messages.MessageSystem LessonMessages(PlayFlightSchoolScreen school)
        {
            return Field<Legends.Messages.MessageSystem>(school, "_lessonMessageSystem");
        }

        /// <summary>Particles added and not yet retired: the ring from first active to first free.</summary>
        private static int ParticleCount(ParticleSystem system)
        {
            int length = Field<ParticleVertex[]>(system, "particles").Length;
            return (Field<int>(system, "firstFreeParticle") - Field<int>(system, "firstActiveParticle") + length) % length;
        }

        /// <summary>The n-th particle added since the ring was empty (it has not wrapped here).</summary>
        private static ParticleVertex Particle(ParticleSystem system, int n)
        {
            return Field<ParticleVertex[]>(system, "particles")[n];
        }
    }
}
