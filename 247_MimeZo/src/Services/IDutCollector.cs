using System.Collections.Generic;
using MimeZo.Dto;

namespace MimeZo.Services
{
    /// <summary>
    /// Turns the data a platform returned into the program's DUT list.
    /// </summary>
    public interface IDutCollector
    {
        /// <summary>
        /// The DUTs of the source; null when the source is not of a kind the collector reads.
        /// </summary>
        List<DUT> Collect(object source);
    }
}
