namespace Cal2.DomainModel.TestConfiguration
{
	using System.Windows.Media.Imaging;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Collections.Generic;
	using System;
	using Cal2.Device.Base;
	using Cal2.DomainModel.TestConfiguration;
	using Cal2.Core.Interfaces;
	using Cal2.Windows.Mvvm;
	using System.IO;
	using Cal2.DomainModel.Common;
	using Cal2.Device.Base.Attributes;
    using System.Collections.ObjectModel;
	using Cal2.Device.Interfaces;
	using Cal2.Device.Interfaces.Base;

	public class LabDeviceView : SimpleViewModel, ISelectedObject, ISequencedObject, ICloneable
    {
		/// <summary>
		/// Constructor
		/// </summary>
		public LabDeviceView()
        { }

        #region Database Column Fields
        /// <summary>
        /// Gets or sets 设备类型
        /// </summary>
        public int DeviceTypeID { get; set; }

		/// <summary>
		/// Gets or sets 设备ID
		/// </summary>
		public string DeviceID { get; set; }

		/// <summary>
		/// Gets or sets Manage_Device_View的CategoryID
		/// </summary>
		public string SystemDeviceID { get; set; }

        /// <summary>
        /// Gets or sets 设备编码
        /// </summary>
        public string DeviceNo { get; set; }

        /// <summary>
        /// Gets or sets 设备名称
        /// </summary>
        public string DeviceName { get; set; }

		/// <summary>
		/// Gets or sets 类型ID（手动录入）
		/// </summary>
		public string NewCategoryID { get; set; }

		/// <summary>
		/// Gets or sets Manage_Device_View的CategoryName
		/// </summary>
		public string ManageCategoryName { get; set; }

		/// <summary>
		/// Gets or sets 出厂号
		/// </summary>
		public string FactoryNo { get; set; }

		/// <summary>
		/// Gets or sets 制造商
		/// </summary>
		public string Manufacturer { get; set; }

		/// <summary>
		/// Gets or sets 规格型号
		/// </summary>
		public string Model { get; set; }

		/// <summary>
		/// Gets or sets System.Byte[]
		/// </summary>
		public byte[] LogoOriginalData { get; set; }

        /// <summary>
        /// Gets or sets 校准间隔值
        /// </summary>
        public int? CalIntervalValue { get; set; }

        /// <summary>
        /// Gets or sets 校准间隔时间单位
        /// </summary>
        public int? CalIntervalDateType { get; set; }

		/// <summary>
		/// Gets or sets 保留字段1
		/// </summary>
		public string Reserve1 { get; set; }

		/// <summary>
		/// Gets or sets 保留字段2
		/// </summary>
		public string Reserve2 { get; set; }

		/// <summary>
		/// Gets or sets 保留字段3
		/// </summary>
		public string Reserve3 { get; set; }

		/// <summary>
		/// Gets or sets 保留字段4
		/// </summary>
		public string Reserve4 { get; set; }

		/// <summary>
		/// Gets or sets 保留字段5
		/// </summary>
		public string Reserve5 { get; set; }

        /// <summary>
        /// Gets or sets 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Gets or sets 创建日期
        /// </summary>
        public System.DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets 修改日期
        /// </summary>
        public System.DateTime UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets 操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets 逻辑删除
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// Gets or sets 是否周期校准
        /// </summary>
        public bool? IsCycleCal { get; set; }

		/// <summary>
		/// Gets or sets 排序号
		/// </summary>
		public long? SortNumber { get; set; }
		
		/// <summary>
		/// Gets or sets 可用接口列表
		/// </summary>
		public string AssemblyEntry { get; set; }

		/// <summary>
		/// Gets or sets 将设备项一栏
		/// </summary>
		public byte? IntoSchedule { get; set; }
		
        #endregion

        #region Not Database Column Fields

        /// <summary>
        /// This property and the other properties marked NotMapped are left out of the database
        /// mapping.
        /// </summary>
        [NotMapped]
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            get
            {
                // When no unit is stored, this returns CalibrationIntervalDateType.None rather
                // than null.
                if (CalIntervalDateType.HasValue) return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else return CalibrationIntervalDateType.None;
            }
            set
            {
                // Setting this writes the unit ID into CalIntervalDateType, which is the column
                // that gets stored.
                CalIntervalDateType = value.ID;
            }
        }

