using System;
using System.Collections.Generic;
using System.Linq;
using Legends.Common;
using Legends.Screens;
using Legends.Shapes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Legends.Tests.GameRunner;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace Legends.Tests
{
    /// <summary>
    /// Hits, damage, scoring, rocket awards, invulnerability, gun heat and bounding parts, in Air War
    /// matches run through LegendsGame. The aircraft that a test does not use are parked far away
    /// with no pilot, so nothing but the test's own shots lands.
    /// </summary>
    public class CombatTests
    {
        private const float Near = 15f;

        [Fact]
        public void GunsAndRocketsHitThroughTheCollisionPath()
        {
            // Player one's guns score hits on an enemy ahead, and a rocket destroys it.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                AircraftInGame enemy = Cpu(play, Teams.Axis, 0);
                ClearSky(play, p1, enemy);

                Burst(run, 30, p1, enemy);

                PlayerStats stats = PlayerOne.Stats;
                int hits = stats.BulletHitsFor;
                Assert.InRange(hits, 1, stats.BulletsFired);
                Assert.Equal(hits, stats.Score);
                Assert.Equal(hits, TeamStats(play, Teams.Allies).Score);
                Assert.Equal(hits, TeamStats(play, Teams.Allies).BulletHitsFor);
                Assert.Equal(stats.BulletsFired, TeamStats(play, Teams.Allies).BulletsFired);
                Assert.Equal(hits, TeamStats(play, Teams.Axis).BulletHitsAgainst);
                Assert.Equal(1f - Bullet.BULLET_DAMAGE_MAX * hits, enemy.Health, 4);

                // One pair of rockets: the first hit destroys, the second finds a wreck worth nothing.
                Keyboard.Press(Keys.M);
                Fly(run, 1, p1, enemy, Near);
                Keyboard.Release(Keys.M);
                FlyUntil(run, 60, p1, enemy, Near, () => enemy.AircraftState != AircraftState.NormalFlight);
                Assert.Equal(AircraftState.Exploding, enemy.AircraftState);
                Assert.Equal(2, stats.RocketsFired);
                Assert.Equal(1, p1.SecondaryAmmo);
                Assert.Equal(hits + Constants.RocketHitScore, stats.Score);
                Assert.Equal(hits + Constants.RocketHitScore, TeamStats(play, Teams.Allies).Score);
                Assert.Equal(0, stats.Kills);

                // The wreck burns for 3 s; then the kill and the death are counted and it respawns.
                FlyUntil(run, 200, p1, enemy, Near, () => enemy.AircraftState != AircraftState.Exploding);
                Assert.Equal(1, stats.Kills);
                Assert.Equal(1, TeamStats(play, Teams.Allies).Kills);
                Assert.Equal(1, TeamStats(play, Teams.Axis).Deaths);
                Assert.Equal(0, TeamStats(play, Teams.Allies).Deaths);
                Assert.Equal(AircraftState.NormalFlight, enemy.AircraftState);
                Assert.Equal(1f, enemy.Health);
                Assert.True(enemy.IsInvulnerable);
            }
        }

        [Fact]
        public void DamageAndBulletScoreScaleWithGameSpeed()
        {
            // Damage x1, x2.25 at Speedy; a bullet does 0.020 from a human and 0.013 from the AI,
            // and scores 1, or 2 at the faster speeds; below 0.33 health the aircraft crashes,
            // then explodes. Rockets fly 1.5 times as fast at Speedy, as the aircraft and bullets do.
            float normalRocket = CheckSpeed(GameSpeed.Normal, 1f, 1);
            float speedyRocket = CheckSpeed(GameSpeed.Speedy, 2.25f, 2);
            Assert.Equal(1.5f * normalRocket, speedyRocket, 3);
        }

        /// <summary>Checks the damage and scores at the speed; returns how far a rocket flies in
        /// one frame.</summary>
        private static float CheckSpeed(GameSpeed speed, float damageFactor, int hitScore)
        {
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, speed);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                AircraftInGame ai = PlayerAircraft(play, ParticipantIndex.Two);
                AircraftInGame enemy = Cpu(play, Teams.Axis, 0);
                AircraftInGame ally = Cpu(play, Teams.Allies, 0);
                ClearSky(play, p1, enemy, ally);
                // The ally waits behind player one, clear of the burst, until the AI's turn.
                Place(ally, new Vector3(-1000, 0, 16), 180f);

                // A human burst of two shots.
                Burst(run, 6, p1, enemy);
                int hits = PlayerOne.Stats.BulletHitsFor;
                Assert.InRange(hits, 1, 4);
                Assert.Equal(1f - Bullet.BULLET_DAMAGE_MAX * damageFactor * hits, enemy.Health, 4);
                Assert.Equal(hitScore * hits, PlayerOne.Stats.Score);
                Assert.Equal(hitScore * hits, TeamStats(play, Teams.Allies).Score);

                // Player two's AI aircraft, far from player one, fires at an ally ahead of it.
                ai.SecondaryAmmo = 0;
                int aiHits = 0;
                for (int frame = 0; frame < 120 && aiHits < 3; frame++)
                {
                    Place(ai, new Vector3(1000, 0, 16), 0f);
                    Place(ally, new Vector3(1040, 0, 16), 180f);
                    Fly(run, 1, p1, enemy, Near);
                    aiHits = TeamStats(play, Teams.Axis).BulletHitsFor;
                }
                Assert.InRange(aiHits, 1, 10);
                Assert.Equal(1f - Bullet.BULLET_DAMAGE_MIN * damageFactor * aiHits, ally.Health, 4);
                Assert.Equal(hitScore * aiHits, TeamStats(play, Teams.Axis).Score);
                Assert.Equal(aiHits, TeamStats(play, Teams.Allies).BulletHitsAgainst);

                // Firing on: the enemy crashes on the hit that takes it below 0.33, then explodes.
                // Heading 200 rolls it to 340 degrees, so the crash rolls on to 450, not back to 90.
                float before = enemy.Health;
                Keyboard.Press(Keys.B);
                for (int frame = 0; frame < 300 && enemy.AircraftState == AircraftState.NormalFlight; frame++)
                {
                    before = enemy.Health;
                    Fly(run, 1, p1, enemy, Near, 200f);
                }
                Assert.Equal(AircraftState.Crashing, enemy.AircraftState);
                Assert.True(before >= 0.33f && enemy.Health < 0.33f, before + " -> " + enemy.Health);
                Vector3 crashTarget = Field<Vector3>(enemy, "_rotationLerpTarget");
                Assert.Equal(MathHelper.ToRadians(450f), crashTarget.X, 3);
                Assert.Equal(MathHelper.ToRadians(450f), crashTarget.Z, 3);
                FlyUntil(run, 120, p1, enemy, Near, () => enemy.AircraftState != AircraftState.Crashing);
                Keyboard.Release(Keys.B);
                Assert.Equal(AircraftState.Exploding, enemy.AircraftState);

                Keyboard.Press(Keys.M);
                run.Frames(2);
                Keyboard.Release(Keys.M);
                Rocket rocket = play.World.Entities.OfType<Rocket>().First(r => r.Used);
                Vector3 from = rocket.Position;
                run.Frames(1);
                return (rocket.Position - from).Length();
            }
        }

        [Fact]
        public void AiPilotTurnsAtAnEnemyAboutToCollideInFront()
        {
            // An AI pilot with an enemy aircraft within 30 ahead of it turns towards the enemy.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame ai = PlayerAircraft(play, ParticipantIndex.Two);
                // Player two's side follows the aircraft it last chose, which a lobby may have changed.
                AircraftInGame enemy = Cpu(play, ai.Team == Teams.Allies ? Teams.Axis : Teams.Allies, 0);
                ClearSky(play, ai, enemy);
                AIPilot pilot = Assert.IsType<AIPilot>(ai.Pilot);
                for (int frame = 0; frame < 90; frame++)
                {
                    Place(ai, new Vector3(0, 0, 16), 0f);
                    Place(enemy, new Vector3(20, 8, 16), 0f);
                    pilot.TurnToAngle = 180f;
                    run.Frames(1);
                }
                float bearing = MathHelperExtended.DegreesFromVector(enemy.WorldPosition + enemy.Velocity - ai.WorldPosition);
                Assert.InRange(pilot.TurnToAngle, bearing - 3f, bearing + 3f);
            }
        }

        [Fact]
        public void HittingATeammateCostsThePoints()
        {
            // Friendly fire subtracts the points from the player and the team, counts team damage,
            // and earns no hits and no rocket progress.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                AircraftInGame ally = Cpu(play, Teams.Allies, 0);
                ClearSky(play, p1, ally);

                Burst(run, 12, p1, ally);

                PlayerStats stats = PlayerOne.Stats;
                int hits = stats.TeamDamage;
                Assert.InRange(hits, 1, stats.BulletsFired);
                Assert.Equal(-hits, stats.Score);
                Assert.Equal(0, stats.BulletHitsFor);
                Assert.Equal(0, stats.RocketProgress);
                Assert.Equal(-hits, TeamStats(play, Teams.Allies).Score);
                Assert.Equal(0, TeamStats(play, Teams.Allies).BulletHitsFor);
                Assert.Equal(hits, TeamStats(play, Teams.Allies).BulletHitsAgainst);
                Assert.Equal(0, TeamStats(play, Teams.Axis).Score);
                Assert.Equal(1f - Bullet.BULLET_DAMAGE_MAX * hits, ally.Health, 4);
            }
        }

        [Fact]
        public void RocketAwardsFollowTheHitThresholds()
        {
            // An award needs 25 hits at Normal, 16 at Speedy, and gives level*2-2 rockets, up to
            // 16; death resets the progress but not the level.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                ClearSky(play, p1);
                string shown = run.Shown(() => EarnAward(run, play, p1, Constants.RocketAwardTarget), 2);
                Assert.Equal(4, p1.SecondaryAmmo);
                Assert.Contains("+2 Rockets awarded! Rocket level #2 achieved.", shown);
            }
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Speedy);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                ClearSky(play, p1);
                p1.SecondaryAmmo = Constants.RocketCap - 1;
                string shown = run.Shown(() => EarnAward(run, play, p1, 16), 2);
                Assert.Equal(Constants.RocketCap, p1.SecondaryAmmo);
                Assert.Contains("ROCKETS FULL! Rocket level #2 achieved!", shown);
                p1.SecondaryAmmo = 2;
                EarnAward(run, play, p1, 16);
                Assert.Equal(2 + 4, p1.SecondaryAmmo);

                // A few hits of progress, then player one dies colliding with a teammate.
                Keyboard.Press(Keys.B);
                FlyUntil(run, 60, p1, Target(play), Near, () => PlayerOne.Stats.RocketProgress >= 2);
                Keyboard.Release(Keys.B);
                Assert.InRange(PlayerOne.Stats.RocketProgress, 2, 15);
                FlyUntil(run, 1200, p1, Cpu(play, Teams.Allies, 0), 0f, () => PlayerOne.Stats.Deaths > 0);
                Assert.Equal(1, PlayerOne.Stats.Deaths);
                Assert.Equal(0, PlayerOne.Stats.RocketProgress);
                Assert.Equal(3, PlayerOne.Stats.RocketAwardLevel);
                Assert.Equal(6, p1.SecondaryAmmo);
            }
        }

        [Fact]
        public void RespawnedAircraftIsInvulnerableForTwoSeconds()
        {
            // The match starts with a respawn: for 2 s bullets pass through player two's aircraft,
            // then they hit it.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                AircraftInGame p2 = PlayerAircraft(play, ParticipantIndex.Two);
                ClearSky(play, p1, p2);

                Keyboard.Press(Keys.B);
                int frames = 0;
                do
                {
                    Assert.Equal(0, PlayerOne.Stats.BulletHitsFor);
                    Assert.Equal(1f, p2.Health);
                    Fly(run, 1, p1, p2, Near, 0f);
                    frames++;
                }
                while (p2.IsInvulnerable && frames < 200);
                Assert.True(PlayerOne.Stats.BulletsFired > 0);
                Assert.InRange(frames, 114, 120);

                Fly(run, 20, p1, p2, Near, 0f);
                Keyboard.Release(Keys.B);
                Assert.True(PlayerOne.Stats.BulletHitsFor > 0);
                Assert.True(p2.Health < 1f);
            }
        }

        [Fact]
        public void GunsOverheatAndCoolOnRelease()
        {
            // Guns fire while held and heat at 0.2/s; above 0.9 they stop; released they cool at
            // 0.3/s and fire again once at 0.9 or below.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                ClearSky(play, p1);

                Keyboard.Press(Keys.B);
                run.Seconds(0.5);
                Assert.Equal(0.1f, p1.GunTemperature, 3);
                Assert.True(PlayerOne.Stats.BulletsFired > 0);

                // Skipped ahead to near the limit: past 0.9 the guns fall silent, hot up to 1.
                p1.GunTemperature = 0.85f;
                run.Seconds(0.3);
                int fired = PlayerOne.Stats.BulletsFired;
                run.Seconds(0.5);
                Assert.Equal(fired, PlayerOne.Stats.BulletsFired);
                Assert.Equal(1f, p1.GunTemperature);

                Keyboard.Release(Keys.B);
                run.Seconds(0.5);
                Assert.Equal(0.85f, p1.GunTemperature, 2);
                Assert.Equal(fired, PlayerOne.Stats.BulletsFired);

                Keyboard.Press(Keys.B);
                run.Frames(3);
                Keyboard.Release(Keys.B);
                Assert.True(PlayerOne.Stats.BulletsFired > fired);
            }
        }

        [Fact]
        public void BoundingPartsFollowTheirItemsAndTestPiecesAfterProximity()
        {
            // The game moves each part from model space every frame; parts meet only when both
            // their proximity spheres and a pair of their pieces meet.
            using (GameRunner run = new GameRunner())
            {
                PlayScreen play = StartAirWar(run, GameSpeed.Normal);
                AircraftInGame p1 = PlayerAircraft(play, ParticipantIndex.One);
                AircraftInGame enemy = Cpu(play, Teams.Axis, 0);
                ClearSky(play, p1, enemy);

                Keyboard.Press(Keys.B);
                run.Frames(1);
                Keyboard.Release(Keys.B);
                run.Frames(30);
                Bullet bullet = play.World.Entities.OfType<Bullet>().First(b => b.Owner == p1 && b.Used);

                // An aircraft reaches 4 from its centre, a bullet 0.3, wherever they have flown to.
                BoundingSphere aircraftSphere = p1.BoundingParts[0].ProximitySphereTransformed;
                AssertNear(p1.Position, aircraftSphere.Center);
                Assert.Equal(4f, aircraftSphere.Radius, 3);
                BoundingSphere bulletSphere = bullet.BoundingParts[0].ProximitySphereTransformed;
                AssertNear(Translation(bullet.WorldMatrix), bulletSphere.Center);
                Assert.Equal(0.3f, bulletSphere.Radius, 3);
                AssertNear(bulletSphere.Center, bullet.BoundingParts[0].BoundingSpheresTransformed[0].Center);

                // Moved beside the bullet, the enemy's parts meet it within 4.3 and not beyond.
                Matrix world = MovedTo(enemy.WorldMatrix, bulletSphere.Center + new Vector3(4.2f, 0, 0));
                enemy.BoundingParts.Transform(world, true);
                enemy.BoundingParts.Transform(world, true);
                AssertNear(Translation(world), enemy.BoundingParts[0].ProximitySphereTransformed.Center);
                Assert.True(bullet.BoundingParts.Intersects(enemy.BoundingParts));
                Assert.True(bullet.Collide(enemy));
                world = MovedTo(world, bulletSphere.Center + new Vector3(4.4f, 0, 0));
                enemy.BoundingParts.Transform(world, false);
                Assert.False(bullet.BoundingParts.Intersects(enemy.BoundingParts));
                Assert.False(enemy.BoundingParts.Intersects(bulletSphere));

                // A part whose proximity sphere reaches the bullet but whose piece does not...
                BoundingPart wide = Part(10f, new Vector3(-8f, 0, 0));
                wide.Transform(Matrix.CreateTranslation(bulletSphere.Center), true);
                Assert.False(wide.Intersects(bullet.BoundingParts[0]));
                Assert.False(wide.Intersects(bulletSphere));
                wide.Transform(Matrix.CreateTranslation(bulletSphere.Center + new Vector3(8.5f, 0, 0)), true);
                Assert.True(wide.Intersects(bullet.BoundingParts[0]));
                Assert.True(wide.Intersects(bulletSphere));

                // ...and one whose piece reaches it but whose proximity sphere does not.
                BoundingPart odd = Part(1f, new Vector3(5f, 0, 0));
                odd.Transform(Matrix.CreateTranslation(bulletSphere.Center - new Vector3(5f, 0, 0)), false);
                Assert.False(odd.Intersects(bullet.BoundingParts[0]));
                Assert.False(odd.Intersects(bulletSphere));
            }
        }

        /// <summary>Opens an Air War match the way the lobby does, with no goal, and waits for
        /// both teams of five.</summary>
        private static PlayScreen StartAirWar(GameRunner run, GameSpeed speed)
        {
            LoadingScreen.Load(GameRunner.Screens, (sender, e) => GameRunner.Screens.AddScreen(
                new PlayScreen(run.Game, MenuEnvironment.Sunny, 5, EndGameTypes.None, speed)),
                true, 0f, MenuEnvironment.Sunny);
            PlayScreen play = run.WaitFor<PlayScreen>();
            for (int frame = 0; frame < 20 && Aircraft(play).Count() < 10; frame++)
                run.Frames(1);
            Assert.Equal(10, Aircraft(play).Count());
            return play;
        }

        private static IEnumerable<AircraftInGame> Aircraft(PlayScreen play)
        {
            return play.World.Entities.OfType<AircraftInGame>();
        }

        private static AircraftInGame PlayerAircraft(PlayScreen play, ParticipantIndex index)
        {
            return Aircraft(play).Single(a => a.PlayerIndex == index);
        }

        private static AircraftInGame Cpu(PlayScreen play, Teams team, int index)
        {
            return Aircraft(play).Where(a => a.PlayerIndex == null && a.Team == team).ElementAt(index);
        }

        /// <summary>The first CPU enemy that can still be hit.</summary>
        private static AircraftInGame Target(PlayScreen play)
        {
            return Aircraft(play).First(a => a.PlayerIndex == null && a.Team == Teams.Axis &&
                a.AircraftState != AircraftState.Exploding && !a.IsInvulnerable);
        }

        /// <summary>CPU aircraft lose their pilot, so they fly straight and never fire; those not
        /// kept are parked far away. Player two's aircraft keeps its AI, since the screen reads
        /// its pilot every frame.</summary>
        private static void ClearSky(PlayScreen play, params AircraftInGame[] keep)
        {
            int parked = 0;
            foreach (AircraftInGame aircraft in Aircraft(play).ToList())
            {
                if (aircraft.PlayerIndex == null)
                    aircraft.Pilot = null;
                if (keep.Contains(aircraft))
                {
                    // Aircraft may bump into each other where they spawn before the sky is cleared.
                    aircraft.Health = 1f;
                    continue;
                }
                if (aircraft.PlayerIndex == ParticipantIndex.Two)
                    Place(aircraft, new Vector3(3000, 0, 16), 0f);
                else if (aircraft.PlayerIndex == null)
                    Place(aircraft, new Vector3(-3000 - 200 * parked++, 0, 16), 180f);
            }
        }

        private static void Place(AircraftInGame aircraft, Vector3 position, float heading)
        {
            aircraft.Position = position;
            aircraft.Angle = heading;
        }

        /// <summary>Runs frames with the shooter at the origin heading along +X and the target
        /// the given distance ahead, facing it unless another heading is given.</summary>
        private static void Fly(GameRunner run, int frames, AircraftInGame shooter, AircraftInGame target,
            float distance, float targetHeading = 180f)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                Place(shooter, new Vector3(0, 0, 16), 0f);
                Place(target, new Vector3(distance, 0, 16), targetHeading);
                run.Frames(1);
            }
        }

        private static void FlyUntil(GameRunner run, int maxFrames, AircraftInGame shooter,
            AircraftInGame target, float distance, Func<bool> done)
        {
            for (int frame = 0; frame < maxFrames && !done(); frame++)
                Fly(run, 1, shooter, target, distance);
        }

        /// <summary>Fires the guns for the given frames at the target ahead, then flies on 90 frames
        /// while the bullets land.</summary>
        private static void Burst(GameRunner run, int frames, AircraftInGame shooter, AircraftInGame target)
        {
            Keyboard.Press(Keys.B);
            Fly(run, frames, shooter, target, Near);
            Keyboard.Release(Keys.B);
            Fly(run, 90, shooter, target, Near);
        }

        /// <summary>Fires at enemies until the next award, and checks it came on the hit that
        /// reached the threshold.</summary>
        private static void EarnAward(GameRunner run, PlayScreen play, AircraftInGame p1, int threshold)
        {
            PlayerStats stats = PlayerOne.Stats;
            int level = stats.RocketAwardLevel;
            int start = stats.BulletHitsFor - stats.RocketProgress;
            int before = stats.BulletHitsFor;
            Keyboard.Press(Keys.B);
            for (int frame = 0; frame < 600 && stats.RocketAwardLevel == level; frame++)
            {
                before = stats.BulletHitsFor;
                Fly(run, 1, p1, Target(play), Near);
            }
            Keyboard.Release(Keys.B);
            Assert.Equal(level + 1, stats.RocketAwardLevel);
            Assert.InRange(threshold, before - start + 1, stats.BulletHitsFor - start);
            Assert.Equal(stats.BulletHitsFor - start - threshold, stats.RocketProgress);
        }

        /// <summary>A part with a proximity sphere at its origin and one piece of radius 1.</summary>
        private static BoundingPart Part(float proximityRadius, Vector3 piece)
        {
            return new BoundingPart(new BoundingSphere(Vector3.Zero, proximityRadius),
                new[] { new BoundingSphere(piece, 1f) }, Matrix.Identity, "part", Color.White);
        }

        private static Vector3 Translation(Matrix matrix)
        {
            return new Vector3(matrix.M41, matrix.M42, matrix.M43);
        }

        private static Matrix MovedTo(Matrix matrix, Vector3 position)
        {
            matrix.M41 = position.X;
            matrix.M42 = position.Y;
            matrix.M43 = position.Z;
            return matrix;
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 0.001f, expected + " != " + actual);
        }
    }
}
