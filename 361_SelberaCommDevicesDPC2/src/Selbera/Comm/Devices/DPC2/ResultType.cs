using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The kind of a result.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// As found.
        /// </summary>
        AsFound,
        /// <summary>
        /// As found data.
        /// </summary>
        AsFoundData,
        /// <summary>
        /// As left.
        /// </summary>
        AsLeft,
        /// <summary>
        /// As left data.
        /// </summary>
        AsLeftData,
        /// <summary>
        /// Verify.
        /// </summary>
        Verify,
        /// <summary>
        /// Found.
        /// </summary>
        Found,
        /// <summary>
        /// Left.
        /// </summary>
        Left
    }
}
