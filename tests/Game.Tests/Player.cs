using System.Collections.Generic;
using System.Linq;

namespace Game.Tests
{
    /// <summary>
    /// Plays the board the way a player reads it: taps the biggest group of one colour until none
    /// is left.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// The cells (column, row) of the biggest group of two or more, or null when none is left.
        /// </summary>
        public static List<(int c, int r)> BiggestGroup(string[] board)
        {
            List<(int c, int r)> best = null;
            var seen = new HashSet<(int, int)>();
            for (int r = 0; r < 10; r++)
                for (int c = 0; c < 10; c++)
                {
                    var group = new List<(int c, int r)>();
                    Fill(board, c, r, At(board, c, r), seen, group);
                    if (group.Count >= 2 && (best == null || group.Count > best.Count)) best = group;
                }
            return best;
        }

        public static char At(string[] board, int c, int r)
        {
            return c < 0 || c > 9 || r < 0 || r > 9 ? '.' : board[9 - r][c];
        }

        /// <summary>
        /// The board once these cells are gone: the blocks above fall, empty columns close to the left.
        /// </summary>
        public static string[] Without(string[] board, List<(int c, int r)> cells)
        {
            var cols = Enumerable.Range(0, 10).Select(c => string.Concat(Enumerable.Range(0, 10).Select(r => At(board, c, r))
                .Where((ch, r) => ch != '.' && !cells.Contains((c, r))))).Where(col => col != "").ToList();
            return Enumerable.Range(0, 10).Select(i => string.Concat(Enumerable.Range(0, 10)
                .Select(c => c < cols.Count && 9 - i < cols[c].Length ? cols[c][9 - i] : '.'))).ToArray();
        }

        static void Fill(string[] board, int c, int r, char color, HashSet<(int, int)> seen, List<(int c, int r)> group)
        {
            if (!"RGYBP".Contains(color) || At(board, c, r) != color || !seen.Add((c, r))) return;
            group.Add((c, r));
            Fill(board, c + 1, r, color, seen, group);
            Fill(board, c - 1, r, color, seen, group);
            Fill(board, c, r + 1, color, seen, group);
            Fill(board, c, r - 1, color, seen, group);
        }

        /// <summary>
        /// Closes the tool offer, shown after a passed day and every 30 s of play over the board,
        /// until none is left.
        /// </summary>
        public static void CloseToolOffers(Session session)
        {
            while (session.Popup() == "AdForToolPopup") session.Run("click AdForToolPopup.OnClickClose\nwait 0.5");
        }

        /// <summary>
        /// Taps a cell, first closing the tool offers.
        /// </summary>
        public static void Tap(Session session, (int c, int r) cell, string wait)
        {
            CloseToolOffers(session);
            session.Run($"tapcell {cell.c} {cell.r}\n{wait}");
        }

        /// <summary>
        /// Taps groups until none is left, then lets the bonus and the bar finish the day.
        /// </summary>
        public static int PlayDay(Session session)
        {
            int taps = 0;
            for (var group = BiggestGroup(session.Board()); group != null; group = BiggestGroup(session.Board()))
            {
                Tap(session, group[0], "wait 2");
                taps++;
            }
            session.Run("wait 12");
            return taps;
        }
    }
}
