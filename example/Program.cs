using System;

namespace Example
{
    /// <summary>
    /// Starts the game: `dotnet run --project example -- &lt;Quest&gt;` plays the quest named by its class (TheMaze by
    /// default), `-- Options` shows the options page; then one command a line on standard input (see the README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string sceneName = args.Length > 0 ? args[0] : "TheMaze";
            Game game = sceneName == "Options" ? Game.StartOptions() : Game.StartQuest(sceneName);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(game.Execute(line));
            }
            return 0;
        }
    }
}
