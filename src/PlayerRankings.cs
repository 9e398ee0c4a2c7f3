/*
 * Keeps global and per-area leaderboards built from all players' data fetched from the server.
 * FetchPlayerRankings gets the player list, filters it and adds the local player. It then builds
 * new ranking lists over several frames before swapping them in and firing OnLeaderboardUpdate.
 * Each fetch, whether it succeeds or fails, schedules another one about 20 seconds later, which
 * Update starts. The lookup methods return 1-based ranks from the last completed build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYRIVO.GameShared;

public class PlayerRankings : SingletonBehaviour<PlayerRankings> {

    List<PlayerData> m_players;

    public List<RankingEntry> GlobalRankings {
        get { return m_rankedPlayers; }
    }

    public class RankingEntry {
        public BigInt EarningsPerSecond;
        public PlayerData Player;
    }



    /// <summary>
    /// Live lists read by the lookups. They are replaced only after a full rebuild, while the m_new
    /// lists below hold a build in progress.
    /// </summary>
    List<RankingEntry> m_rankedPlayers;
    Dictionary<int, List<RankingEntry>> m_areaRankings;

    List<RankingEntry> m_newRankedPlayers;
    Dictionary<int, List<RankingEntry>> m_newAreaRankings;

    /// <summary>
    /// False until the first successful fetch finishes.
    /// </summary>
    public bool Available {
        get {
            return m_rankedPlayers != null;
        }
    }

    /// <summary>
    /// Needs a completed build that includes areaCode, or the dictionary lookup throws. If the
    /// local player is not in the area list, the result is one past its end, e.g. 4 for three
    /// entries.
    /// </summary>
    public int GetPlayerRankingForArea(int areaCode) {

        int rank = 1;

        foreach (var a in m_areaRankings[areaCode]) {
            if (a.Player.UID == GameProgress.Current.UID) {
                return rank;
            }
            rank++;
        }

        return rank;
    }

    public int GetPlayerRanking() {
        return GetPlayerRanking(GameProgress.Current.UID);
    }

    /// <summary>
    /// Returns 999 when uid is not in the global list.
    /// </summary>
    public int GetPlayerRanking(string uid) {

        int rank = 1;

        foreach (var a in m_rankedPlayers) {
            if (a.Player.UID == uid) {
                return rank;
            }
            rank++;
        }

        return 999;
    }

    public void OnEnable() {
        GameProgress.Instance.AddInitializationCompleteListener(RefreshRankings);
    }

    /// <summary>
    /// The leaderboard request result is only logged; the rankings themselves come from the
    /// coroutine.
    /// </summary>
    public void RefreshRankings() {

        var req = new RequestLeaderboard ();
        GameClient.Instance.Submit<LeaderboardResponse> (gameObject, req,
            (error, response) => {
                if (error == GameRequestError.OK) {
                    Logging.Log("Global leaderboard entries: " + response.globalTop.Count);
                }
            }
        );

        StartCoroutine (FetchPlayerRankings (
            (bool status) => { 
            }
        ));
    }

    public IEnumerator FetchPlayerRankings(Action<bool> statusCallback) {

        bool requestComplete = false;
        bool requestFailed = false;

        var req = new RequestGetPlayers ();

        m_players = new List<PlayerData> ();

        GameClient.Instance.Submit<GetPlayersResponse> (gameObject, req,
            (error, response) => {
                
                if (error == GameRequestError.OK) {
                    m_players = new List<PlayerData> ();
                    foreach (var usr in response.users) {
                        PlayerData player = usr.playerData;
                        // Skips entries that lack player data, a name, businesses or markets. It
                        // also skips the server's copy of the local player, which is replaced
                        // below by GameProgress.Current so the local values are ranked.
                        if (player != null &&
                           player.Name != null && player.Name != string.Empty &&
                           player.Businesses != null &&
                           player.Markets != null && player.UID != GameProgress.Current.UID) {
                            m_players.Add (player);
                        }
                    }

                    m_players.Add( GameProgress.Current);
                } else {
                    // On error the current rankings are kept and only false is reported.
                    statusCallback(false);
                    requestFailed = true;
                }

                requestComplete = true;
            }
        );

        // Polls once per frame until the callback sets requestComplete.
        while (!requestComplete) {
            yield return new WaitForEndOfFrame ();
        }

        if (!requestFailed) {
            // Both sorts finish before the swap, so readers never see old global lists mixed with
            // new area lists.
            yield return StartCoroutine (SortGlobalRankings ());
            yield return StartCoroutine (SortAreaRankings ());
            m_areaRankings = m_newAreaRankings;
            m_rankedPlayers = m_newRankedPlayers;

            GameProgress.OnLeaderboardUpdate.Invoke();

            statusCallback (true);
        }
        // Also runs after a failure, so a failed fetch is retried about 20 seconds later.
        m_nextRankingRefresh = (SYRIVO.GameShared.TimeUtility.EpochSeconds () + 20L);
    }

    /// <summary>
    /// Orders the highest earnings first. Equal earnings compare as 0, and List.Sort is not stable,
    /// so the order of tied entries is not fixed.
    /// </summary>
    void SortRankingList(List<RankingEntry> rankings) {
        rankings.Sort (
            (RankingEntry a, RankingEntry b) => {
                if (a.EarningsPerSecond > b.EarningsPerSecond) {
                    return -1;
                } else if (a.EarningsPerSecond < b.EarningsPerSecond) {
                    return 1;
                }
                return 0;
            }
        );
    }

    /// <summary>
    /// Yields at every tenth player (i = 0, 10, 20...) to spread the work over frames. A player
    /// whose entry throws is logged and left out.
    /// </summary>
    IEnumerator SortGlobalRankings() {
        m_newRankedPlayers = new List<RankingEntry> ();
        int i = 0;
        foreach (var p in m_players) {
            try {
                RankingEntry r = new RankingEntry () {
                    EarningsPerSecond = p.Earnings,
                    Player = p
                };
                m_newRankedPlayers.Add (r);
            } catch (Exception) {
                Debug.LogWarning ("Bad player ranking entry for player " + p.Name + ": " + p.UID);
            }

            if (i % 10 == 0) {
                yield return new WaitForEndOfFrame ();
            }
            i++;
        }

        SortRankingList (m_newRankedPlayers);
    }

    /// <summary>
    /// Only players with data for this area are ranked in it.
    /// </summary>
    List<RankingEntry> SortAreaRankings(int areaCode) {
        var entries = new List<RankingEntry> ();
        foreach (var p in m_players) {
            var areaData = p.GetAreaData (areaCode);
            if (areaData != null) {
                RankingEntry r = new RankingEntry () {
                    EarningsPerSecond = areaData.Earnings,
                    Player = p
                };
                entries.Add (r);
            }
        }
        SortRankingList (entries);
        return entries;
    }

    /// <summary>
    /// Builds one list per configured area, one area per frame.
    /// </summary>
    IEnumerator SortAreaRankings() {
        m_newAreaRankings = new Dictionary<int, List<RankingEntry>> ();
        foreach (var a in GameData.Instance.Data.MarketConfiguration.Areas) {
            m_newAreaRankings [a.Code] = SortAreaRankings (a.Code);
            yield return new WaitForEndOfFrame ();
        }
    }

    /// <summary>
    /// Stores each owned market's current area rank in LastRanking; skipped until rankings are
    /// available.
    /// </summary>
    public void UpdateSavedAreaRankings() {
        if (PlayerRankings.Instance.Available) {
            foreach (var m in GameProgress.Instance.Player.Markets) {
                m.LastRanking = GetPlayerRankingForArea (m.Code);
            }
        }
    }

    long m_nextRankingRefresh;

    public void Update() {
        // Clearing the time first keeps Update from starting more fetches while this one runs; the
        // fetch sets the next time when it is done.
        if (m_nextRankingRefresh > 0 && TimeUtility.EpochSeconds () > m_nextRankingRefresh) {
            m_nextRankingRefresh = 0;
            StartCoroutine (FetchPlayerRankings (
                (bool status) => { 
                    // Do nothing for now.
                }
            ));
        }
    }
}
