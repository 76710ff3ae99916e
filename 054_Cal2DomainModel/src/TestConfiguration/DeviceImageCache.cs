/*
 * A process-wide static cache of device logo images, keyed by device ID. Get decodes a logo once,
 * either from a resource embedded in the device's assembly or from the device's raw logo bytes,
 * and stores it. Update lets callers replace an entry or add one directly. GetImage decodes the
 * bytes into a frozen BitmapImage.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Cal2.Device.Base;
using Cal2.Util;
using Selbera.Domain;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Cal2.DomainModel.TestConfiguration
{
	public class DeviceImageCache
	{
		/// <summary>
		/// Entries are never evicted. The dictionary is shared and has no lock.
		/// </summary>
		static Dictionary<string, BitmapImage> caches = new Dictionary<string, BitmapImage>();

		public static BitmapImage Get(ConfigurableDevice device)
		{
			// A blank ID returns null and caches nothing, so every such call repeats this check.
			if (string.IsNullOrWhiteSpace(device.ID)) return null;
			else if (caches.ContainsKey(device.ID)) return caches[device.ID];
			else
			{
				BitmapImage image = null;
				try
				{
					if (!device.IsUserDevice)
					{
						//加载系统自带的图片，封装在DLL中。
						if (!string.IsNullOrEmpty(device.LogoImageID))
						{
							Type t = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
							if (t != null)
							{
								var assembly = t.Assembly;
								// The resource name is the assembly's simple name, then ".Logo.",
								// then LogoImageID. For example, assembly "A" and logo "b.png"
								// give "A.Logo.b.png".
								using (Stream ms = assembly.GetManifestResourceStream(assembly
									.GetName().Name + ".Logo." + device.LogoImageID))
								{
									// A missing resource returns null without caching, so later
									// calls search again.
									if (ms == null)
										return null;
									BinaryReader br = new BinaryReader(ms);
									Byte[] bytes = br.ReadBytes((int)ms.Length);
									image = GetImage(bytes);
								}
							}
						}
					}
					else
					{
						image = GetImage(device.LogoOriginalData);
					}

					// Only successful decodes are stored, and any exception is swallowed below. A
					// failed load therefore returns null, or the image already decoded, and is
					// retried on the next call.
					if (image != null) caches.Add(device.ID, image);
				}
				catch
				{

				}
				return image;
			}
		}

		public static void Update(string deviceID, BitmapImage bitmapImage)
		{
			try
			{
				if (caches.ContainsKey(deviceID))
					caches[deviceID] = bitmapImage;
				else
					caches.Add(deviceID, bitmapImage);

			}
			catch
			{
			}
		}

		private static BitmapImage GetImage(byte[] data)
		{
			if (data == null) return null;

			var image = new BitmapImage();

			image.BeginInit();
			// OnLoad reads the whole stream during EndInit, so the image does not depend on the
			// MemoryStream afterwards.
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = new System.IO.MemoryStream(data);
			image.EndInit();
			// Freezing makes the image read-only, so it can be shared across threads and bindings.
			image.Freeze();

			return image;
		}
	}
}
