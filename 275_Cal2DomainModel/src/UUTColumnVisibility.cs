/*
 * Holds one show/hide flag per column of the unit grid and stores the whole set as an XML file.
 * The constructor shows every column except the two reserve ones. GetUUTColumns returns the flags
 * in a fixed positional order, and LoadConfig and SaveAs read and write the object through
 * XmlSerializer. Loading returns null when the file is absent or cannot be read as this type, and
 * saving returns false when writing fails. Failures therefore reach the caller as null or false
 * rather than as exceptions, apart from directory creation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Cal2.Core;

namespace Cal2.DomainModel {
    /// <summary>
    /// 控制校验器DataGrid每一列的显示与否
    /// </summary>
    [Serializable]
    public class UUTColumnVisibility : INotifyPropertyChanged {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UUTColumnVisibility() {
            // Twenty-two columns start visible. A new flag must be added both here and in
            // GetUUTColumns; otherwise it defaults to false and its column position is missing.
            NameVisibility = ModelVisibility = UUTClassificationVisibility = UUTTypeVisibility = UUTCategoryVisibility = DUTNoVisibility = InputSignalVisibility = OutputSignalVisibility = ToleranceVisibility = UncertaintyVisibility = CalibrationIntervalVisibility = FactoryNoVisibility = SampleNoVisibility = ConsignationNoVisibility = CustomerVisibility = ReceiveDateVisibility = ManufactureDateVisibility = CalDateVisibility = DueDateVisibility = UpdateDateVisibility = OperatorVisibility = UUTCalStatusVisibility = true;
            // The two reserve columns start hidden.
            ReserveNoTwoVisibility = ReserveNoOneVisibility = false;
        }

        /// <summary>
        /// 控制校验器名称一列的显示与否
        /// </summary>
        public bool NameVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器型号一列的显示与否
        /// </summary>
        public bool ModelVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器等级一列的显示与否
        /// </summary>
        public bool UUTClassificationVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器类型一列的显示与否
        /// </summary>
        public bool UUTTypeVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器类别一列的显示与否
        /// </summary>
        public bool UUTCategoryVisibility {
            get;
            set;
        }
        /// <summary>
        /// This is the sixth entry in GetUUTColumns (index 5), between the category flag and the
        /// DUT number flag.
        /// </summary>
        public bool UUTCalStatusVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器DUT编号一列的显示与否
        /// </summary>
        public bool DUTNoVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器输入信号一列的显示与否
        /// </summary>
        public bool InputSignalVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器输出信号一列的显示与否
        /// </summary>
        public bool OutputSignalVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器示值误差一列的显示与否
        /// </summary>
        public bool ToleranceVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器不确定度一列的显示与否
        /// </summary>
        public bool UncertaintyVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器校验周期一列的显示与否
        /// </summary>
        public bool CalibrationIntervalVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器出厂编号一列的显示与否
        /// </summary>
        public bool FactoryNoVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器样本编号一列的显示与否
        /// </summary>
        public bool SampleNoVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器委托编号一列的显示与否
        /// </summary>
        public bool ConsignationNoVisibility {
            get;
            set;
        }
        /// <summary>
        /// Index 15 in GetUUTColumns.
        /// </summary>
        public bool ReserveNoOneVisibility {
            get;
            set;
        }
        /// <summary>
        /// Index 16 in GetUUTColumns.
        /// </summary>
        public bool ReserveNoTwoVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器客户一列的显示与否
        /// </summary>
        public bool CustomerVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器接收日期一列的显示与否
        /// </summary>
        public bool ReceiveDateVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器生产日期一列的显示与否
        /// </summary>
        public bool ManufactureDateVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器校验日期一列的显示与否
        /// </summary>
        public bool CalDateVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器到期日期一列的显示与否
        /// </summary>
        public bool DueDateVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器最后修改日期一列的显示与否
        /// </summary>
        public bool UpdateDateVisibility {
            get;
            set;
        }
        /// <summary>
        /// 控制校验器操作者一列的显示与否
        /// </summary>
        public bool OperatorVisibility {
            get;
            set;
        }

        /// <summary>
        /// 获取全部控制校验器DataGrid的专栏的是否显示
        /// </summary>
        /// <returns>包含每一列bool值的集合</returns>
        public List<bool> GetUUTColumns() {
            // Consumers can only read this list by position, since it carries no names. It has 24
            // entries: Name at index 0, UUTCalStatus at 5, the two reserve flags at 15 and 16, and
            // Operator at 23. Inserting or reordering a flag shifts every later column.
            return new List<bool> { 
                NameVisibility, 
                ModelVisibility, 
                UUTClassificationVisibility, 
                UUTTypeVisibility,
                UUTCategoryVisibility,
                UUTCalStatusVisibility,
                DUTNoVisibility,
                InputSignalVisibility,
                OutputSignalVisibility,
                ToleranceVisibility,
                UncertaintyVisibility,
                CalibrationIntervalVisibility,
                FactoryNoVisibility, 
                SampleNoVisibility, 
                ConsignationNoVisibility,
                ReserveNoOneVisibility,
                ReserveNoTwoVisibility,
                CustomerVisibility,
                ReceiveDateVisibility,
                ManufactureDateVisibility,
                CalDateVisibility,
                DueDateVisibility,
                UpdateDateVisibility,
                OperatorVisibility
            };
        }
        /// <summary>
        /// 根据配置文件读取配置信息
        /// </summary>
        /// <param name="file">配置文件</param>
        /// <returns></returns>
        public static UUTColumnVisibility LoadConfig(string file) {
            // A missing file yields null rather than a default object, so the caller decides
            // whether to build new defaults.
            FileInfo fi = new FileInfo(file);
            if (!fi.Exists) {
                return null;
            }
            // XmlSerializer builds the object through the parameterless constructor and then sets
            // only the elements present in the file. Flags absent from an older file therefore
            // keep the constructor defaults.
            UUTColumnVisibility obj = Deserialize(file);
            return obj;
        }
        /// <summary>
        /// 将当前UUTColumnVisibility对象保存到路径为file的配置文件
        /// </summary>
        /// <param name="file">配置文件</param>
        /// <returns></returns>
        public bool SaveAs(string file) {
            // Writes the public read/write bool properties; the PropertyChanged event is not part
            // of the XML.
            return Serialize(this, file);
        }
        private static bool Serialize(object obj, string strPath) {
            // SaveAs is the only caller and passes this, so the null branch does not fire there.
            if (obj == null) {
                return false;
            }

            // 确保路径的目录存在
            string directory = Path.GetDirectoryName(strPath);
            // GetDirectoryName returns empty for a bare file name, which means the current
            // directory, and nothing needs creating. Errors from creating the directory happen
            // outside the try block and reach the caller as exceptions.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }
            FileStream fs = null;
            try {
                // FileMode.Create truncates an existing file, so a save replaces the whole
                // previous configuration.
                fs = new FileStream(strPath, FileMode.Create);
                XmlSerializer s = new XmlSerializer(obj.GetType());
                s.Serialize(fs, obj);
            }
            catch {
                // Any serialization or I/O failure becomes false, and the finally block still
                // closes the stream.
                return false;
            }
            finally {
                if (fs != null) {
                    fs.Dispose();
                }
            }
            return true;

        }
        private static UUTColumnVisibility Deserialize(string path) {
            UUTColumnVisibility obj;
            try {
                XmlSerializer s = new XmlSerializer(typeof(UUTColumnVisibility));
                // If the file disappears after the Exists check in LoadConfig, FileMode.Open
                // throws, and the catch below turns that into null.
                using (FileStream fs = new FileStream(path, FileMode.Open)) {
                    // A read error, a format error, or a root element the serializer rejects is
                    // caught below and returns null.
                    obj = s.Deserialize(fs) as UUTColumnVisibility;
                }
            }
            catch {
                return null;
            }
            return obj;
        }
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