        /// <summary>
        /// Gets 设备周期校准间隔 
        /// </summary>
        [NotMapped]
        public string CalIntervalDateStr
        {
            get
            {
                // The text is empty unless the interval value and unit are both set and IsCycleCal
                // is true; a null IsCycleCal counts as false.
                if (CalIntervalDateType.HasValue && CalIntervalValue.HasValue && (IsCycleCal == true))
                {
                    // The value and the unit text are joined with no separator between them.
                    return string.Format("{0}{1}", CalIntervalValue.Value.ToString(), CalIntervalDateTypeObject.ToString());
                }
                else return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets 校准证书编号
        /// </summary>
		public string CertNo
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets 校准日期
        /// </summary>
		public System.DateTime? CalDate
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets 到期日期
        /// </summary>
		public System.DateTime? DueDate
        {
            get;
            set;
        }

        /// <summary>
		/// Gets or sets 校准不确定度
        /// </summary>
		public string Uncertainty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 扩展不确定度误差

        /// </summary>
        public string ExtendUncertainty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 被测件溯源机构

        /// </summary>
        public string TraceabilityInstitution
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 被测件溯源标准

        /// </summary>
        public string TraceabilityStandard
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 采集卡溯源机构

        /// </summary>
        public string STDTraceabilityInstitution
        {
            get;
            set;
        }

       /// <summary>
        /// Gets or sets 采集卡溯源标准

       /// </summary>
        public string STDTraceabilityStandard
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 采集卡证书编号

        /// </summary>
        public string SocialPubSTDCertNo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets 保存当前扫描版面报批稿的绝对路径
        /// </summary>
        public string PhotogravureDataPath
        {
            get { return _PhotogravureDataPath; }
            set { if (SetPropertyValue(ref _PhotogravureDataPath, value, "PhotogravureDataPath")) { } }
        }
        private string _PhotogravureDataPath;

        /// <summary>
        ///  Gets or sets 周期校准记录，校准过程中所使用的模块信息记录
        /// </summary>
        public string RecordRemark { get; set; }

		#region ISelectedObject,ISequencedObject Interface Property

		/// <summary>
		/// Gets or sets a value indicating whether the object is selected.
		/// </summary>
		[NotMapped]
		public bool IsSelected
		{
			get { return _isSelected; }
			set { SetPropertyValue(ref _isSelected, value, "IsSelected"); }
		}
		private bool _isSelected;

		/// <summary>
		/// Gets or sets the item's sequence number.
		/// </summary>
		[NotMapped]
		public int SequenceNumber
		{
			get { return _sequenceNumber; }
			set
			{
				// The display name embeds SequenceNumber, so bindings on it must be told to
				// refresh whenever the number changes.
				if (SetPropertyValue(ref _sequenceNumber, value, "SequenceNumber"))
				{
					RaisePropertyChanged("DeviceNameWithSequenceNumber");
				}
			}
		}
		private int _sequenceNumber;

		#endregion

		/// <summary>
		/// Gets 设备的类型（仪器，标准，基本装置）
		/// </summary>
		[NotMapped]
		public DeviceType DeviceType
		{
			// DeviceType is not stored on its own; it is read from and written to DeviceTypeID.
			get { return DeviceType.Parse(DeviceTypeID); }
			set { DeviceTypeID = value.ID; }
		}

		/// <summary>
        /// Gets 前编号加上设备名称
		/// </summary>
		[NotMapped]
        public string DeviceNameWithSequenceNumber
		{
			get
			{
				// For example, sequence 3 and name "DMM" give "3#DMM".
				return string.Format("{0}#{1}", SequenceNumber, DeviceName);
			}
		}

		/// <summary>
		/// Gets or sets 设备内部配置项的ID
		/// </summary>
		[NotMapped]
		public string InnerConfigID
		{
			get { return _innerConfigID; }
			set { SetPropertyValue(ref _innerConfigID, value, "InnerConfigID"); }
		}
		private string _innerConfigID;

		/// <summary>
		/// Gets or sets 设备实现的接口列表
		/// </summary>
		[NotMapped]
		public List<DeviceInterfaceAttribute> ImplementInterfaces
		{
			get { return _implementInterfaces; }
			set { SetPropertyValue(ref _implementInterfaces, value, "ImplementInterfaces"); }
		}
		private List<DeviceInterfaceAttribute> _implementInterfaces;

		/// <summary>
        /// Gets 设备绑定项实现的接口列表
		/// </summary>
		[NotMapped]
		public string InterfaceBindValue
		{
			get
			{
				var interfaces = ImplementInterfaces;
				// This returns the InterfaceName of each implemented interface, separated by "|",
				// for example "A|B". With no interfaces it returns an empty string.
				if (interfaces == null || interfaces.Count == 0) return "";
				var strBindList = "";
				for (int i = 0; i < interfaces.Count; i++)
				{
					if (i == 0) strBindList = interfaces[i].InterfaceName;
					else strBindList = strBindList + "|" + interfaces[i].InterfaceName;
				}
				return strBindList;
			}
		}
		
		[NotMapped]
		public BitmapImage LogoPicture
        {
			// A new BitmapImage is decoded from the stored bytes on every read, so two reads never
			// return the same instance.
			get { return GetImage(LogoOriginalData); }
			set
			{
				// Assigning null is ignored, and the stored logo bytes stay as they were.
				if (value != null)
				{
					try
					{
						// Only an image whose StreamSource is a MemoryStream can be stored. Any
						// other source leads to an exception that is swallowed, and
						// LogoOriginalData keeps its old value.
						var memoryStream = value.StreamSource as System.IO.MemoryStream;
						LogoOriginalData = memoryStream.ToArray();
						RaisePropertyChanged("LogoPicture");
					}
					catch { }
				}
			}
		}

		public BitmapImage GetImage(byte[] data)
		{
			if (data == null)
				return null;

			BitmapImage image = new BitmapImage();
			image.BeginInit();
			// The image reads from a stream over the byte array itself; replacing LogoOriginalData
			// later does not change an image that was already built.
			image.StreamSource = new MemoryStream(data);
			image.EndInit();

			return image;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>Instance of object.</returns>
		public object Clone()
		{
			var copy = MemberwiseClone() as LabDeviceView;
			try
			{
				// A copy from MemberwiseClone shares every reference field with the source,
				// including the ImplementInterfaces list; this step gives the copy its own list
				// built from the driver type named in AssemblyEntry, so changes to one list do not
				// show in the other.
				if (!string.IsNullOrEmpty(copy.AssemblyEntry))
				{
					var type = Type.GetType(copy.AssemblyEntry);
					copy.ImplementInterfaces = new List<DeviceInterfaceAttribute>(DeviceInterfaceHelper.GetDefinedInterfaces(type));
				}
			}
			catch { }
			return copy;
		}

		public bool IsContainDeviceInterfaces(string interfaceList)
		{
			// With no interface list loaded, or an empty request, the answer is false rather than
			// true, so an unloaded device never passes a required-interface check.
			if (ImplementInterfaces == null || string.IsNullOrEmpty(interfaceList)) return false;
			// The request is a comma-separated list of interface IDs, for example "A,B". Each ID
			// the device implements is struck off, and the device qualifies only when nothing is
			// left. A requested ID listed twice is removed only once, so a duplicate in the
			// request makes the check fail.
			var res = new List<string>(interfaceList.Split(','));
			for (int i = 0; i < ImplementInterfaces.Count; i++)
			{
				if (res.Contains(ImplementInterfaces[i].InterfaceID))
				{
					res.Remove(ImplementInterfaces[i].InterfaceID);
				}
			}
			return res.Count == 0;
		}

		public static void LoadDeviceInterfaces(ObservableCollection<LabDeviceView> labDevice)
		{
			for (int i = 0; i < labDevice.Count; i++)
			{
				List<DeviceInterfaceAttribute> interfaceAttribute = new List<DeviceInterfaceAttribute>();

				// An entry that does not resolve to a type is logged and skipped, so that device
				// keeps whatever ImplementInterfaces it had before, which may be null.
				Type classType = string.IsNullOrEmpty(labDevice[i].AssemblyEntry) ? null : Type.GetType(labDevice[i].AssemblyEntry);
				if (classType == null)
				{
					Cal2Logger.Instance.Warn("No found assembly:" + labDevice[i].AssemblyEntry);
					continue;
				}
				Type[] types = classType.GetInterfaces();
				// Only interfaces carrying DeviceInterfaceAttribute are listed, and for each one
				// only its first such attribute is used.
				for (int ii = 0; ii <= types.Length - 1; ii++)
				{
					//Get DeviceInterfaceAttribute		
					object[] attr = types[ii].GetCustomAttributes(typeof(DeviceInterfaceAttribute), false);
					if (attr != null && attr.Length > 0)
					{
						interfaceAttribute.Add(attr[0] as DeviceInterfaceAttribute);
					}
				}
				labDevice[i].ImplementInterfaces = interfaceAttribute;
			}
		}

		/// <summary>
		/// 创建设备的实例化
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		public static ISolutionDevice CreateCommInstance(LabDeviceView device)
		{
			// With no device or no AssemblyEntry this returns null. If the type does not implement
			// ISolutionDevice, the result is also null.
			if (device == null || string.IsNullOrEmpty(device.AssemblyEntry)) return null;
			Type classType = Type.GetType(device.AssemblyEntry);
			ISolutionDevice instance = Activator.CreateInstance(classType) as ISolutionDevice;
			return instance;
		}
        #endregion
    }
}
