using System;
using System.IO;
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
            PlayerPrefs.FilePath = null;
            prepareSave?.Invoke();
            Scene.Build();
            Engine.Step();
            Host = new Commands(TextWriter.Null);
        }

        protected string Run(string line) => Host.Run(line);

        public void Dispose() => Engine.Reset();
    }
}
