using UnityEngine;
using System;
public static class MyRandom
{
    public static int getRandomSeed ()
    {
        var now = DateTime.Now;
        // Mixes clock fields into a varied seed; the sum of hour, minute and second can collide,
        // so distinct values are not guaranteed.
        return (now.Year - 2016 + now.Millisecond)*1000000 + now.DayOfYear*1000 + now.Hour + now.Minute + now.Second;
    }

    /// <summary>
    /// Returns an 8 digit number in the form "20160531" days back is the number of days back to return the seed for. 
    /// 0 (default) is today's seed.
    /// </summary>
    public static int getDailySeed (int backDay = 0)
    {
        // Uses local time, so the seed changes at local midnight, not UTC.
        return int.Parse(DateTime.Now.AddDays(-1 * backDay).ToString("yyyyMMdd"));
    }

    /// <summary>
    /// Returns a seed built from the year (times 10000, plus 10000000) and the week of year.
    /// weeks back is the number of weeks back to return the seed for. 0 (default) is today's seed.
    /// </summary>
    public static int getWeeklySeed (int backWeek = 0)
    {
        int weekNum = getWeekNumber(backWeek);
        // Example: week 5 of 2024 gives 20240000 + 10000000 + 5 = 30240005.
        return int.Parse(System.Globalization.ISOWeek.GetYear(DateTime.Now.AddDays(-7 * backWeek)) + "0000") + 10000000 + weekNum;
    }

    public static int getWeekNumber (int backWeek = 0)
    {
        // ISO weeks: they start Monday and week 1 is the first with four days in the new year; a
        // week that spans New Year keeps one number and one year (ISOWeek.GetYear) for all its days.
        return System.Globalization.ISOWeek.GetWeekOfYear(DateTime.Now.AddDays(-7 * backWeek));
    }

    public static string getWeekTitle (int backWeek = 0)
    {
        int weekNum     = getWeekNumber(backWeek);

        return System.Globalization.ISOWeek.GetYear(DateTime.Now.AddDays(-7 * backWeek)) + " - Week " + weekNum;
    }

    public static string getDayTitle(int backDay = 0)
    {
        return DateTime.Now.AddDays(-1 * backDay).ToString("dddd, d MMM yyyy");
    }

    /// <summary>
    /// Returns the hashtag for the RBChess community day challenge for the given seed
    /// 
    /// </summary>
    public static string getDayHashtag(int forSeed)
    {
        string toReturn = "#rbchess";
        int backDay = 0;
        // Looks seven days back for the matching seed; if none matches, today's date is used.
        for (int i = 0; i < 7; i++)
        {
            if (MyRandom.getDailySeed(i) == forSeed) { backDay = i; break; }
        }

        toReturn += DateTime.Now.AddDays(-1 * backDay).ToString("yyyyMMdd");
        return toReturn;
    }

    /// <summary>
    /// Returns the hashtag for the RBChess community weekly challenge for the given seed
    /// </summary>
    public static string getWeekHashtag(int forSeed)
    {
        string toReturn = "#rbchess";
        int backWeek = 0;
        for (int i = 0; i < 7; i++)
        {
            if (MyRandom.getWeeklySeed(i) == forSeed) { backWeek = i; break; }
        }
        int weekNum = getWeekNumber(backWeek);

        // The week number is not zero-padded, so week 5 and week 50 hashtags differ only in
        // length.
        toReturn += System.Globalization.ISOWeek.GetYear(DateTime.Now.AddDays(-7 * backWeek)) + weekNum;
        return toReturn;
    }
}
