using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// Plain settings holder with no validation: counts may be zero or negative and are not tied to
    /// their enable flags, so numRelics or numHeroes can be set while relics or heroes are
    /// disabled. Readers must check the flag themselves.
    /// </summary>
    public class GameMode
    {
        /// <summary>
        /// Leaves every setting at its default: modeName null, all flags false and all counts zero,
        /// so each value must be assigned before the mode is used.
        /// </summary>
        public GameMode()
        {
        }

        /// <summary>
        /// Get or set the game mode name
        /// </summary>
        public string modeName { get; set; }

        /// <summary>
        /// Get or set whether or not relics are enabled
        /// </summary>
        public bool relicsEnabled { get; set; }

        /// <summary>
        /// Get or set the number of relics on the board.
        /// </summary>
        public int numRelics { get; set; }

        /// <summary>
        /// Get or set the number of units allowed per team
        /// </summary>
        public int numUnitsPerTeam { get; set; }

        /// <summary>
        /// Get or set whether or not squadrons are enabled.
        /// </summary>
        public bool squadrons { get; set; }

        /// <summary>
        /// Get or set the number of units allowed per turn.
        /// </summary>
        public int numUnitsPerTurn { get; set; }

        /// <summary>
        /// Get or set whether or not factions are enabled.
        /// </summary>
        public bool factionsEnabled { get; set; }

        /// <summary>
        /// Get or set whether or not heroes are enabled.
        /// </summary>
        public bool heroesEnabled { get; set; }

        /// <summary>
        /// Get or set the number of heroes allowed
        /// </summary>
        public int numHeroes { get; set; }

        /// <summary>
        /// Get or set whether or not undo is enabled.
        /// </summary>
        public bool undoEnabled { get; set; }

        /// <summary>
        /// Get or set whether or not to give units
        /// random damage values
        /// </summary>
        public bool randomDamageVals { get; set; }

        /// <summary>
        /// Get or set whether or not relics scatter around the board
        /// </summary>
        public bool relicScattering { get; set; }
    }
}
