// Test helper: starts the game the way the host does, on a fresh save folder, and plays commands.
using System;
using System.IO;
using BrinoTia;
using BrinoTia.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Play
    {
        /// <summary>Boots PreAll on the given save folder (a new one when null) and settles into the main menu.</summary>
        public static string Start(string theSaveFolder = null)
        {
            Engine.Reset();
            Application.persistentDataPath = theSaveFolder ?? Path.Combine(Path.GetTempPath(), "brinotia-" + Guid.NewGuid().ToString("N"));
            Scenes.RegisterAll();
            Engine.LoadScene(LevelStream.PreAll_SceneName);
            Engine.Step(0.1f);
            return Application.persistentDataPath;
        }

        public static void Run(params string[] theLines)
        {
            foreach (string line in theLines) Commands.Run(line);
        }

        public static GameObject Find(string thePath)
        {
            return Engine.Find(thePath);
        }

        public static string Text(string thePath)
        {
            return Engine.Find(thePath).GetComponent<UILabel>().text;
        }

        /// <summary>What the console printed while the action ran (analytics, ads, store, OpenURL).</summary>
        public static string Output(Action theAction)
        {
            StringWriter writer = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(writer);
            try { theAction(); } finally { Console.SetOut(old); }
            return writer.ToString();
        }

        public static bool Shown(string thePath)
        {
            GameObject go = Engine.Find(thePath);
            return null != go && go.activeInHierarchy;
        }
    }
}
