/*
 * Keeps a local copy of a game played on a 10×10 grid held by an HTTP server, and sends moves for
 * player 1. Every reply, to the start request or to a move, goes through refresh, which rewrites
 * the game id, move counts, grid and player fields from the response text. sendKey checks a
 * one-cell step against the stored grid before requesting it. playAuto searches that same grid to
 * pick such a step. The constructor loads the grid, which both move methods need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace HunterCommunication
{
    public class HunterComm
    {

        public int gameID { get; private set; }
        public int maxMoves { get; private set; }
        public int actMoves { get; private set; }
        /// <summary>
        /// Cells are indexed [x, y], with both in 0..9. The codes ".." give 0, "XX" gives -1, "++"
        /// gives -10 and "--" gives -11, and any other pair is read as a number. Cells holding -1
        /// or -11 block movement.
        /// </summary>
        public int[,] canvas { get; private set; }

        /// <summary>
        /// Zero-based column and row of player 1; the server sends them one-based and refresh
        /// subtracts one.
        /// </summary>
        public int p1X { get; private set; }
        public int p1Y { get; private set; }
        public int p1H { get; private set; }
        public int p1P { get; private set; }

        public int p2X { get; private set; }
        public int p2Y { get; private set; }
        public int p2H { get; private set; }
        public int p2P { get; private set; }

        /// <summary>
        /// Set to true only when a reply has a four-value second player line, and never set back to
        /// false.
        /// </summary>
        public bool isMultiplayer { get; private set; }

        private String uri = "";

        private int rotation = 0;

        public HunterComm(String url)
        {
            this.uri = url;
            // This first refresh fills canvas and the player positions, so the move methods have a
            // grid to index; its return value is discarded.
            refresh(url + "/start");
        }

        /// <summary>
        /// "L" and "P" change x by -1 and +1, and "N" and "D" change y by -1 and +1. A step off the
        /// grid, onto a -1 or -11 cell, or with any other key returns null without a request.
        /// Otherwise it returns the result of refresh for the move reply.
        /// </summary>
        public String sendKey(String key)
        {
            bool canMove = false;
            switch (key)
            {
                case "L":
                {
                   if (
                         p1X - 1 >= 0 &&
                         (canvas[p1X - 1, p1Y] != -1 && canvas[p1X - 1, p1Y] != -11)
                       )
                       canMove = true;
                   break;
                }
                case "P":
                {
                    if (
                          p1X + 1 <= 9 &&
                          (canvas[p1X + 1, p1Y] != -1 && canvas[p1X + 1, p1Y] != -11)
                        )
                        canMove = true;
                    break;
                }
                case "N":
                {
                    if (
                          p1Y - 1 >= 0 &&
                          (canvas[p1X, p1Y - 1] != -1 && canvas[p1X, p1Y - 1] != -11)
                        )
                        canMove = true;
                    break;
                }
                case "D":
                {
                    if (
                          p1Y + 1 <= 9 &&
                          (canvas[p1X, p1Y + 1] != -1 && canvas[p1X, p1Y + 1] != -11)
                        )
                        canMove = true;
                    break;
                }
            }
            if (canMove)
                return refresh(uri + "/tah?id="+gameID+"&pohyb=" + key);
            else
                return null;
        }


        /// <summary>
        /// Fetches url with a GET and reads the game id, the moves count, ten grid rows and then
        /// one line per player. It returns the first line only when the id is 0 and that line
        /// starts with "Konec hry: ", and null otherwise.
        /// </summary>
        private String refresh(String url)
        {

            System.Net.WebRequest request = System.Net.WebRequest.Create(url);
            using (System.Net.WebResponse response = request.GetResponse())
            using (System.IO.Stream stream = response.GetResponseStream())
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
            {
                String firstString = sr.ReadLine();
                int tempValue = 0;

                // TryParse leaves 0 on failure, so a non-numeric first line such as the
                // end-of-game message gives gameID 0 and skips the state update.
                Int32.TryParse(firstString, out tempValue);
                gameID = tempValue;

                if (gameID != 0)
                {
                    // The moves line counts down, so maxMoves keeps the count the game started with.
                    Int32.TryParse(sr.ReadLine(), out tempValue);
                    maxMoves = Math.Max(maxMoves, tempValue);
                    actMoves = tempValue;

                    canvas = new int[10, 10];
                    for (int y = 0; y < 10; y++)
                    {
                        String current = sr.ReadLine();

                        StringBuilder currentSB = new StringBuilder();
                        for (int x = 0; x < 10; x++)
                        {
                            currentSB.Clear();
                            // Each row holds ten two-character cells, and cell x sits at
                            // characters 2x and 2x+1; for example, x = 9 reads characters 18 and
                            // 19.
                            currentSB.Append(current[x * 2]);
                            currentSB.Append(current[x * 2 + 1]);
				switch (currentSB.ToString())
				{ 
					case "..":
						canvas[x, y] = 0;
						break;
					case "XX":
						canvas[x, y] = -1;
						break;
					case "++":
						canvas[x, y] = -10;
						break;
					case "--":
						canvas[x, y] = -11;
						break;
					default:
				        	// For example, "05" gives 5, and a pair that does not parse leaves 0.
				        	Int32.TryParse(currentSB.ToString(), out canvas[x, y]);
						break;
				}
                        }
                    }

                    String[] arr;
                    String mainInfo = sr.ReadLine();

                    // player 1
                    arr = mainInfo.Split(' ');
                    Int32.TryParse(arr[0], out tempValue);
                    // For example, a line "3 7 …" gives p1X = 2 and p1Y = 6; the third and fourth
                    // values are stored unchanged.
                    p1X = tempValue - 1;
                    Int32.TryParse(arr[1], out tempValue);
                    p1Y = tempValue - 1;
                    Int32.TryParse(arr[2], out tempValue);
                    p1H = tempValue;
                    Int32.TryParse(arr[3], out tempValue);
                    p1P = tempValue;
                    
                    // player 2
                    String secondInfo = sr.ReadLine();
                    arr = secondInfo.Split(' ');
                    // A line without exactly four parts leaves the player 2 fields and
                    // isMultiplayer as they were.
                    if (arr.Length == 4)
                    {
                        Int32.TryParse(arr[0], out tempValue);
                        p2X = tempValue - 1;
                        Int32.TryParse(arr[1], out tempValue);
                        p2Y = tempValue - 1;
                        Int32.TryParse(arr[2], out tempValue);
                        p2H = tempValue;
                        Int32.TryParse(arr[3], out tempValue);
                        p2P = tempValue;
                        isMultiplayer = true;
                    }

                }
                else
                {
                    if (firstString.StartsWith("Konec hry: "))
                    {
                        return firstString;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Breadth-first search from player 1. Each list in pPoints is a full path from the start,
        /// and allPoints records every cell already reached. The first step of the way to the nearest
        /// scoring cell is then sent with sendKey, and its reply handed back.
        /// </summary>
        public String playAuto()
        {
            List<List<Tuple<int, int>>> pPoints = new List<List<Tuple<int, int>>>();
            List<List<Tuple<int, int>>> newpPoints = new List<List<Tuple<int, int>>>();
            List<Tuple<int, int>> allPoints = new List<Tuple<int, int>>();

            allPoints.Add(new Tuple<int, int>(p1X, p1Y));
            pPoints.Add(new List<Tuple<int, int>>());
            pPoints[0].Add(new Tuple<int, int>(p1X, p1Y));

            // The loop stops at the end of the first layer that reaches a positive cell, since
            // every path in that layer is still expanded. It also stops when no new cell could be
            // reached.
            while (allPoints.Where(e => canvas[e.Item1, e.Item2] > 0).Count() <= 0 && pPoints.Count > 0)
            {
                newpPoints = new List<List<Tuple<int, int>>>();

                foreach (List<Tuple<int, int>> points in pPoints)
                {
                    // Neighbours are tried in the order x+1, x-1, y+1, y-1. This order, with the
                    // path order, decides which of several equally near positive cells wins.
                    if (check(points.Last().Item1 + 1, points.Last().Item2)
                        && !allPoints.Contains(new Tuple<int, int>(points.Last().Item1 + 1, points.Last().Item2)))
                    {
                        newpPoints.Add(new List<Tuple<int, int>>());
                        newpPoints.Last().AddRange(points);
                        newpPoints.Last().Add(new Tuple<int, int>(points.Last().Item1 + 1, points.Last().Item2));
                        // Cells are marked when added, not when expanded, so each cell ends at
                        // most one path.
                        allPoints.Add(new Tuple<int, int>(points.Last().Item1 + 1, points.Last().Item2));
                    }

                    if (check(points.Last().Item1 - 1, points.Last().Item2)
                        && !allPoints.Contains(new Tuple<int, int>(points.Last().Item1 - 1, points.Last().Item2)))
                    {
                        newpPoints.Add(new List<Tuple<int, int>>());
                        newpPoints.Last().AddRange(points);
                        newpPoints.Last().Add(new Tuple<int, int>(points.Last().Item1 - 1, points.Last().Item2));
                        allPoints.Add(new Tuple<int, int>(points.Last().Item1 - 1, points.Last().Item2));
                    }

                    if (check(points.Last().Item1, points.Last().Item2 + 1)
                        && !allPoints.Contains(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 + 1)))
                    {
                        newpPoints.Add(new List<Tuple<int, int>>());
                        newpPoints.Last().AddRange(points);
                        newpPoints.Last().Add(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 + 1));
                        allPoints.Add(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 + 1));
                    }

                    if (check(points.Last().Item1, points.Last().Item2 - 1)
                        && !allPoints.Contains(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 - 1)))
                    {
                        newpPoints.Add(new List<Tuple<int, int>>());
                        newpPoints.Last().AddRange(points);
                        newpPoints.Last().Add(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 - 1));
                        allPoints.Add(new Tuple<int, int>(points.Last().Item1, points.Last().Item2 - 1));
                    }
                }

                // Paths that gave no new neighbour drop out here; an empty layer ends the loop and
                // the method returns null.
                pPoints = newpPoints;
            }

            // The first step of the path that reached a scoring cell is sent as a key.
            foreach (List<Tuple<int, int>> points in pPoints)
            {
                if (canvas[points.Last().Item1, points.Last().Item2] > 0)
                {
                    // points[1] is one step from the start, so only one coordinate differs. For
                    // example, start (2,6) with first step (2,5) sends "N".
                    if (points[1].Item1 != p1X)
                        return sendKey(points[1].Item1 > p1X ? "P" : "L");
                    return sendKey(points[1].Item2 > p1Y ? "D" : "N");
                }
            }

            return null;
        }

        /// <summary>
        /// True for cells inside 0..9 on both axes that hold neither -1 nor -11, the same rule
        /// sendKey applies.
        /// </summary>
        private bool check(int x, int y)
        {
            if (x >= 0 && x <= 9 && y >= 0 && y <= 9)
            {
                if (canvas[x, y] != -1 && canvas[x, y] != -11)
                    return true;
            }
            return false;
        }
    }
}
