/*
 * Supplies the chart's custom cursors. Each property starts as a standard cursor (SizeAll for
 * Moving, Arrow for the others); InitializeMyCursors writes embedded .ani resources into a Theme
 * folder beside the executable, loads each through the user32 LoadCursorFromFile call, and puts
 * the loaded handle into a Cursor object. Call it before reading the properties, since they return
 * whichever cursors are set at that moment.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using CalneVia.Windows.Drawing.Properties;
using System.Runtime.InteropServices;
using System.IO;

namespace CalneVia.Windows.Drawing
{
    class MyCursors
    {
        /// <summary>
        /// Returns a cursor handle for a cursor file, or zero when loading fails.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadCursorFromFile(String path);
        [DllImport("user32.dll")]
        private static extern IntPtr SetCursor(IntPtr h);
        [DllImport("user32.dll")]
        private static extern UInt32 DestroyCursor(IntPtr h);

        #region Properties
        /// <summary>
        /// Returns the backing field, so the standard cursor until initialization replaces it.
        /// </summary>
        public static Cursor Moving
        {
            get
            {
                return _MovingCurosr;
            }
        }

        public static Cursor Arrow
        {
            get
            {
                return _Arrow;
            }
        }

        public static Cursor Clockwise
        {
            get
            {
                return _Clockwise;
            }
        }

        public static Cursor AntiClockwise
        {
            get
            {
                return _AntiClockwise;
            }
        }

        public static Cursor MouseRightKey
        {
            get
            {
                return _MouseRightKey;
            }
        }
        #endregion

        #region default properties
        /// <summary>
        /// Defaults kept whenever loading is not attempted or fails.
        /// </summary>
        private static Cursor _MovingCurosr = Cursors.SizeAll;
        private static Cursor _Arrow = Cursors.Arrow;
        private static Cursor _Clockwise = Cursors.Arrow;
        private static Cursor _AntiClockwise = Cursors.Arrow;
        private static Cursor _MouseRightKey = Cursors.Arrow;
        #endregion

        /// <summary>
        /// Returns true only when all five cursors loaded. A cursor whose file fails to load keeps
        /// its previous value while the rest continue; any exception stops the work at that point
        /// and returns false, with earlier cursors already replaced.
        /// </summary>
        public static bool InitializeMyCursors()
        {
            try
            {
                // Paths hang off Application.StartupPath; if the folder cannot be created, the
                // exception is caught and false is returned.
                if (!Directory.Exists(Application.StartupPath + "\\Theme"))
                    Directory.CreateDirectory(Application.StartupPath + "\\Theme");

                #region initiallize cursor file & set icon
                string cursorName = Application.StartupPath + "\\Theme\\Moving.ani";
                // Existing files are kept, so a file already in the Theme folder is loaded instead
                // of the embedded resource.
                if (!File.Exists(cursorName))
                    File.WriteAllBytes(cursorName, Resources.Starcraft_Moving);

                string arrowName = Application.StartupPath + "\\Theme\\Arrow.ani";
                if (!File.Exists(arrowName))
                    File.WriteAllBytes(arrowName, Resources.Starcraft_Arrow);

                string clockwiseName = Application.StartupPath + "\\Theme\\Clockwise.ani";
                if (!File.Exists(clockwiseName))
                    File.WriteAllBytes(clockwiseName, Resources.Starcraft_Hand1);

                string anticlockwiseName = Application.StartupPath + "\\Theme\\AntiClockwise.ani";
                if (!File.Exists(anticlockwiseName))
                    File.WriteAllBytes(anticlockwiseName, Resources.Starcraft_Hand2);

                string mouseRightName = Application.StartupPath + "\\Theme\\Cross.ani";
                if (!File.Exists(mouseRightName))
                    File.WriteAllBytes(mouseRightName, Resources.Cross);

                bool allLoaded = true;
                IntPtr cursorHandle = LoadCursorFromFile(cursorName);  //Assuming that the file path is already set; 
                if (cursorHandle == IntPtr.Zero)
                    allLoaded = false;
                else
                {
                    // Builds a Cursor from the current cursor's handle and then, by reflection,
                    // sets its field named handle to the loaded one; if Cursor has no such field,
                    // InvokeMember throws and the method returns false.
                    _MovingCurosr = new Cursor(Cursor.Current.Handle);
                    _MovingCurosr.GetType().InvokeMember("handle", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, _MovingCurosr, new object[] { cursorHandle });
                }

                // Same steps for each remaining cursor, each with its own file.
                IntPtr ArrowHandle = LoadCursorFromFile(arrowName);  //Assuming that the file path is already set; 
                if (ArrowHandle == IntPtr.Zero)
                    allLoaded = false;
                else
                {
                    _Arrow = new Cursor(Cursor.Current.Handle);
                    _Arrow.GetType().InvokeMember("handle", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, _Arrow, new object[] { ArrowHandle });
                }

                IntPtr ClockwiseHandle = LoadCursorFromFile(clockwiseName);  //Assuming that the file path is already set; 
                if (ClockwiseHandle == IntPtr.Zero)
                    allLoaded = false;
                else
                {
                    _Clockwise = new Cursor(Cursor.Current.Handle);
                    _Clockwise.GetType().InvokeMember("handle", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, _Clockwise, new object[] { ClockwiseHandle });
                }

                IntPtr AntiClockwiseHandle = LoadCursorFromFile(anticlockwiseName);  //Assuming that the file path is already set; 
                if (AntiClockwiseHandle == IntPtr.Zero)
                    allLoaded = false;
                else
                {
                    _AntiClockwise = new Cursor(Cursor.Current.Handle);
                    _AntiClockwise.GetType().InvokeMember("handle", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, _AntiClockwise, new object[] { AntiClockwiseHandle });
                }

                IntPtr MouseRightKeyHandle = LoadCursorFromFile(mouseRightName);  //Assuming that the file path is already set; 
                if (MouseRightKeyHandle == IntPtr.Zero)
                    allLoaded = false;
                else
                {
                    _MouseRightKey = new Cursor(Cursor.Current.Handle);
                    _MouseRightKey.GetType().InvokeMember("handle", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, _MouseRightKey, new object[] { MouseRightKeyHandle });
                }
                #endregion
                // allLoaded was cleared if any handle came back as zero.
                return allLoaded;
            }
            catch
            {
                return false;
            }
        }
    }
}
