using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game's start: plays the engine's part with the engine stand-in and a text interface.
    /// The first argument names the first scene ("Main" when none is given).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            World.Register();
            Engine.Start(args.Length > 0 ? args[0] : "Main");
            Console.WriteLine(Screen.Help);
            Console.WriteLine(Screen.Show());
            while (!Application.IsQuitting)
            {
                Console.Write("> ");
                if (!Screen.Execute(Console.ReadLine(), Console.WriteLine)) break;
            }
        }
    }
}
