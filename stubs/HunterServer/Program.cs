// A plain stand-in for the Hunter game server, not the real one. It answers the two requests that
// HunterComm sends, GET /start and GET /tah?id=..&pohyb=.., from one board file, so that the library
// can run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace HunterServer
{
    /// <summary>
    /// Serves games over HTTP on copies of one board: /start stores a 13-line copy under the next
    /// id and returns it; /tah moves player 1 by L, P, N or D unless an edge, wall or "--" blocks
    /// it, banks and clears a positive cell, spends one move either way, and at zero answers "Konec
    /// hry" with the points; invalid requests get "0".
    /// </summary>
    public class Program
    {
        public static void Main(String[] args)
        {
            String board = args.Length > 1 ? args[1] : "stubs/HunterServer/board.txt";
            Start(args[0], File.ReadAllLines(board));
            Console.WriteLine("Hunter stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on prefix and serves games on copies of board: the reply less its id line, that is
        /// the moves, 10 rows, the player 1 line and the player 2 line.
        /// </summary>
        public static HttpListener Start(String prefix, String[] board)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Dictionary<int, String[]> games = new Dictionary<int, String[]>();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    String reply = Answer(games, board, context.Request.Url.AbsolutePath,
                        context.Request.QueryString["id"], context.Request.QueryString["pohyb"]);
                    using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                    {
                        writer.Write(reply + "\n");
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static String Answer(Dictionary<int, String[]> games, String[] board, String path, String id, String key)
        {
            int gameID;
            String[] game;
            if (path == "/start")
            {
                gameID = games.Count + 1;
                game = new String[13];
                for (int i = 0; i < game.Length; i++)
                    game[i] = i < board.Length ? board[i] : "";
                games[gameID] = game;
                return gameID + "\n" + String.Join("\n", game);
            }
            if (path != "/tah" || !Int32.TryParse(id, out gameID) || !games.TryGetValue(gameID, out game)
                || game[0] == "0" || key == null || key.Length != 1 || !"LPND".Contains(key))
                return "0";

            String[] p1 = game[11].Split(' ');
            int x = Int32.Parse(p1[0]) - 1 + (key == "P" ? 1 : 0) - (key == "L" ? 1 : 0);
            int y = Int32.Parse(p1[1]) - 1 + (key == "D" ? 1 : 0) - (key == "N" ? 1 : 0);
            int points = Int32.Parse(p1[3]);
            String cell = x >= 0 && x <= 9 && y >= 0 && y <= 9 ? game[1 + y].Substring(2 * x, 2) : "XX";
            if (cell != "XX" && cell != "--")
            {
                int value;
                if (Int32.TryParse(cell, out value) && value > 0)
                {
                    points += value;
                    game[1 + y] = game[1 + y].Substring(0, 2 * x) + ".." + game[1 + y].Substring(2 * x + 2);
                }
                game[11] = (x + 1) + " " + (y + 1) + " " + p1[2] + " " + points;
            }
            game[0] = (Int32.Parse(game[0]) - 1).ToString();
            if (game[0] == "0")
                return "Konec hry: " + points;
            return gameID + "\n" + String.Join("\n", game);
        }
    }
}
