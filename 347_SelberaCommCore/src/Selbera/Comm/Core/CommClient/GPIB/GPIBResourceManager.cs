/*
 * Asks the VISA library for every GPIB instrument resource and returns their primary addresses.
 * GetResources opens the default resource manager and runs one find query with the pattern
 * GPIB?*INSTR. It takes the first match from that query and the rest through viFindNext, then
 * closes the find list and the manager. Failures become GPIBException messages: a missing DLL, an
 * incompatible one, no board, or any other negative VISA status.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Selbera.Comm.Core.CommClient.GPIB
{
    /// <summary>
    /// Lists the instruments on the GPIB bus through the VISA library (visa32).
    /// </summary>
    public static class GPIBResourceManager
    {
        private const int VI_SUCCESS = 0;
        /// <summary>
        /// VISA's status for a query that matches nothing, read here as no GPIB board present.
        /// </summary>
        private const int VI_ERROR_RSRC_NFOUND = unchecked((int)0xBFFF0011);

        /// <summary>
        /// The primary addresses (as text, e.g. "22") of the GPIB instruments VISA finds.
        /// Throws a <see cref="GPIBException"/> when VISA is missing or unusable or finds none.
        /// </summary>
        public static string[] GetResources()
        {
            int manager;
            // A missing or incompatible visa32 surfaces at the first P/Invoke call, which is this
            // one, so each loading failure maps to its own message here.
            try
            {
                if (viOpenDefaultRM(out manager) < VI_SUCCESS)
                    throw new GPIBException(GPIBExceptionMessage.Unknown);
            }
            catch (DllNotFoundException)
            {
                throw new GPIBException(GPIBExceptionMessage.NoLibrary);
            }
            catch (EntryPointNotFoundException)
            {
                throw new GPIBException(GPIBExceptionMessage.BadLibrary);
            }
            catch (BadImageFormatException)
            {
                throw new GPIBException(GPIBExceptionMessage.BadLibrary);
            }

            try
            {
                List<string> addresses = new List<string>();
                StringBuilder resource = new StringBuilder(256);
                int findList;
                int count;
                // viFindRsrc writes the first match into resource and reports through count how
                // many matches there are in total.
                int status = viFindRsrc(manager, "GPIB?*INSTR", out findList, out count, resource);
                if (status == VI_ERROR_RSRC_NFOUND)
                    throw new GPIBException(GPIBExceptionMessage.NoBoard);
                if (status < VI_SUCCESS)
                    throw new GPIBException(GPIBExceptionMessage.Unknown);
                for (int i = 0; i < count; i++)
                {
                    // Index 0 was already filled by viFindRsrc, so later items come from
                    // viFindNext; a failing call ends the list early with the addresses found so
                    // far.
                    if (i > 0)
                    {
                        resource.Clear();
                        if (viFindNext(findList, resource) < VI_SUCCESS)
                            break;
                    }
                    // "GPIB0::22::INSTR": the primary address is the second field.
                    string[] fields = resource.ToString().Split(new[] { "::" }, StringSplitOptions.None);
                    // Entries with fewer than three fields are skipped; an entry with a secondary
                    // address, GPIB0::22::5::INSTR, still yields 22.
                    if (fields.Length > 2)
                        addresses.Add(fields[1]);
                }
                if (findList != 0)
                    viClose(findList);
                return addresses.ToArray();
            }
            finally
            {
                // The manager is closed in finally, so it is released even when NoBoard or Unknown
                // is thrown above.
                viClose(manager);
            }
        }

        [DllImport("visa32", CharSet = CharSet.Ansi)]
        private static extern int viOpenDefaultRM(out int sesn);

        [DllImport("visa32", CharSet = CharSet.Ansi)]
        private static extern int viFindRsrc(int sesn, string expr, out int findList, out int retCount, StringBuilder desc);

        [DllImport("visa32", CharSet = CharSet.Ansi)]
        private static extern int viFindNext(int findList, StringBuilder desc);

        [DllImport("visa32")]
        private static extern int viClose(int vi);
    }
}
