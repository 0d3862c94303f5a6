// Stand-in for the GameSparks cloud (the game's server scripts are not here): an in-process server that
// answers LogEventRequests from what was sent. An event carrying a numeric "score" records it (best per
// player) on the board named by its "leaderboard" attribute, else on the event key; an event whose key
// contains "Leaderboard" answers that board (its "leaderboard" attribute, else the board scored last) in the
// weekly shape the rank screen reads; any other event answers the error {"eventKey": "INVALID"}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public static class LocalServer
    {
        private sealed class Entry { public string userId, userName; public long score; }

        private static readonly Dictionary<string, Dictionary<string, Entry>> boards = new Dictionary<string, Dictionary<string, Entry>>();
        private static string lastBoard;

        /// <summary>The signed-in player: the one whose scores are recorded and who "scoreExist" refers to.</summary>
        private const string PlayerId = "local-player";

        static LocalServer()
        {
            Engine.OnReset += () => { boards.Clear(); lastBoard = null; };
        }

        internal static GSData LogEvent(string eventKey, GSData attributes)
        {
            GSData script;
            if (attributes.GetLong("score") is long score) script = Record(attributes.GetString("leaderboard") ?? eventKey, attributes, score);
            else if (eventKey != null && eventKey.IndexOf("Leaderboard", StringComparison.OrdinalIgnoreCase) >= 0)
                script = Board(attributes.GetString("leaderboard") ?? lastBoard);
            else
                return Obj("@class", ".LogEventResponse", "error", Obj("eventKey", "INVALID"));
            return Obj("@class", ".LogEventResponse", "scriptData", script);
        }

        private static GSData Record(string board, GSData attributes, long score)
        {
            if (!boards.TryGetValue(board, out var entries)) boards[board] = entries = new Dictionary<string, Entry>();
            string id = attributes.GetString("userId") ?? PlayerId;
            if (!entries.TryGetValue(id, out var e)) entries[id] = e = new Entry { userId = id, score = long.MinValue };
            e.userName = attributes.GetString("userName") ?? e.userName ?? "";
            e.score = Math.Max(e.score, score);
            lastBoard = board;
            return Obj("score", e.score, "rank", (long)Ranked(board).FindIndex(x => x.userId == id) + 1);
        }

        private static List<Entry> Ranked(string board) =>
            board != null && boards.TryGetValue(board, out var entries) ? entries.Values.OrderByDescending(x => x.score).ToList() : new List<Entry>();

        private static GSData Board(string board)
        {
            var ranked = Ranked(board);
            List<object> Rows(int from, int to) => ranked.Select((x, i) => (object)Obj("rank", (long)i + 1, "userId", x.userId, "userName", x.userName, "score", x.score))
                .Where((x, i) => i + 1 >= from && i + 1 <= to).ToList();
            int mine = ranked.FindIndex(x => x.userId == PlayerId) + 1;
            // The board runs by the ISO week: its number, and its end (next Monday 00:00 UTC) in JavaScript ms.
            var now = DateTime.UtcNow;
            int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            var end = now.Date.AddDays(days == 0 ? 7 : days);
            var data = mine > 0
                ? Obj("first", Rows(1, 3), "data", Rows(Math.Max(4, mine - 2), mine + 2))
                : Obj("top3And100", Obj("first", Rows(1, 3), "data", Rows(4, 100)), "thousand", Obj("data", Rows(101, 1000)),
                    "tenThousand", Obj("data", Rows(1001, 10000)));
            return Obj("scoreExist", mine > 0, "userID", PlayerId, "weekCount", (long)ISOWeek.GetWeekOfYear(now),
                "weekEnd", (long)(end - new DateTime(1970, 1, 1)).TotalMilliseconds, "data", data);
        }

        private static GSData Obj(params object[] pairs)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1] is GSData g ? g.BaseData : pairs[i + 1];
            return new GSData(d);
        }
    }
}
