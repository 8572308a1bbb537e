/*
 * Holds GPScore entries keyed by int in three separate maps for the all-time, week and today
 * spans, each created empty.
 */
using System.Collections.Generic;

public class GPScoreCollection
{
    public System.Collections.Generic.Dictionary<int, GPScore> AllTimeScores = new System.Collections.Generic.Dictionary<int, GPScore>();
    public System.Collections.Generic.Dictionary<int, GPScore> WeekScores = new System.Collections.Generic.Dictionary<int, GPScore>();
    public System.Collections.Generic.Dictionary<int, GPScore> TodayScores = new System.Collections.Generic.Dictionary<int, GPScore>();
}
