// Stand-in for the print engine (Engine, Documents, PrintEngineException) of the BarTender print
// SDK (Seagull.BarTender.Print), which no registry here serves. It opens label formats from
// their files; see LabelFormatDocument.cs for what printing does here.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Seagull.BarTender.Print
{
    /// <summary>
    /// The BarTender print engine.
    /// </summary>
    public class Engine : IDisposable
    {
        public Engine(bool startEngine)
        {
            Documents = new Documents();
        }

        /// <summary>
        /// The label formats opened by this engine.
        /// </summary>
        public Documents Documents { get; private set; }

        /// <summary>
        /// Stops the engine; it may be called more than once.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Opens label formats.
    /// </summary>
    public class Documents
    {
        /// <summary>
        /// Opens the label format file; a file that cannot be read throws a COMException, as the
        /// engine's own errors do.
        /// </summary>
        public LabelFormatDocument Open(string fileName)
        {
            try
            {
                using (File.OpenRead(fileName))
                {
                }
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message, ex.HResult);
            }
            return new LabelFormatDocument(fileName);
        }
    }

    /// <summary>
    /// An error of the print engine.
    /// </summary>
    public class PrintEngineException : Exception
    {
    }
}
