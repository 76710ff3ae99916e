using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A unit as the calibrator stores it.
    /// </summary>
    public class DIUnit
    {
        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Gets or sets the id; another name of <see cref="ID"/>.
        /// </summary>
        public int Id
        {
            get { return ID; }
            set { ID = value; }
        }

        public DIUnit()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIUnit"/> class.
        /// </summary>
        public DIUnit(int id, string name, string description, string symbol, DIUnitType unitType, bool isCustomized, int refUnitId, double refFactor)
        {
            ID = id;
            Name = name;
            Description = description;
            Symbol = symbol;
            UnitType = unitType;
            IsCustomized = isCustomized;
            RefUnitID = refUnitId;
            RefFactor = refFactor;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the unit type.
        /// </summary>
        public DIUnitType UnitType { get; set; }

        /// <summary>
        /// Gets or sets the is customized.
        /// </summary>
        public bool IsCustomized { get; set; }

        /// <summary>
        /// Gets or sets the ref unit id.
        /// </summary>
        public int RefUnitID { get; set; }

        /// <summary>
        /// Gets or sets the ref factor.
        /// </summary>
        public double RefFactor { get; set; }
    }
}
