/*
 * Finds, closes and brings forward running instances of a viewer executable that was started from
 * the same directory as the current assembly. GetOpenedPreviewer builds the process list that the
 * other lookups and KillAllPreviewer start from. GetProcessByCommandLine matches a process by a
 * Base64 argument read through WMI, and GetProcessByTitle matches by window title.
 * ShowProcessAndBringToFront restores and activates a found window through user32 calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Diagnostics;

using System.IO;
using System.Reflection;

using System.Runtime.InteropServices;


using Cal2.Util;
using System.Management;


namespace Cal2.Wpf.ModuleBase
{
	public class Cal2PreviewViewerHelper
	{
		[DllImport("user32.dll", SetLastError = true)]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		private static extern bool IsIconic(IntPtr hWnd);

		/// <summary>
		/// Win32 ShowWindow command values that can be passed to ShowWindowAsync.
		/// </summary>
		private const int SW_HIDE = 0;
		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		private const int SW_SHOWMAXIMIZED = 3;
		private const int SW_SHOWNOACTIVATE = 4;
		private const int SW_RESTORE = 9;
		private const int SW_SHOWDEFAULT = 10;

		/// <summary>
		/// Makes up to three attempts. An exception anywhere in a pass, such as reading another
		/// process's MainModule, is logged and the whole scan is redone with a fresh list.
		/// </summary>
		public static List<Process> GetOpenedPreviewer()
		{
			int i = 0;
			List<Process> ret = null;
			while (i++ < 3)
			{
				try
				{
					Process[] processes = Process.GetProcessesByName("Cal2PDFViewer");
					ret = new List<Process>();
					foreach (var p in processes)
					{
						// Directories are compared as exact strings after forward slashes in the
						// assembly location become backslashes.
						var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location.Replace(@"/", @"\"));
						var path = System.IO.Path.GetDirectoryName(p.MainModule.FileName);
						if (currentPath == path)
						{
							ret.Add(p);
						}
					}
				}
				catch (Exception ex)
				{
					Cal2Logger.Instance.Exception(ex);
					continue;
				}
				break;
			}
			// i counts attempts, so a list from a successful first or second attempt is returned
			// here.
			if (i < 3)
				return ret;
			return null;
		}

		public static void KillAllPreviewer()
		{
			var openProcess = GetOpenedPreviewer();

			if (openProcess == null || openProcess.Count == 0)
				return;

			foreach (var p in openProcess)
			{
				try
				{
					// A failure to kill one process is swallowed so the rest are still tried.
					p.Kill();
				}
				catch
				{ }
			}
		}

		public static Process GetProcessByCommandLine(string certFileName)
		{
			var openProcess = GetOpenedPreviewer();

			if (openProcess == null || openProcess.Count == 0)
				return null;

			// Marks the end of the quoted executable path, and the argument starts right after its
			// closing quote and space. A match at index 0, or one with nothing after it, is
			// skipped.
			var tgStr = @"Cal2PDFViewer.exe"" ";
			var tl = tgStr.Length;

			foreach (var p in openProcess)
			{
				try
				{
					using (var ps = new ManagementObjectSearcher(@"SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + p.Id))
					{
						foreach (ManagementObject mo in ps.Get())
						{
							if (mo["CommandLine"] != null && !string.IsNullOrEmpty(mo["CommandLine"].ToString()))
							{
								var i = mo["CommandLine"].ToString().IndexOf(tgStr);
								if (i > 0 && i + tl < mo["CommandLine"].ToString().Length)
								{
									var str = mo["CommandLine"].ToString().Substring(i + tl);
									// The remainder is decoded as Base64 and then UTF-8; a
									// substring match on certFileName selects the process.
									var str2 = Encoding.UTF8.GetString(Convert.FromBase64String(str));

									if (str2.Contains(certFileName))
										return p;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// An exception logs and stops the scan, so null is returned even if a later
					// process would match.
					Cal2Logger.Instance.Exception(ex);
					break;
				}
			}
			return null;
		}

		public static Process GetProcessByTitle(string title)
		{
			var openProcess = GetOpenedPreviewer();

			if (openProcess == null || openProcess.Count == 0)
				return null;

			foreach (var p in openProcess)
			{
				// Exact, case-sensitive title match; the first match wins.
				if (p.MainWindowTitle.Equals(title))
					return p;
			}
			return null;
		}

		public static void ShowProcessAndBringToFront(Process p)
		{
			IntPtr WindowToFind = p.MainWindowHandle;

			// A minimized window is restored before it is made the foreground window.
			if (IsIconic(WindowToFind))
			{
				ShowWindowAsync(WindowToFind, SW_RESTORE);
			}

			SetForegroundWindow(WindowToFind);
		}
	}
}
