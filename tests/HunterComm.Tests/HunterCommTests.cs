using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace HunterCommunication.Tests
{
    public class HunterCommTests
    {
        /// <summary>
        /// Starts the stand-in on a free loopback port with the given moves, top rows (filled up with
        /// empty cells) and player lines, and returns its address.
        /// </summary>
        private static String Serve(String moves, String p1, String p2, params String[] rows)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            String url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            String[] board = new[] { moves }
                .Concat(Enumerable.Range(0, 10).Select(y => (y < rows.Length ? rows[y] : "").PadRight(20, '.')))
                .Concat(new[] { p1, p2 }).ToArray();
            HunterServer.Program.Start(url + "/", board);
            return url;
        }

        [Fact]
        public void StartReadsBoardAndPlayers()
        {
            HunterComm game = new HunterComm(Serve("12", "2 3 4 5", "10 9 1 2", "..XX++--07"));

            Assert.Equal(1, game.gameID);
            Assert.Equal(12, game.maxMoves);
            Assert.Equal(12, game.actMoves);
            Assert.Equal(new[] { 0, -1, -10, -11, 7, 0 },
                Enumerable.Range(0, 6).Select(x => game.canvas[x, 0]));
            Assert.Equal(new[] { 1, 2, 4, 5 }, new[] { game.p1X, game.p1Y, game.p1H, game.p1P });
            Assert.Equal(new[] { 9, 8, 1, 2 }, new[] { game.p2X, game.p2Y, game.p2H, game.p2P });
            Assert.True(game.isMultiplayer);

            Assert.False(new HunterComm(Serve("12", "1 1 0 0", "")).isMultiplayer);
        }

        [Fact]
        public void SendKeyMovesAndCollects()
        {
            HunterComm game = new HunterComm(Serve("12", "1 1 0 0", "", "..04"));

            Assert.Null(game.sendKey("D"));
            Assert.Null(game.sendKey("P"));
            Assert.Null(game.sendKey("N"));
            Assert.Equal(new[] { 1, 0, 4, 9 }, new[] { game.p1X, game.p1Y, game.p1P, game.actMoves });
            Assert.Equal(0, game.canvas[1, 0]);
            Assert.Null(game.sendKey("L"));
            Assert.Equal(0, game.p1X);
        }

        [Fact]
        public void BlockedMovesSendNothing()
        {
            // Player 1 stands in the top left corner, a wall to its right and "--" below it.
            HunterComm game = new HunterComm(Serve("12", "1 1 0 0", "", "..XX", "--"));

            foreach (String key in new[] { "P", "D", "L", "N", "X" })
            {
                Assert.Null(game.sendKey(key));
                Assert.Equal(new[] { 1, 0, 0, 12 }, new[] { game.gameID, game.p1X, game.p1Y, game.actMoves });
            }
        }

        [Fact]
        public void LastMoveEndsTheGame()
        {
            HunterComm game = new HunterComm(Serve("2", "1 1 0 0", "", "..03"));

            Assert.Null(game.sendKey("P"));
            Assert.Equal("Konec hry: 3", game.sendKey("D"));
        }

        [Fact]
        public void PlayAutoTakesTheShortestWayAroundAWall()
        {
            // The scoring cell is two cells to the right, behind a wall, so the shortest way starts downwards.
            HunterComm game = new HunterComm(Serve("20", "1 1 0 0", "", "..XX05", "..XX"));

            Assert.Null(game.playAuto());
            Assert.Equal(new[] { 0, 1 }, new[] { game.p1X, game.p1Y });
            for (int i = 0; i < 5; i++)
                game.playAuto();
            Assert.Equal(new[] { 2, 0, 5, 14 }, new[] { game.p1X, game.p1Y, game.p1P, game.actMoves });
        }

        [Fact]
        public void PlayAutoWithNoReachableScoreSendsNothing()
        {
            // Player 1 can step right, but a wall and "--" close the two cells off.
            HunterComm game = new HunterComm(Serve("20", "1 1 0 0", "", "....XX", "XX--", "......09"));

            Assert.Null(game.playAuto());
            Assert.Equal(20, game.actMoves);
        }
    }
}
