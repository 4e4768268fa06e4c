/*
 * Per-player scorekeeping: read-only counters for score, shots, hits, team damage, rocket
 * progress, award level, kills, deaths and suicides, plus a float accuracy. Through this
 * interface, counters change only through the Add and Reset methods. Each Add method returns an
 * int, AddScore takes the award amount, and AddDeath takes whether the death was a suicide.
 */
#region Using Statements
#endregion

namespace Legends
{
    #region IStats interface

    public interface IStats
    {
        int Score { get; }
        int BulletsFired { get; }
        int RocketsFired { get; }
        int BulletHitsFor { get; }
        int BulletHitsAgainst { get; }
        int TeamDamage { get; }
        int RocketProgress { get; }
        int RocketAwardLevel { get; }
        int Kills { get; }
        int Deaths { get; }
        int Suicides { get; }
        float Accuracy { get; }

        void Reset();
        void ResetRocketProgress();
        void ResetRocketAwardLevel();

        int AddScore(int award);
        int AddBulletsFired();
        int AddRocketsFired();
        int AddBulletHitsFor();
        int AddBulletHitsAgainst();
        int AddTeamDamage();
        int AddRocketProgress();
        int AddRocketAwardLevel();
        int AddKill();
        int AddDeath(bool isSuicide);
    }
    #endregion
}
