/*
 * Implements a keyboard- and mouse-driven pressure dial. Each Resolution step moves the pointer 12
 * degrees, and the face shows ±10 steps (±120 degrees) around a MiddleValue that scrolls by 10
 * steps when the pointer would pass an edge. Every pointer change goes through PointerAngle, which
 * turns the angle into a value, clamps it for shotpin ranges, updates the value text and its
 * colour, and scrolls the face. The message constructor and StartDialControl both load the range
 * and shotpin before resolution and set point. Enter, the OK button or a single click hand the
 * chosen value to the view model through OutputMethod.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.TestProgramBase
{
	public partial class DialControl : UserControl
	{
		/// <summary>
		/// Which end of the range the dial is held against; GetShotpinPosition chooses Low or High,
		/// and Unknown means no clamping.
		/// </summary>
		private enum ShotpinPosition
		{
			Unknown = 0,
			Low = 1,
			High = 2,
		}
		#region Dependency Property

		public static readonly DependencyProperty TestProgramViewModelProperty =
			DependencyProperty.Register("TestProgramViewModel", typeof(PressureTestProgramBaseViewModel),
			typeof(DialControl), null);

		public static readonly DependencyProperty SetPointProperty =
			DependencyProperty.Register("SetPoint", typeof(double), typeof(DialControl), new PropertyMetadata(0.0));
		public static readonly DependencyProperty CurrentPointValueProperty =
			DependencyProperty.Register("CurrentPointValue", typeof(double), typeof(DialControl), new PropertyMetadata(0.0));
		public static readonly DependencyProperty ResolutionProperty =
			DependencyProperty.Register("Resolution", typeof(double), typeof(DialControl), new PropertyMetadata(0.0));
		public static readonly DependencyProperty ToleranceProperty =
			DependencyProperty.Register("Tolerance", typeof(double), typeof(DialControl), new PropertyMetadata(0.0));

		/// <summary>
		/// NaN defaults make GetShotpinPosition return Unknown until a range is given, because both
		/// of its comparisons with NaN are false.
		/// </summary>
		public static readonly DependencyProperty RangeStartProperty =
			DependencyProperty.Register("RangeStart", typeof(double), typeof(DialControl), new PropertyMetadata(Double.NaN));
		public static readonly DependencyProperty RangeEndProperty =
			DependencyProperty.Register("RangeEnd", typeof(double), typeof(DialControl), new PropertyMetadata(Double.NaN));
		public static readonly DependencyProperty ShotpinProperty =
			DependencyProperty.Register("Shotpin", typeof(bool), typeof(DialControl), new PropertyMetadata(false));
 
		public object DataInputMessage{get;set;}

		public PressureTestProgramBaseViewModel TestProgramViewModel
		{
			get { return (PressureTestProgramBaseViewModel)GetValue(TestProgramViewModelProperty); }
			set { SetValue(TestProgramViewModelProperty, value); }
		}
		/// <summary>
		/// Recentres the face on the new set point, so the pointer ends at 0 degrees unless shotpin
		/// clamping has moved MiddleValue. As with the other wrappers here, this logic only runs
		/// when the property is assigned in code; a binding calls SetValue directly and bypasses
		/// it.
		/// </summary>
		public double SetPoint
		{
			get { return (double)GetValue(SetPointProperty); }
			set
			{
				SetValue(SetPointProperty, value);
					MiddleValue = SetPoint;
					PointerAngle = (int)PressureValueToAngle(SetPoint, MiddleValue, Resolution, 12);
			}
		}
		/// <summary>
		/// Moves the pointer to the given value relative to the current MiddleValue; a value more
		/// than 10 steps away scrolls the face.
		/// </summary>
		public double CurrentPointValue
		{
			get { return (double)GetValue(CurrentPointValueProperty); }
			set
			{
				SetValue(CurrentPointValueProperty, value);
					PointerAngle = (int)PressureValueToAngle(CurrentPointValue, MiddleValue, Resolution, 12);
			}
		}
		public double Resolution
		{
			get { return (double)GetValue(ResolutionProperty); }
			set
			{
				SetValue(ResolutionProperty, value);
					// Cached so every label and the current-value text show as many decimals as
					// the resolution has.
					stringFormat = GetRoundFormat();
			}
		}
		public double Tolerance
		{
			get { return (double)GetValue(ToleranceProperty); }
			set
			{
				SetValue(ToleranceProperty, value);
					RefreshDialToleranceRange();
			}
		}
		public double RangeStart
		{
			get { return (double)GetValue(RangeStartProperty); }
			set
			{
				SetValue(RangeStartProperty, value);
				// The position depends on Shotpin, RangeStart and RangeEnd together, so each of
				// their setters recomputes it.
				_ShotpinPosition = GetShotpinPosition(Shotpin, RangeStart, RangeEnd);
			}
		}
		public double RangeEnd
		{
			get { return (double)GetValue(RangeEndProperty); }
			set
			{
				SetValue(RangeEndProperty, value);
				_ShotpinPosition = GetShotpinPosition(Shotpin, RangeStart, RangeEnd);
			}
		}
		public bool Shotpin
		{
			get { return (bool)GetValue(ShotpinProperty); }
			set
			{
				SetValue(ShotpinProperty, value);
				_ShotpinPosition = GetShotpinPosition(Shotpin, RangeStart, RangeEnd);
			}
		}

		#endregion

		private double _CurrentValue;
		/// <summary>
		/// Shows the value in the dial text, green when it is within Tolerance of SetPoint
		/// (inclusive) and dark red otherwise; e.g. with SetPoint 10 and Tolerance 0.2, 10.2 is
		/// green and 10.3 is red.
		/// </summary>
		private double CurrentValue
		{
			get { return _CurrentValue; }
			set
			{
				_CurrentValue = value;
				txtCurrentValue.Text = _CurrentValue.ToString(stringFormat);
				if (Math.Abs(_CurrentValue - SetPoint) <= Tolerance)
				{
					txtCurrentValue.Foreground = Brushes.Green;
				}
				else
				{
					txtCurrentValue.Foreground = Brushes.DarkRed;
				}
			}
		}
		private double _MiddleValue;
		private double MiddleValue
		{
			get { return _MiddleValue; }
			set
			{
				// With a shotpin, the middle is kept 10 steps away from the held end, so the edge
				// label never passes that end; e.g. Low with RangeStart 0 and Resolution 0.5 gives
				// a middle of at least 5.
				if (Shotpin)
				{
					double indentationValue = Resolution * 10;

					if (_ShotpinPosition == ShotpinPosition.Low)
					{
						if (value < RangeStart + indentationValue)
						{
							value = RangeStart + indentationValue;
						}
					}
					else if (_ShotpinPosition == ShotpinPosition.High)
					{
						if (value > RangeEnd - indentationValue)
						{
							value = RangeEnd - indentationValue;
						}
					}
				}

				_MiddleValue = value;
				// The labels and the tolerance arc are both placed relative to the middle, so both
				// are redrawn on every change.
				RefreshDialValue();
				RefreshDialToleranceRange();
			}
		}
		private int _PointerAngle = 0;
		private int PointerAngle
		{
			get { return _PointerAngle; }
			set
			{

				// Snaps the angle to whole 12-degree steps before turning it into a value; e.g.
				// middle 100, Resolution 1 and angle 132 give 111.
				double tmpCurrentValue = AngleToPressureValue(value, MiddleValue, Resolution, 12);
				// Only the held end is clamped; an Unknown position leaves the value free.
				if (Shotpin)
				{
					if (_ShotpinPosition == ShotpinPosition.Low)
					{
						if (tmpCurrentValue < RangeStart)
						{
							tmpCurrentValue = RangeStart;
						}
					}
					else if (_ShotpinPosition == ShotpinPosition.High)
					{
						if (tmpCurrentValue > RangeEnd)
						{
							tmpCurrentValue = RangeEnd;
						}
					}
				}

				CurrentValue = tmpCurrentValue;

				double tmpPointerAngle = PressureValueToAngle(tmpCurrentValue, MiddleValue, Resolution, 12);
				// Scrolls the face by 10 steps (120 degrees) at a time until the pointer fits.
				// Continuing the example, 132 degrees moves the middle to 110 and leaves the
				// pointer at 12.
				while (Math.Abs(tmpPointerAngle) > 120)
				{
					if (tmpPointerAngle < -120)
					{
						MiddleValue -= Resolution * 10;
					}
					else if (tmpPointerAngle > 120)
					{
						MiddleValue += Resolution * 10;
					}
					tmpPointerAngle = PressureValueToAngle(tmpCurrentValue, MiddleValue, Resolution, 12);
				}
				// The stored angle is the one after scrolling, so later relative moves start from
				// the pointer as shown.
				_PointerAngle = (int)tmpPointerAngle;
				// 设置 汽车仪表盘显示的 value
				Dial_progressBar.Value = tmpPointerAngle;
			}
		}
		private string stringFormat = "F0";
		/// <summary>
		/// Set once OutputMethod confirms the inputs at the end of the list and cleared whenever an
		/// input remains, so the confirmation isn't repeated.
		/// </summary>
		private bool _isDataInputConfirmed = false;
		private ShotpinPosition _ShotpinPosition = ShotpinPosition.Unknown;

		public DialControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Range and shotpin must be set before the calibration values, because MiddleValue
		/// clamping reads _ShotpinPosition.
		/// </summary>
		public DialControl(DialControlGotFocusMessage message)
		{
			InitializeComponent();

			InitializeShotpinAndRange(message);
			InitializeCalibrationInfo(message);
		}
		/// <summary>
		/// 采用内部调用的方式,而不是外部发message通知
		/// </summary>
		public void StartDialControl()
		{
			// Without a view model or a focused panel there is no message to load, so the dial is
			// left unchanged.
			if (TestProgramViewModel == null || TestProgramViewModel.DialControlFocusUUTPanel == null) return;

			DialControlGotFocusMessage message = TestProgramViewModel.DialControlFocusUUTPanel.CreateDialControlGotFocusMessage();

			InitializeShotpinAndRange(message);
			InitializeCalibrationInfo(message);

			TestProgramViewModel.SetCurrentNumericUpDownBackground();

			this.IsEnabled = true;

			this.Focus();
		}

		#region 初始化

		// 表盘上的 数据刷新 采用了非类似360度范围移动的表现方式
		private void RefreshDialValue()
		{
			// The labels sit 5 and 10 steps on either side of the middle, i.e. at ±60 and ±120
			// degrees.
			tbLeftOne.Text = (MiddleValue - Resolution * 5).ToString(stringFormat);
			tbLeftTwo.Text = (MiddleValue - Resolution * 10).ToString(stringFormat);
			tbMiddle.Text = MiddleValue.ToString(stringFormat);
			tbRightOne.Text = (MiddleValue + Resolution * 5).ToString(stringFormat);
			tbRightTwo.Text = (MiddleValue + Resolution * 10).ToString(stringFormat);
		}
		// 目标精度范围标记的刷新
		private void RefreshDialToleranceRange()
		{ 
			// Converts the tolerance and the set point offset to degrees at 12 per step, then
			// clamps the arc to ±120; e.g. Tolerance 0.2, Resolution 0.1, SetPoint 10 and middle
			// 10.5 give an arc from -84 to -36.
			double toleranceAngle = Tolerance / Resolution * 12;
			double setPointAngle = (SetPoint - MiddleValue) / Resolution * 12;

			double startAngle = -toleranceAngle + setPointAngle;
			double endAngle = toleranceAngle + setPointAngle;

			if (startAngle < -120) startAngle = -120;
			if (startAngle > 120) startAngle = 120;

			if (endAngle < -120) endAngle = -120;
			if (endAngle > 120) endAngle = 120;

			Dial_tolerance.StartAngle = startAngle;
			Dial_tolerance.EndAngle = endAngle;
		}
		/// <summary>
		/// 数据格式化
		/// </summary>
		/// <returns></returns>
		private string GetRoundFormat()
		{
			// Resolutions of 1 or more, and an unset 0, show no decimals. Below 1, the decimals are
			// counted from the fraction's string form, so 0.05 gives "F2".
			int integer = (int)Math.Truncate(Resolution);
			int decimals = 0;

			if (integer >= 1 || Resolution <= 0)
			{
				decimals = 0;
			}
			else
			{
				decimals = (Resolution - integer).ToString().Length - 2;
			}

			return String.Format("F{0}", decimals);

		}
		private void OutputMethod(double triggerValue)
		{
			// Stores the value in the view model, then moves it to the next input item.
			TestProgramViewModel.SetCurrentNumericUpDownValue(triggerValue);

			TestProgramViewModel.GoNextDataInputItem();


			// No focused panel and an index of -1 mean no input item is left. Confirmation then
			// runs once, or on every pass when there is a single panel and the profile is not
			// tapping.
			if (TestProgramViewModel.DialControlFocusUUTPanel == null && TestProgramViewModel.CurrentNumericUpDownIndex == -1)
			{
				if (!_isDataInputConfirmed || ( TestProgramViewModel.UUTTestPanels.Count == 1 && ! TestProgramViewModel.CalibrationProfile.IsTapping))
				{
					TestProgramViewModel.ConfirmDataInput(true);
					_isDataInputConfirmed = true;
				}
			}
			else
			{
				_isDataInputConfirmed = false;
			}
		}

		private double PressureValueToAngle(double pressureValue,
			double middleValue, double valuePerScale, double anglePerScale)
		{
			// Both conversions round to whole steps, so angles are multiples of 12 and values sit
			// on the Resolution grid around the middle.
			return Math.Round((pressureValue - middleValue) / valuePerScale, 0) * anglePerScale;
		}
		private double AngleToPressureValue(double angle,
			double middleValue, double valuePerScale, double anglePerScale)
		{
			return Math.Round(angle / anglePerScale, 0) * valuePerScale + middleValue;
		}

		private void InitializeShotpinAndRange(DialControlGotFocusMessage message)
		{
			// Ordered so that RangeStart is the lower bound whichever order the message gives them
			// in.
			RangeStart = Math.Min(message.RangeStart, message.RangeEnd);
			RangeEnd = Math.Max(message.RangeStart, message.RangeEnd);
			Shotpin = message.Shotpin;
		}
		private void InitializeCalibrationInfo(DialControlGotFocusMessage message)
		{
			// Resolution is set first, so the format and step size are in place when SetPoint
			// recentres the face and the current value is placed.
			Resolution = message.Resolution;
			SetPoint = message.SetPoint;
			Tolerance = message.Tolerance;
			CurrentPointValue = message.CurrentPressureValue;
		}
		private ShotpinPosition GetShotpinPosition(bool shotpin, double rangeStart, double rangeEnd)
		{
			ShotpinPosition position = ShotpinPosition.Unknown;
			if (shotpin)
			{
				// Low applies when the whole range is at or above zero, High when it is all at or
				// below zero; a range across zero gives Unknown.
				if (rangeStart >= 0)
				{
					position = ShotpinPosition.Low;
				}
				else if (rangeEnd <= 0)
				{
					position = ShotpinPosition.High;
				}
			}
			return position;

		}
		#endregion

		#region 交互处理

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The pointer length is half the control height less 45.
			Dial_pointer.Height = (this.Height / 2.0) - 45;

		}
		private void UserControl_LostFocus(object sender, RoutedEventArgs e)
		{
			//如果本控件丢失焦点，设置数值框的背景色为空，过滤掉界面的交互过程中背景色混乱的问题
			this.IsEnabled = false;
			TestProgramViewModel.ClearNumericUpDownBackground();
		}
		private void dialControl_GotFocus(object sender, RoutedEventArgs e)
		{
			this.IsEnabled = true;
		}

		public void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			// Keys are ignored while the control is disabled, which happens on LostFocus.
			if (!this.IsEnabled) return;
			// Captured before the switch; only Enter uses it, and Enter doesn't move the pointer.
			double tmpTriggerValue = CurrentValue;
			switch (e.Key)
			{
				case Key.Up:
					// Up and Down move 5 steps and Left and Right move one step; moving past ±120
					// degrees scrolls the face.
					PointerAngle += 60;
					break;
				case Key.Down:
					PointerAngle += -60;
					break;
				case Key.Left:
					PointerAngle += -12;
					break;
				case Key.Right:
					PointerAngle += 12;
					break;
				case Key.F9:
					// F1 to F9 jump 1 to 9 steps below the middle and the digit keys jump 0 to 9
					// steps above it, so these keys never scroll.
					PointerAngle = -108;
					break;
				case Key.F8:
					PointerAngle = -96;
					break;
				case Key.F7:
					PointerAngle = -84;
					break;
				case Key.F6:
					PointerAngle = -72;
					break;
				case Key.F5:
					PointerAngle = -60;
					break;
				case Key.F4:
					PointerAngle = -48;
					break;
				case Key.F3:
					PointerAngle = -36;
					break;
				case Key.F2:
					PointerAngle = -24;
					break;
				case Key.F1:
					PointerAngle = -12;
					break;
				case Key.D0:
				case Key.NumPad0:
					PointerAngle = 0;
					break;
				case Key.D1:
				case Key.NumPad1:
					PointerAngle = 12;
					break;
				case Key.D2:
				case Key.NumPad2:
					PointerAngle = 24;
					break;
				case Key.D3:
				case Key.NumPad3:
					PointerAngle = 36;
					break;
				case Key.D4:
				case Key.NumPad4:
					PointerAngle = 48;
					break;
				case Key.D5:
				case Key.NumPad5:
					PointerAngle = 60;
					break;
				case Key.D6:
				case Key.NumPad6:
					PointerAngle = 72;
					break;
				case Key.D7:
				case Key.NumPad7:
					PointerAngle = 84;
					break;
				case Key.D8:
				case Key.NumPad8:
					PointerAngle = 96;
					break;
				case Key.D9:
				case Key.NumPad9:
					PointerAngle = 108;
					break;
				case Key.Space:
					// Recentres on the set point the same way the SetPoint setter does.
					MiddleValue = SetPoint;
					PointerAngle = (int)PressureValueToAngle(SetPoint, MiddleValue, Resolution, 12);
					break;
				case Key.Enter:
					OutputMethod(tmpTriggerValue);
					break;
				default:
					break;
			}

			// Every key is marked handled, including keys with no case.
			e.Handled = true;
		}

		private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			Point mousePosition = e.MouseDevice.GetPosition(this);
			// The angle is measured from straight up around the control's centre, clockwise
			// positive. It is then clamped to the dial and snapped to 12 degrees, so dragging
			// never scrolls the face.
			double angle = Math.Atan2(mousePosition.X - (this.Width / 2.0), (this.Height / 2.0) - mousePosition.Y) * 180 / Math.PI;
			if (angle > 120) angle = 120;
			if (angle < -120) angle = -120;
			PointerAngle = (int)Math.Round(angle / 12, 0) * 12;
		}
		private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Integer division gives one step per 120-unit wheel notch, and a delta below 120
			// gives no move.
			int angle = e.Delta / 120 * 12;
			PointerAngle += angle;
		}

		private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			double tmpTriggerValue = CurrentValue;
			FrameworkElement fe = (FrameworkElement)sender;
			// A single click outputs the clicked value after 500 ms. The one-shot timer is kept in
			// the sender's Tag and is disposed in its own callback.
			if (e.ClickCount == 1)
			{
				Cal2Logger.Instance.Debug("Grid_PreviewMouseLeftButtonUp:ClickCount==1");
				Timer t = new Timer();
				t.AutoReset = false;
				t.Interval = 500;
				// Elapsed runs on a thread-pool thread, so the work is marshalled to the UI thread
				// through the dispatcher.
				t.Elapsed += ((o, ex) => fe.Dispatcher.Invoke(new Action(() =>
					{
						Timer tt = (Timer)fe.Tag;
						tt.Stop();
						tt.Dispose();
						OutputMethod(tmpTriggerValue);
					})));
				t.Start();
				fe.Tag = t;//此处是为了保证每次取到的都是新的t,否则无法释放

			}
			// Later clicks of a multi-click only log.
			if (e.ClickCount > 1)
			{
				Cal2Logger.Instance.Debug("Grid_PreviewMouseLeftButtonUp:ClickCount>1");

			}



		}

		private void UserControl_MouseEnter(object sender, MouseEventArgs e)
		{
			this.Focus();
		}

		private void btnRight_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			PointerAngle += 12;
		}


		private void btnLeft_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			PointerAngle -= 12;
		}

		private void btnOK_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OutputMethod(CurrentValue);
		}

		private void btnRight_Forward_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The first press only moves the pointer to the right edge. A press while already at
			// the edge adds 120 degrees, which scrolls the face by 10 steps.
			if (PointerAngle == 120)
			{
				PointerAngle += 120;
			}
			else
			{
				PointerAngle = 120;
			}
		}

		private void btnLeft_Rewind_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Mirrors the forward button at the left edge.
			if (PointerAngle == -120)
			{
				PointerAngle -= 120;
			}
			else
			{
				PointerAngle = -120;
			} 
		}
		#endregion
		public void SetCurrentValue(double value)
		{
			// Skipped while the middle or the resolution is NaN, or the resolution is zero,
			// because the angle conversion divides by the resolution.
			if (!double.IsNaN(MiddleValue) && !double.IsNaN(Resolution) && Resolution != 0)
				PointerAngle = (int)PressureValueToAngle(value, MiddleValue, Resolution, 12);
		}
	}
}
