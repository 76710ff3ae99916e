/*
 * Supplies the LIMS dashboard address as a UriBuilder, which callers can still adjust.
 */
using System;

namespace MimeZo.Services
{
    public interface ILimsWebPageService
    {
        UriBuilder GetAddressDashboard();
    }
}
