/*
 * Declares a serializable game config type that adds nothing to DefaultGameConfig.
 */
using System;
using RenteNor.Config;
using RenteNor.Singleton;

namespace Config
{
    [Serializable]
    public class GameConfig: DefaultGameConfig
    {
    }
}
