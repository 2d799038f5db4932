using System;
using System.Windows.Forms;

/// <summary>
/// Starts the game with the Replay window beside it.
/// </summary>
internal static class Program
{
    /**
     *   Usage: Program.exe [host] [port] [user] [zone]
     *   Runs until the game window closes.
     **/
    [STAThread]
    private static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Game game = new Game(args);
        ReplayInterface.instance().show();
        Application.Run(game);
    }
}
