// The host's part: what Unity itself would do when the game starts, then one typed command a line.
using System;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.AddAll();
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Commands.Run(line));
        }
    }
}
