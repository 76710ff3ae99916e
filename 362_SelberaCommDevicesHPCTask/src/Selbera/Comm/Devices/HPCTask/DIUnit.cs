using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A unit as the HPC calibrator stores it.
    /// </summary>
    public class DIUnit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIUnit"/> class.
        /// </summary>
        public DIUnit()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIUnit"/> class.
        /// </summary>
        public DIUnit(int id, string name, string alias, string official, DIUnitType unitType)
        {
            Id = id;
            Name = name;
            Alias = alias;
            Official = official;
            UnitType = unitType;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Gets or sets the official.
        /// </summary>
        public string Official { get; set; }

        /// <summary>
        /// Gets or sets the unit type.
        /// </summary>
        public DIUnitType UnitType { get; set; }
    }
}
