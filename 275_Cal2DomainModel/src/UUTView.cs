using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Windows;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Multimeter;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using System.Windows.Media;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel
{
	public class UUTView : SimpleViewModel,ISequencedObject,ICheckedObject
	{
		#region Private Members
		private Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel _TemperatureCalibrationLevel;
		private GlassLiquidThermometerCalibrationLevel _GlassLiquidThermometerLevel;
		private bool _IsChecked;
		private Visibility _Visibility = Visibility.Visible;
		private string _ModelID;
		#endregion

		public UUTView()
		{
			// The handler is registered so the base helpers (SetPropertyValue,
			// RaisePropertyChanged) can raise this class's own PropertyChanged event.
			this.RegisterPropertyChangedHandler(() => PropertyChanged);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#region Public Property

		#region CommonProperty
		/// <summary>
		/// 唯一标识
		/// </summary>
		public string UUTID { get; set; }
		/// <summary>
		/// 设备分类: 压力 温度等
		/// </summary>
		public int? UUTClassID { get; set; }
		/// <summary>
		/// 分类二级： 20压力真空计 30压力表 40压力变送器
		/// </summary>
		public int? UUTTypeID { get; set; }
		/// <summary>
		/// 分类第三级：ABS绝对 ADI大气
		/// </summary>
		public int? UUTSubTypeID { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 出厂编号
		/// </summary>
		public string FactoryNo { get; set; }
		/// <summary>
		/// 样机编号
		/// </summary>
		public string SampleNo { get; set; }
		/// <summary>
		/// 托工编号
		/// </summary>
		public string ConsignationNo { get; set; }
		/// <summary>
		/// 设备编号
		/// </summary>
		public string DUTNo { get; set; }
		/// <summary>
		/// 制造商
		/// </summary>
		public string ManufacturerName { get; set; }
		/// <summary>
		/// 生产日期
		/// </summary>
		public DateTime? ManufactureDate { get; set; }
		/// <summary>
		///设备型号
		/// </summary>
		public string Model { get; set; }
		/// <summary>
		/// 设备型号
		/// </summary>
		public string ModelSummary { get; set; }
		/// <summary>
		/// 工作介质(1空气气体；2油；3水汽；4液体)
		/// </summary>
		public string WorkMedium { get; set; }
		/// <summary>
		/// 安装位置
		/// </summary>
		public string InstallLocation { get; set; }
		/// <summary>
		/// 接头类型
		/// </summary>
		public string ConnectionType { get; set; }
		/// <summary>
		/// 其他信息
		/// </summary>
		public string OtherInformation { get; set; }
		/// <summary>
		/// 扩展不确定度
		/// </summary>
		public string Uncertainty { get; set; }
		/// <summary>
		/// 是否循环校准
		/// </summary>
		public bool? IsCycleCal { get; set; }
		/// <summary>
		/// 校准周期的数值部分 
		/// </summary>
		public byte? CalInterval { get; set; }
		/// <summary>
		/// 校准周期部分，如年 月 
		/// </summary>
		public byte? CalIntervalDateType { get; set; }
		/// <summary>
		/// 校准时间
		/// </summary>
		public DateTime? CalDate { get; set; }
		/// <summary>
		/// 最后一次校准时间
		/// </summary>
		public DateTime? DueDate { get; set; }
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark { get; set; }
		#endregion

		#region InputOutputRangeProperty
		/// <summary>
		/// 输入下限类型
		/// </summary>
		public long? InputSignalTypeID { get; set; }
		/// <summary>
		/// 输入下限
		/// </summary>
		public double? InputSignalLRV { get; set; }
		/// <summary>
		/// 输入上限
		/// </summary>
		public double? InputSignalURV { get; set; }
		/// <summary>
		/// 输入单位
		/// </summary>
		public string InputSignalUnit { get; set; }
		/// <summary>
		/// 输入单位
		/// </summary>
		public string InputSignalUnit2 { get; set; }
		/// <summary>
		/// 输入信号 点 例如4-20MA
		/// </summary>
		public string InputSignalString { get; set; }
		/// <summary>
		/// 输出下限类型
		/// </summary>
		public long? OutputSignalTypeID { get; set; }
		/// <summary>
		/// 输出下限
		/// </summary>
		public double? OutputSignalLRV { get; set; }
		/// <summary>
		/// 输出上限
		/// </summary>
		public double? OutputSignalURV { get; set; }
		/// <summary>
		/// 输出单位
		/// </summary>
		public string OutputSignalUnit { get; set; }
		/// <summary>
		/// 输出信号 点 例如4-20MA
		/// </summary>
		public string OutputSignalString { get; set; }
		/// <summary>
		/// 输出信号绑定属性
		/// </summary>
		[NotMapped]
		public string OutputSignalBindingString
		{
			get
			{
				// This subtype always displays "HART" regardless of the stored OutputSignalString.
				if (UUTSubTypeID.HasValue && UUTSubTypeID.Value == 10030020)
				{
					return "HART";
				}
				return OutputSignalString;
			}
			// The empty setter lets two-way bindings write without error. Written values are
			// discarded, and the property always re-derives its value from the stored fields.
			set
			{

			}
		}

		/// <summary>
		/// 精度类型
		/// </summary>
		public byte? ToleranceType { get; set; }
		/// <summary>
		/// 精度 读数 有些设备需要这样
		/// </summary>
		public double? ToleranceReading { get; set; }
		/// <summary>
		/// 精度 跨度 有些设备只这样
		/// </summary>
		public double? ToleranceSpan { get; set; }
		/// <summary>
		/// 精度 跨度 适用于湿度
		/// </summary>
		public double? ToleranceSpan2 { get; set; }
		/// <summary>
		/// 精度 单位
		/// </summary>
		public string ToleranceUnit { get; set; }
		/// <summary>
		/// 精度等级描述名
		/// </summary>
		public string ToleranceLevelString { get; set; }
		/// <summary>
		/// 分辨力
		/// </summary>
		public double? Resolution { get; set; }
		/// <summary>
		/// 传感器类型
		/// </summary>
		public byte? SensorType { get; set; }
		/// <summary>
		/// 传输函数类型
		/// </summary>
		public byte? TransferFuncation { get; set; }
		/// <summary>
		/// 开关量 置最大输出
		/// </summary>
		public bool? Shotpin { get; set; }
		/// <summary>
		/// 开关量 置最小输出
		/// </summary>
		public bool? Shotpin2 { get; set; }
		#endregion

		#region TracingProperty
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime? CreateDate { get; set; }
		/// <summary>
		/// 更新时间
		/// </summary>
		public DateTime? UpdateDate { get; set; }
		/// <summary>
		/// 操作员
		/// </summary>
		public string Operator { get; set; }
		/// <summary>
		/// 是否删除
		/// </summary>
		public bool? IsDelete { get; set; }
		/// <summary>
		/// 保留号1 字符串
		/// </summary>
		public string ReserveNoOne { get; set; }
		/// <summary>
		/// 保留号2 字符串
		/// </summary>
		public string ReserveNoTwo { get; set; }
		/// <summary>
		/// 安装方式
		/// </summary>
		public string InstallMode { get; set; }
		/// <summary>
		/// 设备接受日期
		/// </summary>
		public DateTime? ReceiveDate { get; set; }
		/// <summary>
		/// 类别信息
		/// </summary>
		public string UUTCategoryName { get; set; }
		/// <summary>
		/// 客户
		/// </summary>
		public string CustomerName { get; set; }
		/// <summary>
		/// 校准状态
		/// </summary>
		public int? CalStatusID { get; set; }
		/// <summary>
		/// 单通，双通，三通
		/// </summary>
		public int? ElectricContactTypeID { get; set; }
		/// <summary>
		/// 是否可调设定值
		/// </summary>
		public int? CanAdjustSwitchSetPointID { get; set; }
		/// <summary>
		/// 是否可调死区
		/// </summary>
		public int? CanAdjustSwitchDeadbandID { get; set; }
		/// <summary>
		/// 是否可切换控制方式
		/// </summary>
		public int? SwitchControlModeID { get; set; }
		/// <summary>
		/// 适用环境
		/// </summary>
		public int? ServiceConditionID { get; set; }
		/// <summary>
		/// 压力传感器的工作特牲曲线
		/// </summary>
		public byte? SensorWorkLineID { get; set; }
		/// <summary>
		/// 压力传感器的输出信号方式
		/// </summary>
		public byte? SensorLineTypeID { get; set; }
		/// <summary>
		/// 可调设备是否可校准
		/// </summary>
		public int? ElectricContactAdjustTypeID { get; set; }
		/// <summary>
		/// 新设备 设备类别
		/// </summary>
		public string NewCategoryID { get; set; }
		/// <summary>
		/// 新的客户名称
		/// </summary>
		public string NewCustomerID { get; set; }
		public string CalFee { get; set; }
		public bool? IsTemplate { get; set; }
		public string TMPLevelID { get; set; }
		/// <summary>
		/// RTD 电阻温度使用类型三线制还是四线制
		/// </summary>
		public byte? RTDWireTypeID { get; set; }
		/// <summary>
		/// RTD 铂热电阻类型
		/// </summary>
		public byte? RTDComponentTypeID { get; set; }
		/// <summary>
		/// TC 热电偶热电极线径
		/// </summary>
		public double? TCDiameter { get; set; }
		/// <summary>
		/// 浸入 全浸 半浸
		/// </summary>
		public byte? ImmersionModeID { get; set; }
		#endregion
		#endregion

		/// <summary>
		/// The UUT type's name, filled in for display by the UUT list query; not stored.
		/// </summary>
		[NotMapped]
		public string UUTTypeName { get; set; }

		/// <summary>
		/// The tester's name, filled in for display by the UUT list query; not stored.
		/// </summary>
		[NotMapped]
		public string TesterName { get; set; }

		#region Private Property
		/// <summary>
		/// 排序编号
		/// </summary>
		[NotMapped]
		public int SequenceNumber
		{
			// The value is kept by the base class's backing store, not a field; like the other
			// NotMapped properties it is not persisted.
			get { return this.GetBackingValue(() => this.SequenceNumber); }
			set { this.SetBackingValue(() => this.SequenceNumber, value); }
		}

		/// <summary>
		/// 是否选中
		/// </summary>
		[NotMapped]
		public bool IsChecked
		{
			get { return _IsChecked; }
			set
			{
				// Notification fires only on an actual change, which avoids redundant UI updates
				// for selection.
				if (_IsChecked == value)
					return;
				_IsChecked = value;
				this.OnPropertyChanged("IsChecked");
			}
		}

		/// <summary>
		/// 设备大类名称
		/// </summary>
		[NotMapped]
		public UUTClassification CurrentUUTClassification
		{
			get
			{
				if (!UUTClassID.HasValue)
				{
					return null;
				}
				// The getter returns null whenever the ID is absent, so bindings must tolerate
				// null.
				return UUTTypeHelper.GetUUTClassification(UUTClassID.Value);
			}
		}

		/// <summary>
		/// 设备第二级大类名称
		/// </summary>
		[NotMapped]
		public UUTType CurrentUUTType
		{
			get
			{
				if (!UUTTypeID.HasValue)
				{
					return null;
				}
				return UUTTypeHelper.GetUUTType(UUTTypeID.Value);
			}
		}

		/// <summary>
		/// 设备第三级大类名称
		/// </summary>
		[NotMapped]
		public UUTType CurrentUUTSubType
		{
			get
			{
				if (!UUTSubTypeID.HasValue)
				{
					return null;
				}
				return UUTTypeHelper.GetUUTSubType(UUTSubTypeID.Value);
			}
		}

		/// <summary>
		/// 设备的使用环境条件
		/// </summary>
		[NotMapped]
		public ServiceConditionType ServiceCondition
		{
			get
			{
				if (!ServiceConditionID.HasValue)
				{
					return ServiceConditionType.Unknown;
				}
				return ServiceConditionType.GetServiceConditionType(ServiceConditionID.Value);
			}
			set
			{
				// Only the ID is persisted. The getter maps a null ID back to Unknown.
				ServiceConditionID = value.ID;
			}
		}

		/// <summary>
		/// 校准周期 根据类型转换成字符串
		/// </summary>
		[NotMapped]
		public string CalibrationIntervalString
		{
			get
			{
				// A null IsCycleCal does not count as false, so the interval text is still built
				// when the flag is unset.
				if (IsCycleCal == false || !CalIntervalDateType.HasValue || !CalInterval.HasValue)
				{
					return string.Empty;
				}
				CalibrationIntervalDateType calIntervalDateType = CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
				if (calIntervalDateType == null || calIntervalDateType == CalibrationIntervalDateType.None)
				{
					return string.Empty;
				}
				else
				{
					// For example, 12 with a month type gives "12 " followed by that type's text.
					return CalInterval.Value.ToString() + " " + calIntervalDateType.ToString();
				}
			}
		}

		/// <summary>
		/// 精度字符串
		/// </summary>
		[NotMapped]
		public string ToleranceString
		{
			get
			{
				if (ToleranceType == null)
				{
					return string.Empty;
				}
				string _ToleranceString = string.Empty;
				// 温度的特殊处理
				if (UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
				{
					switch (ToleranceType.Value)
					{
						case 10:
							_ToleranceString = string.Format("{0}%FS", ToleranceSpan);
							break;
						case 20:
							// ASMEGradeType.Parse receives the nullable ToleranceReading as it is
							// stored.
							_ToleranceString = ASMEGradeType.Parse(this.ToleranceReading).Description;
							break;
						case 30:
							_ToleranceString = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
							break;
						case 40:
							// A whole-number span is forced to one decimal, so 1 shows as "1.0".
							// Any other value uses the default formatting, so 0.25 stays "0.25".
							// When ToleranceSpan is null the modulo test is false and the value is
							// passed through unformatted.
							if (ToleranceSpan % 1 == 0)
							{
								_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan.Value.ToString("f1"));
							}
							else
							{
								_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
							}
							break;
						case 50:
							_ToleranceString = string.Format("±{0}{1}", this.ToleranceSpan, InputSignalUnit);
							break;
						default:
							break;
					}
					return _ToleranceString;
				}
				/*
                压力表，过程仪表，压力变送器
                 * 可简单使用类别+第二级分类
                 */
				if (UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
				{
					//压力变送器 目前在业务盖留作（±0.05%RDG± 5级） 
					if (UUTTypeID == UUTTypeConstant.T_THERMISTOR)
					{
						//目前在业务盖留作（±0.05%RDG± 5级） 
						if (Shotpin2 ?? false)
						{
							// For this transmitter type with Shotpin2 set, the output signal
							// limits are shown as reading and band tolerances. This returns before
							// the ToleranceType switch is consulted.
							return string.Format("±{0}%(R) /±{1}%(B)", OutputSignalLRV, OutputSignalURV);
						}
					}

					switch (ToleranceType.Value)
					{
						case 10:
							_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceLevelString);//3 1/2位数字  
							break;
						case 15:
							if (ToleranceSpan % 1 == 0)
							{
								_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan.Value.ToString("f1"));
							}
							else
							{
								_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan);
							}
							break;
						case 20:
							_ToleranceString = string.Format("{0}%FS", ToleranceSpan);
							break;
						case 30:
							_ToleranceString = string.Format("±{0}{1}", this.ToleranceSpan, InputSignalUnit);
							break;
						case 38:
							_ToleranceString = string.Format("({0}~{1}){2}", this.ToleranceSpan, this.ToleranceReading, InputSignalUnit);
							break;
						case 40:
							_ToleranceString = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");//自定义
							break;
						default:
							break;
					}
					return _ToleranceString;
				}
				/*
                 * 如果设备属于过程仪表大类 则要精度 如果精度字段没有值，则跳过./如果是其他的大类，则不进行处理
                 * 精度 是按不同类型区分的
                 */
				if (UUTClassID.HasValue && UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
				{
					switch (ToleranceType.Value)
					{
						case 10:
							_ToleranceString = string.Format("{0}%FS", ToleranceSpan); //0.25% FS
							break;
						case 20:
							_ToleranceString = ASMEGradeType.Parse(this.ToleranceReading).Description; // 0.25级
							break;
						case 30:
							_ToleranceString = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED"); //  自定义
							break;
						case 40:
							_ToleranceString = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan);// 2级
							break;
						default:
							break;
					}
					return _ToleranceString;
				}

				/*
                 * 湿度，精度跟温度的处理是一样的 其余采用精度 精度范围类型两个字段
                 */
				if (UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
				{
					// This branch uses TemperatureUnitObject, so the unit comes from
					// InputSignalUnit, the same way as for temperature devices. An empty unit
					// gives Unit.unknown.
					if (ToleranceType == AccuracyType.Custom.TypeID)
					{
						if (ToleranceSpan == null)
						{
							_ToleranceString = "自定义";
						}
						else
						{
							_ToleranceString = string.Format("±{0}{1},自定义", this.ToleranceSpan, TemperatureUnitObject.Display);
						}
					}
					else
					{
						// When exactly one of the two spans is present, only that part is shown.
						// When both are null, the first branch prints "±" followed by an empty
						// value and "%RH".
						if (ToleranceSpan == null || ToleranceSpan2 == null)
						{
							if (ToleranceSpan == null)
							{
								_ToleranceString = string.Format("±{0}%RH", ToleranceSpan2);
							}
							else
							{
								_ToleranceString = string.Format("±{0}{1}", this.ToleranceSpan, TemperatureUnitObject.Display);
							}
						}
						else
						{
							_ToleranceString = string.Format("±{0}{1},±{2}%RH", this.ToleranceSpan, TemperatureUnitObject.Display, ToleranceSpan2);
						}
					}
					return _ToleranceString;
				}

				//默认返回空
				return string.Empty;
			}
		}

		/// <summary>
		/// 校准完成状态选项集合
		/// </summary>
		[NotMapped]
		public List<CalibrationFinishStatus> CalibrationFinishStatusList
		{
			get
			{

				return CalibrationFinishStatus.GetAllCalibrationStatus();
			}
		}

		/// <summary>
		/// 校准状态
		/// </summary>
		[NotMapped]
		public UUTCalStatus CalStatus
		{
			get
			{
				if (!CalStatusID.HasValue)
					return UUTCalStatus.Unknow;
				else
					return UUTCalStatus.Parse(CalStatusID.Value);
			}
		}

		/// <summary>
		/// 温度单位对象
		/// </summary>
		[NotMapped]
		public Unit TemperatureUnitObject
		{
			// An empty or null unit maps to Unit.unknown instead of parsing it.
			get { return string.IsNullOrEmpty(InputSignalUnit) ? Unit.unknown : TemperatureUnit.Parse(InputSignalUnit); }
			set 
			{
				// Setting this stores the unit's display text in InputSignalUnit, which also
				// changes the unit used by ToleranceString. The notification is raised for
				// "RangeString", not for this property.
				InputSignalUnit = value.Display;
				RaisePropertyChanged("RangeString");
			}
		}

		/// <summary>
		/// 电阻温度的类型
		/// </summary>
		[NotMapped]
		public Cal2.DomainModel.Temperatures.RTDWireType RTDWireType
		{
			get
			{
				// Without a stored code, four-wire is the default, and the setter persists the
				// choice through the ID.
				if (!RTDWireTypeID.HasValue)
					return Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
				else
					return Cal2.DomainModel.Temperatures.RTDWireType.Parse(RTDWireTypeID.Value);
			}
			set
			{
				RTDWireTypeID = value.ID;
				RaisePropertyChanged("RTDWireType");
			}
		}

		/// <summary>
		/// 电阻温度的类型
		/// </summary>
		[NotMapped]
		public Cal2.DomainModel.Temperatures.RTDComponentType RTDComponentType
		{
			get
			{
				// Without a stored code, wire-wound is the default.
				if (!RTDComponentTypeID.HasValue)
					return Cal2.DomainModel.Temperatures.RTDComponentType.WireWound;
				else
					return Cal2.DomainModel.Temperatures.RTDComponentType.Parse(RTDComponentTypeID.Value);
			}
			set
			{
				RTDComponentTypeID = value.ID;
				RaisePropertyChanged("RTDComponentType");
			}
		}
		/// <summary>
		/// 温度设备校准必须附加的参数
		/// </summary>
		[NotMapped]
		public Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel TemperatureCalibrationLevel
		{
			get { return _TemperatureCalibrationLevel; }
			set
			{
				this.SetPropertyValue(ref _TemperatureCalibrationLevel, value, "TemperatureCalibrationLevel");
			}
		}
		/// <summary>
		/// 温度设备校准 玻璃液体温标的浸入类型
		/// </summary>
		[NotMapped]
		public ThermometerImmersionMode ImmersionModeObject
		{
			get
			{
				// Without a stored code, full immersion is the default.
				if (!ImmersionModeID.HasValue)
				{
					return ThermometerImmersionMode.FullThermometer;
				}
				else
				{
					return ThermometerImmersionMode.Parse(ImmersionModeID.Value);
				}
			}
			set
			{
				ImmersionModeID = value.ID;
				RaisePropertyChanged("ImmersionModeObject");
			}
		}
		/// <summary>
		/// 玻璃液体温标的校准等级
		/// </summary>
		[NotMapped]
		public GlassLiquidThermometerCalibrationLevel GlassLiquidThermometerLevel
		{
			get
			{
				if (SensorType.HasValue)
				{
					return GlassLiquidThermometerCalibrationLevel.Parse(SensorType.Value);
				}
				else
				{
					return GlassLiquidThermometerCalibrationLevel.General;
				}
			}
			set
			{
				// The backing field only decides whether a change notification fires. The getter
				// ignores it and always re-derives the level from SensorType, so SensorType is
				// updated only when SetPropertyValue reports a change.
				if (SetPropertyValue(ref _GlassLiquidThermometerLevel, value, "GlassLiquidThermometerLevel"))
				{
					SensorType = value.ID;
				}
			}
		}
		/// <summary>
		/// 万用表的显示位数
		/// </summary>
		[NotMapped]
		public DisplayBitsType DisplayBitsType
		{
			get
			{
				try
				{
					// Resolution holds the digit-count code as a double, so it is cast to byte
					// before the enum lookup. When Resolution is null, .Value throws and the catch
					// returns the 4.5-digit default; a value with no matching member still
					// converts without throwing.
					DisplayBitsType _DisplayBitsType = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), (byte)Resolution.Value);
					return _DisplayBitsType;
				}
				catch
				{
					return DisplayBitsType.FourPointFiveBits;//默认为4.5位
				}
			}
			set
			{
				// This writes the enum's byte value back into Resolution, so the DisplayBitsType
				// getter reads it back unchanged. The multimeter display digits and the numeric
				// resolution share this one stored field.
				Resolution = (byte)value;
				RaisePropertyChanged(() => DisplayBitsType);
			}
		}
		/// <summary>
		/// 数字多用表的有无通讯接口
		/// </summary>
		[NotMapped]
		public ComunicationInterfaceType ComunicationInterfaceType
		{
			get
			{
				// SensorType is shared with GlassLiquidThermometerLevel and
				// ComunicationInterfaceType. Any stored code other than Exist's ID, including
				// null, reads back as None.
				if (SensorType == ComunicationInterfaceType.Exist.ID)
					return ComunicationInterfaceType.Exist;
				else
					return ComunicationInterfaceType.None;
			}
			set
			{
				// Writing here overwrites the same SensorType field that
				// GlassLiquidThermometerLevel reads, so only one of the two meanings can be stored
				// per device.
				SensorType = (byte)value.ID;
				RaisePropertyChanged(() => ComunicationInterfaceType);
			}
		}

		/// <summary>
		/// 控件是否可见
		/// </summary>
		[NotMapped]
		public Visibility Visibility
		{
			get { return _Visibility; }
			set
			{
				SetPropertyValue(ref _Visibility, value, () => Visibility);
			}
		}
		/// <summary>
		/// 设备型号
		/// </summary>
		[NotMapped]
		public string ModelID
		{
			get
			{
				return _ModelID;
			}
			set
			{
				SetPropertyValue(ref _ModelID, value, () => ModelID);
			}
		}



		#endregion
	}
}
