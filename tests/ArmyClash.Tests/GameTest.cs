using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArmyClash.Tests
{
    /// <summary>
    /// Builds the scene as the host does, on an empty in-memory save (or the one a test prepares), and drives
    /// it with the host's commands.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected Commands Host;

        protected void Start(Action prepareSave = null)
        {
            Engine.Reset();
            // what a new process starts without: the game's own statics outside the scene
            ResetStatic(typeof(RenteNor.Config.ConfigManager<Config.ArmyClashConfig>), "instance", null);
            ResetStatic(typeof(ErrorReport), "instance", null);
            ResetStatic(typeof(IOSVibratePlugin), "lastVibrateTime", 0f);
            PlayerPrefs.FilePath = null;
            prepareSave?.Invoke();
            Scene.Build();
            Engine.Step();
            Host = new Commands(TextWriter.Null);
        }

        protected string Run(string line) => Host.Run(line);

        /// <summary>Runs the commands and returns what the game printed to standard output meanwhile.</summary>
        protected static string Printed(Action run)
        {
            var old = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { run(); }
            finally { Console.SetOut(old); }
            return output.ToString().Replace("\r", "");
        }

        static void ResetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

        public void Dispose() => Engine.Reset();
    }
}
