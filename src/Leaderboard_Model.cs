/*
 * Fetches PlayFab leaderboards and turns them into row models, keeping a short-lived cache keyed
 * by statistic name. GetLeaderboard first checks the cache. On a miss it requests the top entries
 * and builds rows with 1-based positions, marking the current player's row. If the player is
 * absent from that list, it makes a second request around the player and may append that entry.
 * The result is cached and passed to the success callback. Any request error calls the fail
 * callback and caches nothing. Both the cache and its validity rules are shared by all Leaderboard
 * instances.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

/// <summary>
/// PlayfabID records which account fetched the data, so a cached result is not reused for another
/// account.
/// </summary>
public class LeaderboardModel
{
    public string Name;                                 // Leaderboard ID
    public string PlayfabID;
    public DateTime LastRefreshTime;
    public List<LeaderboardItemModel> Places;

    public LeaderboardModel()
    {
    }
}

public class Leaderboard
{
    /// <summary>
    /// A cached leaderboard is served for less than 90 seconds after it was fetched.
    /// </summary>
    private const float CACHE_TIME_SECONDS = 90;

    /// <summary>
    /// Static and shared across instances. It is created by the first constructor call, and later
    /// instances reuse it.
    /// </summary>
    private static Dictionary<string, LeaderboardModel> leaderboards;

    public Leaderboard()
    {
        if (leaderboards == null)
        {
            leaderboards = new Dictionary<string, LeaderboardModel>();
        }
    }
    
    /// <summary>
    /// Success may be called synchronously on a cache hit or later from a PlayFab callback, and at
    /// most once per call. On failure only _onFail runs.
    /// </summary>
    public void GetLeaderboard(string _statisticName, Action<LeaderboardModel> _onGetLeaderboardSuccess, Callbacks.EmptyCallback _onFail)
    {
        // Captured once, so both PlayFab callbacks compare entries and stamp the model with the id
        // that was current when the call began.
        string currentPlayerPlayfabId = AccountManager.PlayFabId;

        // On a cache hit the cached model is returned before any request is made.
        if(IsCacheValid(_statisticName, AccountManager.PlayFabId))
        {
            _onGetLeaderboardSuccess.Invoke(leaderboards[_statisticName]);
            return;
        }

        PlayfabWrapper.GetLeaderboardRequest(_statisticName, 
            new Callbacks.GetLeaderboardResultCallback(
                                        (GetLeaderboardResult result) =>
                                        {
                                            bool validPlayerPlace = false;
                                            List<LeaderboardItemModel> places = new List<LeaderboardItemModel>();
                                            for (int i = 0; i < result.Leaderboard.Count; i++)
                                            {
                                                PlayerLeaderboardEntry entry = result.Leaderboard[i];
                                                // PlayFab positions start at 0; they are shifted so
                                                // the top entry shows as 1.
                                                LeaderboardItemModel leaderboardItem = new LeaderboardItemModel()
                                                {
                                                    Name = entry.DisplayName,
                                                    Position = entry.Position + 1,
                                                    Score = entry.StatValue,
                                                };
                                                // The row directly above the player loses its
                                                // separator line, so no line is drawn next to the
                                                // highlighted row.
                                                if(entry.PlayFabId == currentPlayerPlayfabId)
                                                {
                                                    validPlayerPlace = true;
                                                    leaderboardItem.IsCurrentPlayer = true;
                                                    if(i > 0)
                                                    {
                                                        places[i - 1].ShowLine = false;
                                                    }
                                                }
                                                places.Add(leaderboardItem);
                                            }

                                            LeaderboardModel leaderboardModel = new LeaderboardModel()
                                            {
                                                LastRefreshTime = DateTime.UtcNow,
                                                Name = _statisticName,
                                                PlayfabID = currentPlayerPlayfabId,
                                                Places = places
                                            };
                                            // The list is final if the player was found, the board
                                            // is empty, or there is no player id; no second
                                            // request is made in those cases.
                                            if (validPlayerPlace || result.Leaderboard.Count == 0 || AccountManager.PlayFabId == string.Empty)
                                            {
                                                //Hide Line For last item
                                                if(places.Count > 0)
                                                {
                                                    // The last row never shows a separator line.
                                                    places[places.Count - 1].ShowLine = false;
                                                }

                                                AddToCacheLeaderboardModel(leaderboardModel);
                                                _onGetLeaderboardSuccess.Invoke(leaderboardModel);
                                                return;
                                            }

                                            // Reached only when the top list is non-empty and
                                            // lacks the player, so places has at least one item
                                            // below.
                                            PlayfabWrapper.GetLeaderboardAroundPlayer(_statisticName, currentPlayerPlayfabId,
                                                                                    new Callbacks.GetLeaderboardAroundPlayerResultCallback(
                                                                                            (GetLeaderboardAroundPlayerResult aroundResult) =>
                                                                                            {
                                                                                                // Only a single-entry answer is used; any other
                                                                                                // count caches the top list as it is.
                                                                                                if(aroundResult.Leaderboard.Count == 1)
                                                                                                {
                                                                                                    PlayerLeaderboardEntry entry = aroundResult.Leaderboard[0];
                                                                                                    LeaderboardItemModel leaderboardItem = new LeaderboardItemModel()
                                                                                                    {
                                                                                                        Name = entry.DisplayName,
                                                                                                        Position = entry.Position + 1,
                                                                                                        Score = entry.StatValue,
                                                                                                        ShowLine = true
                                                                                                    };
                                                                                                    if (entry.PlayFabId == currentPlayerPlayfabId)
                                                                                                    {
                                                                                                        leaderboardItem.IsCurrentPlayer = true;
                                                                                                    }
                                                                                                    // The player's entry is appended only with a
                                                                                                    // positive score. The previous last row then loses
                                                                                                    // its line, and the appended row keeps its line.
                                                                                                    if (entry.StatValue > 0)
                                                                                                    {
                                                                                                        //Hide Line For last item
                                                                                                        places[places.Count - 1].ShowLine = false;

                                                                                                        places.Add(leaderboardItem);
                                                                                                    }
                                                                                                }
                                                                                                // The result is cached whether or not an entry was
                                                                                                // appended.
                                                                                                AddToCacheLeaderboardModel(leaderboardModel);
                                                                                                _onGetLeaderboardSuccess.Invoke(leaderboardModel);
                                                                                            },
                                                                                            new Callbacks.PlayFabErrorCallback(
                                                                                                    (PlayFabError arroundError) =>
                                                                                                    {
                                                                                                        // An error here drops the already-built top list;
                                                                                                        // nothing is cached.
                                                                                                        _onFail.Invoke();
                                                                                                    }
                                                                                            )
                                                                                    )
                                                                                );
                                        },
                                        new Callbacks.PlayFabErrorCallback(
                                                (PlayFabError error) => 
                                                {
                                                    _onFail.Invoke();
                                                }
                                           )
                                )
                    );
    }

    /// <summary>
    /// Clears the shared cache for every Leaderboard instance.
    /// </summary>
    public void ResetCache()
    {
        leaderboards.Clear();
    }

    /// <summary>
    /// Replaces any existing entry with the same name instead of adding a duplicate key.
    /// </summary>
    private void AddToCacheLeaderboardModel(LeaderboardModel _leaderboardModel)
    {
        if (leaderboards.ContainsKey(_leaderboardModel.Name))
        {
            leaderboards[_leaderboardModel.Name] = _leaderboardModel;
        }
        else
        {
            leaderboards.Add(_leaderboardModel.Name, _leaderboardModel);
        }
    }

    /// <summary>
    /// Valid only if the entry exists, is non-null, belongs to the same PlayFab id, was fetched on
    /// the same UTC day of the year, and is younger than CACHE_TIME_SECONDS.
    /// </summary>
    private bool IsCacheValid(string _statisticName, string _playfabID)
    {
        if (leaderboards.ContainsKey(_statisticName))
        {
            LeaderboardModel leaderboardModel = leaderboards[_statisticName];

            //check result is not null
            if(leaderboardModel == null)
            {
                return false;
            }

            //check Owner the same all time
            if(leaderboardModel.PlayfabID != _playfabID)
            {
                return false;
            }

            //check new Day for Daily Leaderboard
            if (DateTime.UtcNow.DayOfYear != leaderboardModel.LastRefreshTime.DayOfYear)
            {
                return false;
            }

            // cache is valid if Refresh Time less then cache time
            if ((DateTime.UtcNow - leaderboardModel.LastRefreshTime).TotalSeconds < CACHE_TIME_SECONDS)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the enum member names, so renaming a member changes the statistic name requested.
    /// </summary>
    public static string GetLeaderboardName(LeaderboardTabEnum _leaderboardTabEnum, LeaderboardType _leaderboardType)
    {
        return string.Format("{0}_{1}", _leaderboardTabEnum.ToString(), _leaderboardType.ToString());
    }
}
