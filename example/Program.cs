using System;
using System.Globalization;
using UnityEngine;

namespace CannonBlasters.Example
{
    /// <summary>
    /// The start: builds the scene and runs it from typed commands, printing the screen after each.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.LinuxEditor;
            var scene = Scene.Build(platform);
            Console.Write(scene.Screen());

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                var argument = words.Length > 1 ? words[1] : string.Empty;
                Console.WriteLine("> " + line.Trim());
                try
                {
                    if (!Run(scene, words[0], argument, words.Length > 2 ? words[2] : string.Empty))
                        Console.WriteLine("Can't do that: click NAME, type NAME TEXT, key KEY, mock LABEL, swipe, wait SECONDS");
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: " + e.Message);
                }
                Console.Write(scene.Screen());
            }
        }

        private static bool Run(Scene scene, string command, string argument, string text)
        {
            switch (command)
            {
                case "click": return scene.Click(string.IsNullOrEmpty(text) ? argument : argument + " " + text);
                case "type": return scene.Type(argument, text);
                case "key": scene.Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); return true;
                case "mock": scene.Mock(argument); return true;
                case "swipe": scene.Swipe(); return true;
                case "wait": scene.Wait(float.Parse(argument, CultureInfo.InvariantCulture)); return true;
                default: return false;
            }
        }
    }
}
