/*
 * A WPF user control that shows one GBT9452_2012 result table. Its dependency properties let the
 * host bind the header, the test data, the temperature/humidity switch, the result item, an edit
 * switch and the position tags. The MouseWheel handler takes the wheel event from an inner element
 * and raises a fresh copy on that same element, so the scroll can travel on to outer elements. The
 * control's only logic sits in that handler; every property is a plain GetValue/SetValue wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.Views
{
	/// <summary>
	/// GBT9452_2012_DataDisplay.xaml 的交互逻辑
	/// </summary>

	public partial class GBT9452_2012_DataDisplay : UserControl
	{
		public GBT9452_2012_DataDisplay()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Builds a new event with the same device, timestamp and Delta, marks the original as
		/// handled so it stops there, and raises the copy as a MouseWheel event from sender. Sender
		/// must be a UIElement, since the cast result is used without a null check.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
			MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			eventArg.RoutedEvent = UIElement.MouseWheelEvent;
			eventArg.Source = sender;
			e.Handled = true;

			UIElement ser = sender as UIElement;
			// Because Source is sender and the event is raised on sender, routing starts at that
			// element; ancestors therefore see the same wheel movement.
			ser.RaiseEvent(eventArg);
		}

		/// <summary>
		/// 测试表头，对应绑定UserControl的Header（名称）属性
		/// </summary>
		#region Header
		/// <summary>
		/// 测试表头依赖属性，对应绑定UserControl的Header（名称）属性
		/// </summary>
		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(string), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(""));

		/// <summary>
		/// 测试表头
		/// </summary>
		public string Header
		{
			// WPF bindings call GetValue and SetValue directly and skip these CLR accessors, so
			// logic placed in them would not run for bound values. Header defaults to an empty
			// string.
			get
			{
				return (string)GetValue(HeaderProperty);
			}
			set
			{
				SetValue(HeaderProperty, value);
			}
		}
		#endregion

		/// <summary>
		/// 测试数据的对象
		/// </summary>
		#region TestData
		/// <summary>
		/// 测试数据的对象依赖属性
		/// </summary>
		public static readonly DependencyProperty TestDataProperty =
			DependencyProperty.Register("TestData", typeof(TestDataBase), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(null));

		/// <summary>
		/// 测试数据的对象
		/// </summary>
		public TestDataBase TestData
		{
			// Defaults to null until the host binds a TestDataBase object.
			get
			{
				return (TestDataBase)GetValue(TestDataProperty);
			}
			set
			{
				SetValue(TestDataProperty, value);
			}
		}
		#endregion 

		/// <summary>
		/// 是否温度测试，不是的话，为湿度测试，对应单位不一样
		/// </summary>
		#region IsTemperature
		/// <summary>
		/// 是否温度测试依赖属性
		/// </summary>
		public static readonly DependencyProperty IsTemperatureProperty =
			DependencyProperty.Register("IsTemperature", typeof(bool), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(true));

		/// <summary>
		/// 是否温度测试
		/// </summary>
		public bool IsTemperature
		{
			// Defaults to true, so an unbound control is treated as a temperature test.
			get
			{
				return (bool)GetValue(IsTemperatureProperty);
			}
			set
			{
				SetValue(IsTemperatureProperty, value);
			}
		}
		#endregion 

		/// <summary>
		/// 测试项,用于当前查看是否存在错误的测试项
		/// </summary>
		#region TestItem
		/// <summary>
		/// 设置 测试项,用于当前查看是否存在错误的测试项依赖属性
		/// </summary>
		public static readonly DependencyProperty TestItemProperty =
			DependencyProperty.Register("TestItem", typeof(TestResultItemWithError), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(null));

		/// <summary>
		/// 设置 测试项,用于当前查看是否存在错误的测试项 
		/// </summary>
		public TestResultItemWithError TestItem
		{
			// Defaults to null; the item is typed as TestResultItemWithError.
			get
			{
				return (TestResultItemWithError)GetValue(TestItemProperty);
			}
			set
			{
				SetValue(TestItemProperty, value);
			}
		}
		#endregion 

		/// <summary>
		/// Defaults to true, so editing is on unless the host binds false.
		/// </summary>
		public static readonly DependencyProperty IsEnableEditProperty =
			DependencyProperty.Register("IsEnableEdit", typeof(bool), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(true));

		public bool IsEnableEdit
		{
			get
			{
				return (bool)GetValue(IsEnableEditProperty);
			}
			set
			{
				SetValue(IsEnableEditProperty, value);
			}
		}

		/// <summary>
		/// Defaults to null; no tag collection exists until the host supplies one.
		/// </summary>
		public static readonly DependencyProperty PositionPointTagsProperty =
			DependencyProperty.Register("PositionPointTags", typeof(ObservableCollection<string>), typeof(GBT9452_2012_DataDisplay), new PropertyMetadata(null));

		public ObservableCollection<string> PositionPointTags
		{
			get
			{
				return (ObservableCollection<string>)GetValue(PositionPointTagsProperty);
			}
			set
			{
				SetValue(PositionPointTagsProperty, value);
			}
		}
	}
}
