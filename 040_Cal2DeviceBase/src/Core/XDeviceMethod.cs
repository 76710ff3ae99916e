/*
 * Describes one selectable function of a device: serial number, name, category and description
 * with resource IDs, the IsNecessary and IsChecked flags, its input parameters, return values, and
 * an ordered list of commands with one selected command. NewCommandCommand appends a command and
 * DelCommandCommand removes the selected one. After either change every command's Index is
 * renumbered from 1, so Index always equals position plus one. Deleting is allowed only while
 * CanDelCommand holds, and that requires a selection and at least two commands, so at least one
 * command always remains. IsShowInputParameter and CanDelCommand are computed from the collections
 * and are not stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.Core {
	/// <summary>《XDevice 方法配置文件》
	/// </summary>
    [Serializable]
	public class XDeviceMethod : SimpleViewModel {
        /// <summary></summary>
        public XDeviceMethod() {
            // This parameterless constructor is the one XML deserialization needs. Here IsChecked
            // stays false, whereas the full constructor sets it to true.
            NewCommandCommand = new DelegateCommand(NewCommand);
            // The lambda reads CanDelCommand each time the command checks whether it can run, so
            // it follows the current list and selection.
            DelCommandCommand = new DelegateCommand(DelCommand, () => CanDelCommand);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isNecessary">是否必须</param>
        /// <param name="sn">序号</param>
        /// <param name="category">分类</param>
        /// <param name="name">名称</param>
        /// <param name="desc">描述</param>
        public XDeviceMethod(bool isNecessary, int sn, string category, string categoryResxID, string name, string desc, string descResxID) {
			IsNecessary = isNecessary;
			// Every method built through this constructor starts out checked, whether it is
			// necessary or optional.
			IsChecked = true;

            SerialNumber = sn;
            Name = name;
            Category = category;
            CategoryResxID = categoryResxID;
            Description = desc;
            DescriptionResxID = descResxID;

            NewCommandCommand = new DelegateCommand(NewCommand);
            DelCommandCommand = new DelegateCommand(DelCommand, () => CanDelCommand);
		}
        [XmlIgnore]
        public DelegateCommand NewCommandCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand DelCommandCommand { get; set; }

        /// <summary>添加指令
        /// </summary>
        private void NewCommand() {
            // Commands must already exist. The new command expects a reply by default, which
            // matches the default command that XDeviceInfo.MethodList adds.
            var item = new XDeviceUserCommand { HasReturnValue = true };
            Commands.Add(item);
            // Renumbering, for example: indices 1 and 2 plus the new item become 1, 2, 3.
            for (int i = 0; i < Commands.Count; i++) Commands[i].Index = i + 1;
        }
        /// <summary>删除指令
        /// </summary>
        private void DelCommand() {
            if (Commands == null) return;
            // The position is taken before removal so that the item sliding into that slot can
            // become the new selection.
            int idx = Commands.IndexOf(SelectedCommand);
            Commands.Remove(SelectedCommand);
            if (Commands.Count > 0) {
                // Example: with A, B, C and B selected (idx 1), removal leaves A, C and C is
                // selected. With C selected (idx 2), idx is no longer less than Count (2), so the
                // selection wraps to A.
                if (idx < Commands.Count) {
                    SelectedCommand = Commands[idx];
                }
                else {
                    SelectedCommand = Commands[0];
                }
            }
            // Closes the gap left by the removal: A(1), C(3) becomes A(1), C(2).
            for (int i = 0; i < Commands.Count; i++) Commands[i].Index = i + 1;
        }

		#region Properties

		private int _SerialNumber;
		/// <summary>序号 serial number </summary>
		public int SerialNumber {
			get { return _SerialNumber; }
			set {
				SetPropertyValue( ref _SerialNumber, value, "SerialNumber" );
			}
		}

		private string _Name;
		/// <summary>name</summary>
		public string Name {
			get { return _Name; }
			set {
                SetPropertyValue(ref _Name, value, "Name");
			}
		}

		private string _Category;
		/// <summary></summary>
		public string Category {
			get { return _Category; }
			set { 
                 SetPropertyValue(ref _Category,value, "Category" ); 
			}
		}
        private string _CategoryResxID;
        public string CategoryResxID
        {
            get { return _CategoryResxID; }
            set
            {
                SetPropertyValue(ref _CategoryResxID, value, "CategoryResxID");
            }
        }
		private string _Description;
		/// <summary>描述</summary>
		public string Description {
            get { return _Description; }
			set { 
                SetPropertyValue(ref _Description, value, "Description");
			}
		}
        private string _DescriptionResxID;
        public string DescriptionResxID
        {
            get { return _DescriptionResxID; }
            set
            {
                SetPropertyValue(ref _DescriptionResxID, value, "DescriptionResxID");
            }
        }


		private bool _IsChecked;
		/// <summary>默认选中，并且该选项是必须/可选择的 </summary>
		public bool IsChecked {
			get { return _IsChecked; }
			set {
                SetPropertyValue(ref _IsChecked, value, "IsChecked");
			}
		}

		private bool _IsNecessary;
		/// <summary> 表示该功能是否是可以选择的 </summary>
		public bool IsNecessary {
			get { return _IsNecessary; }
			set {
                SetPropertyValue(ref _IsNecessary, value, "IsNecessary");
			}
		}

		private ObservableCollection<XDeviceInputParameter> _InputParameters;
		/// <summary> 该方法所有的输入参数 input parameter properties.</summary>
		public ObservableCollection<XDeviceInputParameter> InputParameters {
			get { return _InputParameters; }
		    set {
                if (SetPropertyValue(ref _InputParameters, value, "InputParameters")) {
                    // IsShowInputParameter is computed from InputParameters, so its change notice
                    // is sent when the collection reference changes; adding items to the same
                    // collection does not pass through this setter.
                    RaisePropertyChanged("IsShowInputParameter");
                }
		    }
		}

        public bool IsShowInputParameter { 
            get{
                // True only when at least one parameter exists.
                if (InputParameters == null || InputParameters.Count==0)
                    return false;
                return true;
            }
        }

		private ObservableCollection<XDeviceUserCommand> _Commands;
		/// <summary> </summary>
		public ObservableCollection<XDeviceUserCommand> Commands {
			get { return _Commands; }
			set {
                SetPropertyValue(ref _Commands, value, "Commands");
			}
		}

		private XDeviceUserCommand _SelectedCommand;
		/// <summary> </summary>
		public XDeviceUserCommand SelectedCommand {
			get { return _SelectedCommand; }
			set {
                SetPropertyValue(ref _SelectedCommand, value, "SelectedCommand");
			}
		}
        public bool CanDelCommand {
            get {
                // Requiring more than one command keeps at least one command in the list; a null
                // selection also blocks deletion.
                if (Commands != null && Commands.Count > 1 && SelectedCommand!=null)
                    return true;
                else
                    return false;
            }
        }

		/// <summary>
		/// Each return value's CommandIndex refers to the Index of one entry in Commands.
		/// </summary>
		private ObservableCollection<XDeviceReturnValue> _ReturnValues;
		/// <summary> 该方法所有的返回参数集合， return parameter </summary>
		public ObservableCollection<XDeviceReturnValue> ReturnValues {
			get { return _ReturnValues; }
			set {
                SetPropertyValue(ref _ReturnValues, value, "ReturnValues");
			}
		}
		#endregion
	}//End XDeviceMethod
}
