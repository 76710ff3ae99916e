/*
 * One timestamped log entry about calibration progress, with a message, an optional remark and a
 * state type. It can be bound through property-change notifications and is marked [Serializable].
 * The display string for the time is computed from RecordTime on every read.
 */
using System;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Newtonsoft.Json;


namespace Cal2.DomainModel.TestConfiguration
{
	[Serializable]
	public class CalibrateProcessInfo : SimpleViewModel
	{
		private DateTime _RecordTime;

		[NonSerialized]
		private string _RecordTimeString;

		private string _Message;

		private string _Remark;

		private CalProcessStateType _CalProcessStateType;

		/// <summary>
		/// 日志记时时间,可更新
		/// </summary>
		public DateTime RecordTime
		{
			get { return this._RecordTime; }
			set
			{
				this.SetPropertyValue<DateTime>(ref this._RecordTime, value, "RecordTime");
				// RecordTimeString has no field of its own behind it, so its change is raised here
				// for bindings to refresh it.
				RaisePropertyChanged("RecordTimeString");
			}
		}

		/// <summary>
		/// ToString时间属性
		/// </summary>
		public string RecordTimeString
		{
			// Joins the short date and the long time with a space, formatted in the current
			// culture, so the text differs between machines.
			get { return RecordTime.ToShortDateString() + " " + RecordTime.ToLongTimeString(); }

		}

		/// <summary>
		/// 消息
		/// </summary>
		public string Message
		{
			get { return this._Message; }
			set { this.SetPropertyValue<string>(ref this._Message, value, "Message"); }
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return this._Remark; }
			set { this.SetPropertyValue<string>(ref this._Remark, value, "Remark"); }
		}

		/// <summary>
		/// 消息类型
		/// </summary>
		public CalProcessStateType CalProcessStateType
		{
			get { return this._CalProcessStateType; }
			// This uses the expression-based overload, so the property name comes from the lambda
			// and is not a string literal.
			set { this.SetPropertyValue<CalProcessStateType>(ref this._CalProcessStateType, value, () => this.CalProcessStateType); }
		}

		#region Ctor

		/// <summary>
		/// The parameterless constructor leaves RecordTime at DateTime.MinValue and Message and
		/// Remark at null.
		/// </summary>
		public CalibrateProcessInfo() { }
		public CalibrateProcessInfo(string message)
		{
			// Stamps the entry with local time, not UTC, at the moment it is built.
			RecordTime = DateTime.Now;
			Message = message;
		}

		/// <summary>
		/// Chains to the message constructor, so RecordTime and Message are set before Remark.
		/// </summary>
		public CalibrateProcessInfo(string message, string remark)
			: this(message)
		{
			Remark = remark;
		}
		#endregion


	}
}
