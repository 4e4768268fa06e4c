/*
 * Keeps running tallies for one player (score, shots, hits, team damage, kills, deaths, suicides
 * and rocket progress), changed only through the Add and Reset methods; most Add methods return
 * the new count or total. AddScore also builds a recent-score total and sets its relevance to 1.
 * Update lowers that relevance to zero over Constants.LastScoreDisplaySeconds and clears the
 * recent total when it reaches zero, while later awards in the meantime add to it. The ratio
 * properties return 0 instead of dividing by zero.
 */
using Microsoft.Xna.Framework;

namespace Legends
{
    public class PlayerStats : IStats
    {
        #region Fields

        private int _bulletHitsAgainst;
        private int _teamDamage;
        private int _bulletHitsFor;
        private int _bulletsFired;
        private int _rocketsFired;
        private int _rocketProgress;
        /// <summary>
        /// Starts at 1, the same value ResetRocketAwardLevel restores.
        /// </summary>
        private int _rocketAwardLevel = 1;

        private int _deaths;
        private int _kills;
        private int _score;
        private int _suicides;

        private int _lastScore = 0;
        /// <summary>
        /// Fraction, from 1 down to 0, of the recent-score window still left. It reaches exactly 0
        /// only through Update's clamp or Reset.
        /// </summary>
        private float _lastScoreRelevance = 1;

        #endregion

        #region public int Score {get;}

        /// <summary>
        /// Lowers relevance in proportion to frame time. If LastScoreDisplaySeconds were 2, a
        /// 0.5-second frame would remove 0.25, so four such frames would empty it. Any overshoot
        /// below zero is clamped to 0, and the recent score is cleared at that moment.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (_lastScoreRelevance > 0)
            {
                _lastScoreRelevance -= (float)gameTime.ElapsedGameTime.TotalSeconds /
                    Constants.LastScoreDisplaySeconds;

                if (_lastScoreRelevance <= 0)
                {
                    _lastScoreRelevance = 0;
                    _lastScore = 0;
                }
            }
        }

        public int Score
        {
            get { return _score; }
        }

        #endregion

        #region public int BulletsFired {get;}

        public int BulletsFired
        {
            get { return _bulletsFired; }
        }

        #endregion

        #region public int RocketsFired {get;}

        public int RocketsFired
        {
            get { return _rocketsFired; }
        }

        #endregion

        #region public int BulletHitsFor {get;}

        public int BulletHitsFor
        {
            get { return _bulletHitsFor; }
        }

        #endregion

        #region public int BulletHitsAgainst {get;}

        public int BulletHitsAgainst
        {
            get { return _bulletHitsAgainst; }
        }

        #endregion

        #region public int TeamDamage {get;}

        public int TeamDamage
        {
            get { return _teamDamage; }
        }

        #endregion

        #region public int RocketProgress {get;}

        public int RocketProgress
        {
            get { return _rocketProgress; }
        }

        #endregion

        #region public int RocketAwardLevel {get;}

        public int RocketAwardLevel
        {
            get { return _rocketAwardLevel; }
        }

        #endregion

        #region public int Kills {get;}

        public int Kills
        {
            get { return _kills; }
        }

        #endregion

        #region public int Deaths {get;}

        public int Deaths
        {
            get { return _deaths; }
        }

        #endregion

        #region public int Suicides {get;}

        public int Suicides
        {
            get { return _suicides; }
        }

        #endregion

        #region public int LastScore {get;}

        public int LastScore
        {
            get { return _lastScore; }
        }

        #endregion

        #region public float LastScoreRelevance {get:

        public float LastScoreRelevance
        {
            get { return _lastScoreRelevance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns every counter to its starting state. Recent score and relevance both go to 0,
        /// progress to 0, and the award level back to 1.
        /// </summary>
        public void Reset()
        {
            _score = 0;
            _bulletsFired = 0;
            _rocketsFired = 0;
            _bulletHitsFor = 0;
            _bulletHitsAgainst = 0;
            _teamDamage = 0;
            _kills = 0;
            _deaths = 0;
            _suicides = 0;
            _lastScore = 0;
            _lastScoreRelevance = 0;

            ResetRocketProgress();
            ResetRocketAwardLevel();
        }

        public void ResetRocketProgress()
        {
            _rocketProgress = 0;
        }

        public void ResetRocketAwardLevel()
        {
            _rocketAwardLevel = 1;
        }

        /// <summary>
        /// Adds the award to both the total and the recent score and refreshes relevance. Awards of
        /// 50 and then 25 inside one window give LastScore 75 with relevance back at 1. The total
        /// is what gets returned.
        /// </summary>
        public int AddScore(int award)
        {
            _score += award;
            _lastScore += award;
            _lastScoreRelevance = 1;
            return _score;
        }

        public int AddBulletsFired()
        {
            _bulletsFired++;
            return _bulletsFired;
        }

        public int AddRocketsFired()
        {
            _rocketsFired++;
            return _rocketsFired;
        }

        public int AddBulletHitsFor()
        {
            _bulletHitsFor++;
            return _bulletHitsFor;
        }

        public int AddTeamDamage()
        {
            _teamDamage++;
            return _teamDamage;
        }

        public int AddBulletHitsAgainst()
        {
            _bulletHitsAgainst++;
            return _bulletHitsAgainst;
        }

        /// <summary>
        /// Rocket progress and award level are separate counters. Each can be reset on its own,
        /// without touching the other or the rest of the stats.
        /// </summary>
        public int AddRocketProgress()
        {
            _rocketProgress++;
            return _rocketProgress;
        }

        public int AddRocketAwardLevel()
        {
            _rocketAwardLevel++;
            return _rocketAwardLevel;
        }

        public int AddKill()
        {
            _kills++;
            return _kills;
        }

        /// <summary>
        /// A suicide counts as both a death and a suicide, so Deaths always includes Suicides.
        /// </summary>
        public int AddDeath(bool isSuicide)
        {
            _deaths++;
            if (isSuicide)
                _suicides++;

            return _deaths;
        }

        #endregion

        /// <summary>
        /// Returns the accuracy, as the ratio of hits to shots taken.
        /// </summary>
        public float Accuracy
        {
            get
            {
                // Divides bullet hits by bullets plus rockets. Ten bullets, two rockets and six
                // bullet hits give 6 / 12 = 0.5.
                int shotsTaken = _bulletsFired + _rocketsFired;
                if (shotsTaken == 0)
                {
                    return 0;
                }
                else
                {
                    return (float)_bulletHitsFor / (float)shotsTaken;
                }
            }
        }

        /// <summary>
        /// Returns the kill death ratio.
        /// </summary>
        public float KillDeathRatio
        {
            get
            {
                // Zero deaths gives 0 even when there are kills. Six kills and four deaths give
                // 1.5.
                if (_deaths == 0)
                    return 0;
                return (float)_kills / _deaths;
            }
        }

        /// <summary>
        /// Returns the suicides per death ratio.
        /// </summary>
        public float SuicidesPerDeath
        {
            get
            {
                // With zero deaths the result is 0. One suicide among four deaths gives 0.25.
                if (_deaths == 0)
                    return 0;
                return (float)_suicides / _deaths;
            }
        }
    }
}
