// The library's one short example: starts a game on the server given as the first argument, prints
// the board once, then sends each further key and prints player 1 after it. "A" plays one automatic step.
using System;
using HunterCommunication;

namespace Example
{
    public class Program
    {
        public static void Main(String[] args)
        {
            HunterComm game = new HunterComm(args[0]);
            for (int y = 0; y < 10; y++)
            {
                for (int x = 0; x < 10; x++)
                    Console.Write(game.canvas[x, y].ToString().PadLeft(4));
                Console.WriteLine();
            }

            for (int i = 1; i < args.Length; i++)
            {
                String end = args[i] == "A" ? game.playAuto() : game.sendKey(args[i]);
                Console.WriteLine(args[i] + ": x " + game.p1X + ", y " + game.p1Y + ", P " + game.p1P + ", moves left " + game.actMoves);
                if (end != null)
                    Console.WriteLine(end);
            }
        }
    }
}
