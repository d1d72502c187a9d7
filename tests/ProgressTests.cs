/*
 * Drives the game's counters through fuel and coin changes and restarts, then checks the daily
 * tasks, the week's missions and one achievement held in ProgressCokies against the loaded
 * configs. Fuel is changed with GlobalGame.Instance.SetFuel. Adding fuel leaves the used counters
 * at zero, and only spent amounts count. Restart shows what a reload keeps and what a new day
 * clears. The test that changes the time zone puts it back in a finally block.
 */
using System;
using System.Linq;
using Xunit;

// Daily tasks and week missions as ProgressCokies keeps them from the configs.
public class ProgressTests : GameTest
{
    [Fact]
    public void DailyTaskCountsSpentFuelUntilDone()
    {
        // Single throws unless the daily config holds exactly one fuel-used task, and its
        // needCount is the goal.
        int need = ConfigLoader.DailyTasks.tasks.Single(t => t.type == SCRDailyTasks.eTypeTask.FuelUsed).needCount;
        GlobalGame.Instance.SetFuel(need, "test", "test");
        Assert.Equal(0, ProgressCokies.Daily.fuelUsed.count);

        // 1 - need spends one short of the goal: with need 10 this is -9, so nine are counted and
        // there is nothing to claim yet.
        GlobalGame.Instance.SetFuel(1 - need, "test", "test");
        Assert.False(ProgressCokies.Daily.HasClaimTask());
        // The last unit reaches the goal, 9 + 1 = 10, so the count equals need and the task
        // becomes claimable.
        GlobalGame.Instance.SetFuel(-1, "test", "test");
        Assert.Equal(need, ProgressCokies.Daily.CurrentCount(SCRDailyTasks.eTypeTask.FuelUsed).count);
        Assert.True(ProgressCokies.Daily.HasClaimTask());

        // Marking the task claimed takes it out of HasClaimTask, but one claimed task does not
        // make AllTasksClaimed true.
        ProgressCokies.Daily.fuelUsed.claimed = true;
        Assert.False(ProgressCokies.Daily.HasClaimTask());
        Assert.False(ProgressCokies.Daily.AllTasksClaimed());
    }

    [Fact]
    public void DailyTasksStartAfreshOnANewDayByWonLevels()
    {
        // a task that opens after some won levels is hidden at first
        Assert.True(ProgressCokies.Daily.fuelUsed.showed);
        Assert.False(ProgressCokies.Daily.launchedRockets.showed);
        GlobalGame.Instance.SetFuel(-3, "test", "test");
        foreach (int id in new[] { 0, 1 }) ProgressCokies.levels.GetLevelByID(id).won = true;

        Restart();
        Assert.Equal(3, ProgressCokies.Daily.fuelUsed.count);

        // A begin date of yesterday makes the next restart a new day. The counters go back to zero
        // and visibility is set again from the two won levels, which show launchedRockets but not
        // yet motorcyclesKilled.
        ProgressCokies.Daily.beginDate = DateTime.Today.AddDays(-1);
        Restart();
        Assert.Equal(0, ProgressCokies.Daily.fuelUsed.count);
        Assert.True(ProgressCokies.Daily.launchedRockets.showed);
        Assert.False(ProgressCokies.Daily.motorcyclesKilled.showed);
    }

    [Fact]
    public void WeekMissionCountsTowardsTheDaysTarget()
    {
        ProgressCokies.GameMission week = ProgressCokies.gamesMission;
        // The week config must have a day with a fuel-used mission, since FindIndex gives -1
        // otherwise and days[day] below throws.
        int day = ConfigLoader.WeekMission.days.FindIndex(d => d.missions.Exists(m => m.typeTask == SCRDailyMission.eTypeTask.FuelUsed));
        week.dayTask = day;
        SCRDailyMission.DailyMission fuelMission = ConfigLoader.WeekMission.days[day].missions.Single(m => m.typeTask == SCRDailyMission.eTypeTask.FuelUsed);
        Assert.False(week.HasCompliteGameMission);

        // Adding the goal's amount counts nothing, and spending it back brings MyValues exactly to
        // needValue[0].
        GlobalGame.Instance.SetFuel(fuelMission.needValue[0], "test", "test");
        GlobalGame.Instance.SetFuel(-fuelMission.needValue[0], "test", "test");
        Assert.Equal(fuelMission.needValue[0], week.GetMission(SCRDailyMission.eTypeTask.FuelUsed).MyValues);
        // HasCompliteGameMission is true for a reached goal that is not yet marked complete.
        // Marking every mission of the day complete turns it false and AllMissionComplite true.
        Assert.True(week.HasCompliteGameMission);
        Assert.False(week.AllMissionComplite);

        foreach (var m in ConfigLoader.WeekMission.days[day].missions) week.GetMission(m.typeTask).isComplete = true;
        Assert.False(week.HasCompliteGameMission);
        Assert.True(week.AllMissionComplite);

        // the next day starts with nothing done; after the last day the week starts again
        week.dayTask = ConfigLoader.WeekMission.days.Count - 1;
        // From the last day and the last reward index, Refresh wraps dayTask to 0 and sets
        // daydailyreward two below where it was: with 7 rewards, 6 becomes 4.
        week.daydailyreward = ConfigLoader.DailyRewardNew.listRewards.Count - 1;
        week.Refresh();
        Assert.Equal(0, week.dayTask);
        Assert.Equal(ConfigLoader.DailyRewardNew.listRewards.Count - 3, week.daydailyreward);
        Assert.Empty(week.AllGameMission);
        Assert.False(week.AllMissionComplite);
    }

    [Fact]
    public void DailyTasksStartAfreshByTheLocalDayWestOfUtc()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        // Etc/GMT+5 is five hours west of UTC, because the sign in these zone names is inverted.
        // ClearCachedData makes TimeZoneInfo.Local read the new TZ.
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT+5");
        TimeZoneInfo.ClearCachedData();
        try
        {
            GlobalGame.Instance.SetFuel(-3, "test", "test");
            // In this zone a begin date 23 hours back is expected to keep the spent fuel through
            // the restart.
            ProgressCokies.Daily.beginDate = DateTime.Now.AddHours(-23);
            Restart();
            Assert.Equal(3, ProgressCokies.Daily.fuelUsed.count);
        }
        finally
        {
            // Sets the old TZ back, where a null value removes the variable, and clears the cache
            // again so later tests get their own zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void AnAchievementIsListedAndDoneAtItsCountAfterARestart()
    {
        Assert.Contains(ProgressCokies.achivs.Magnat, MANAchievementsManager.Instance.achievements);
        // The three amounts total 10000 across a restart. 9000 and 999 leave Magnat off and the
        // last coin turns it on, so the amount counted before the restart is kept.
        ProgressCokies.shop.SetMoney(9000, "test", "test");
        Assert.False(ProgressCokies.achivs.Magnat.activated);
        Restart();
        ProgressCokies.shop.SetMoney(999, "test", "test");
        Assert.False(ProgressCokies.achivs.Magnat.activated);
        ProgressCokies.shop.SetMoney(1, "test", "test");
        Assert.True(ProgressCokies.achivs.Magnat.activated);
    }
}
