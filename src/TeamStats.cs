/*
 * Accumulates a team's match counters (score, shots, hits, damage, kills, deaths, suicides and
 * rocket progress) and derives ratios from them. Each counter is read-only from outside. It
 * changes only through its Add method, which increments it (or adds the award, for score) and
 * returns the new total, or through the Reset methods. The ratio properties return 0 instead of
 * dividing by zero.
 */
using Legends.Common;


namespace Legends
{
    public class TeamStats : IStats
    {

        private int _bulletHitsAgainst;
        private int _bulletHitsFor;
        private int _teamDamage;
        
        
        private int _bulletsFired;
        private int _rocketsFired;
        private int _rocketProgress;
        /// <summary>
        /// The award level starts at 1, not 0, and ResetRocketAwardLevel restores 1.
        /// </summary>
        private int _rocketAwardLevel = 1;
        
        private int _deaths;
        private int _kills;
        private int _score;
        private int _suicides;
        

        public TeamStats()
        {
        }

        #region Properties

        public int Score
        {
            get { return _score; }
        }

        public int BulletsFired
        {
            get { return _bulletsFired; }
        }

        public int RocketsFired
        {
            get { return _rocketsFired; }
        }

        public int BulletHitsFor
        {
            get { return _bulletHitsFor; }
        }

        public int BulletHitsAgainst
        {
            get { return _bulletHitsAgainst; }
        }

        public int TeamDamage
        {
            get { return _teamDamage; }
        }

        public int RocketProgress
        {
            get { return _rocketProgress; }
        }

        public int RocketAwardLevel
        {
            get { return _rocketAwardLevel; }
        }

        public int Kills
        {
            get { return _kills; }
        }

        public int Deaths
        {
            get { return _deaths; }
        }

        public int Suicides
        {
            get { return _suicides; }
        }



        #endregion


        /// <summary>
        /// Returns every counter to its starting value, with the award level going back to 1.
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
        /// The award is added as given, so a negative award lowers the score.
        /// </summary>
        public int AddScore(int award)
        {
            _score += award;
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

        public int AddBulletHitsAgainst()
        {
            _bulletHitsAgainst++;
            return _bulletHitsAgainst;
        }

        public int AddTeamDamage()
        {
            _teamDamage++;
            return _teamDamage;
        }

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
        /// Every suicide is also counted as a death, so suicides never exceed deaths.
        /// </summary>
        public int AddDeath(bool isSuicide)

        {
            _deaths++;

            if (isSuicide)
            {
                _suicides++;
            }
            
            return _deaths;

        }

        // ================================================================================
        #region Statistical Calculations






        public float Accuracy
        {
            get
            {
                // Both bullets and rockets count as shots, but only bullet hits count as hits.
                // Example: 30 bullets, 10 rockets and 12 bullet hits give 12 / 40 = 0.3.
                int shotsFired = _bulletsFired + _rocketsFired;
                if (shotsFired == 0)
                {
                    // With no shots this returns 0 rather than the NaN that 0/0 float division
                    // would produce.
                    return 0;
                }

                return (float)_bulletHitsFor / shotsFired;
            }
        }

        /// <summary>
        /// kills / deaths
        /// </summary>
        public float KillDeathRatio
        {
            get
            {
                // With no deaths the ratio is 0, even if the team has kills.
                if (_deaths == 0)
                {
                    return 0;
                }

                // For example, 6 kills and 4 deaths gives 1.5.
                return (float)_kills / _deaths;
            }

        }

        public float SuicidesPerDeath
        {
            get
            {
                if (_deaths == 0)
                {
                    return 0;
                }

                // Example: 1 suicide in 4 deaths gives 0.25. The value stays between 0 and 1.
                return (float)_suicides / _deaths;
            }
        }


        #endregion







        
    }
}
