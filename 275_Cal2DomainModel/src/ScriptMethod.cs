/*
 * Holds a stored script definition as a bindable object: language, code, entry method, parameter
 * metadata, dates and operator. Each setter passes the backing field, the new value and a lambda
 * naming the property to SetPropertyValue from SimpleViewModel. Parameters exist in two forms.
 * ParameterXml is a mapped string of Base64-encoded UTF-8 XML. ParameterList is a collection of
 * ScriptMethodParameter that is neither mapped nor binary-serialized. GetParameters fills the list
 * from the string and SetParameters rebuilds the string from the list, so edits to either form
 * reach the other only when the matching method runs.
 */
using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Xml;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel
{
    /// <summary>
    /// SequenceNumber and ParameterList exist only at run time: NotMapped keeps them out of
    /// mapping, and NonSerialized on their fields keeps them out of binary serialization.
    /// </summary>
    [Serializable]
    public class ScriptMethod : SimpleViewModel, ISequencedObject
    {
        private string _ID;                //ID
        private string _Language;          //脚本语言
        private string _Name;              //名称
        private string _ResxName;          //名称Resx
        private string _Description;       //描述
        private string _ResxDescription;   //描述资源
        private string _ScriptCode;        //脚本代码
        private string _EntryMethod;       //入口方法
        /// <summary>
        /// A separate value; neither GetParameters nor SetParameters reads or updates it.
        /// </summary>
        private int _ParameterCount;       //参数个数
        /// <summary>
        /// Holds the Base64 text that SetParameters writes and GetParameters decodes.
        /// </summary>
        private string _ParameterXml;      //参数XML
        private bool _IsSystemScript;      //系统脚本
        /// <summary>
        /// Nothing in this class sets the two dates or Operator; they change only through their
        /// setters.
        /// </summary>
        private DateTime _CreateDate;      //创建日期
        private DateTime _UpdateDate;      //更新日期
        private string _Operator;          //操作员

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set
            {
                SetPropertyValue(ref this._ID, value, () => this.ID);
            }
        }

        /// <summary>
        /// 脚本语言
        /// </summary>
        public string Language
        {
            get { return _Language; }
            set
            {
                SetPropertyValue(ref this._Language, value, () => this.Language);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue(ref this._Name, value, () => this.Name);
            }
        }

        /// <summary>
        /// 名称资源
        /// </summary>
        public string ResxName
        {
            get { return _ResxName; }
            set
            {
                SetPropertyValue(ref this._ResxName, value, () => this.ResxName);
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set
            {
                SetPropertyValue(ref this._Description, value, () => this.Description);
            }
        }

        /// <summary>
        /// 描述资源
        /// </summary>
        public string ResxDescription
        {
            get { return _ResxDescription; }
            set
            {
                SetPropertyValue(ref this._ResxDescription, value, () => this.ResxDescription);
            }
        }
        
        /// <summary>
        /// 脚本代码
        /// </summary>
        public string ScriptCode
        {
            get { return _ScriptCode; }
            set
            {
                SetPropertyValue(ref this._ScriptCode, value, () => this.ScriptCode);
            }
        }

        /// <summary>
        /// 入口方法
        /// </summary>
        public string EntryMethod
        {
            get { return _EntryMethod; }
            set
            {
                SetPropertyValue(ref this._EntryMethod, value, () => this.EntryMethod);
            }
        }

        /// <summary>
        /// 参数个数
        /// </summary>
        public int ParameterCount
        {
            get { return _ParameterCount; }
            set
            {
                SetPropertyValue(ref this._ParameterCount, value, () => this.ParameterCount);
            }
        }

        /// <summary>
        /// 参数Xml
        /// </summary>
        public string ParameterXml
        {
            get { return _ParameterXml; }
            set
            {
                SetPropertyValue(ref this._ParameterXml, value, () => this.ParameterXml);
            }
        }

        /// <summary>
        /// 是否系统脚本
        /// </summary>
        public bool IsSystemScript
        {
            get { return _IsSystemScript; }
            set
            {
                SetPropertyValue(ref this._IsSystemScript, value, () => this.IsSystemScript);
            }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set
            {
                SetPropertyValue(ref this._CreateDate, value, () => this.CreateDate);
            }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set
            {
                SetPropertyValue(ref this._UpdateDate, value, () => this.UpdateDate);
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set
            {
                SetPropertyValue(ref this._Operator, value, () => this.Operator);
            }
        }

        [NotMapped]
        /// <summary>
        /// 参数列表
        /// </summary>
        public ObservableCollection<ScriptMethodParameter> ParameterList
        {
            get { return _ParameterList; }
            set
            {
                SetPropertyValue(ref this._ParameterList, value, () => this.ParameterList);
            }
        }
        /// <summary>
        /// After binary deserialization this field is null until something assigns a list, for
        /// example GetParameters.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ScriptMethodParameter> _ParameterList; //参数列表

        [NotMapped]
        /// <summary>
        /// 序号
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref this._SequenceNumber, value, () => this.SequenceNumber);
            }
        }

        /// <summary>
        /// Sequnence Number
        /// </summary>
        [NonSerialized]
        private int _SequenceNumber = 0;

        #region Parameter

        /// <summary>
        /// 从Xml中获取参数
        /// </summary>
        public void GetParameters()
        {
            // The list is replaced first, so an empty ParameterXml or a parse failure leaves an
            // empty list instead of old entries.
            this.ParameterList = new ObservableCollection<ScriptMethodParameter>();
            if (string.IsNullOrEmpty(this.ParameterXml))
                return;

            // The text is decoded from Base64 and then from UTF-8. Invalid Base64 makes
            // FormatException escape from here, because this line is outside the try block.
            string xmlContent = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(this.ParameterXml));
            XDocument doc = null;

            try
            {
                // A parse error is logged through Cal2Logger and the method returns with the list
                // still empty.
                doc = XDocument.Parse(xmlContent);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return;
            }

            //读取方法参数
            var parameterElements = doc.Element("ScriptMethodParameterList").Elements("Parameter");
            if (parameterElements == null)
                return;
            foreach (var element in parameterElements)
            {
                // A Parameter element that lacks Index, Name or Type is skipped. DemoValue and
                // Value are optional and stay null when absent.
                if (element.Attribute("Index") == null
                    || element.Attribute("Name") == null
                    || element.Attribute("Type") == null)
                    continue;

                // int.Parse throws on a non-numeric Index, and the empty catch drops only that
                // element. For example, Index="x" is skipped while the next valid Parameter is
                // still added.
                try 
                {
                    ScriptMethodParameter param = new ScriptMethodParameter();
                    param.Index = int.Parse(element.Attribute("Index").Value);
                    param.Name = element.Attribute("Name").Value;
                    param.Type = element.Attribute("Type").Value;
                    System.Xml.Linq.XAttribute demoAtt = element.Attribute("DemoValue");
                    if (demoAtt != null)
                        param.DemoValue = demoAtt.Value;
                    
                    System.Xml.Linq.XAttribute att = element.Attribute("Value");
                    if (att != null)
                        param.Value = att.Value;
                    // Entries follow document order rather than Index, and duplicate Index values
                    // are kept as they are.
                    this.ParameterList.Add(param);
                }
                catch { }
            }
        }

        /// <summary>
        /// 设置Xml参数
        /// </summary>
        public void SetParameters()
        {
            // Cleared first, so a null or empty list leaves an empty string, which GetParameters
            // reads back as no parameters.
            this.ParameterXml = "";
            if (this.ParameterList == null
                || this.ParameterList.Count == 0)
                return;

            //创建xml文档
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "true"));

            // The root name and the attribute names match those that GetParameters looks for, so
            // the two methods round-trip.
            XElement xRoot = new XElement("ScriptMethodParameterList");
            doc.Add(xRoot);

            foreach (var item in this.ParameterList)
            {
                XElement xParam = new XElement("Parameter");
                xParam.SetAttributeValue("Index", item.Index);
                xParam.SetAttributeValue("Name", item.Name);
                xParam.SetAttributeValue("Type", item.Type);
                // SetAttributeValue with a null value writes no attribute, so a null DemoValue or
                // Value is read back as null. Non-null objects are written in string form and come
                // back as strings, so an int 5 returns as "5".
                xParam.SetAttributeValue("DemoValue", item.DemoValue);
                xParam.SetAttributeValue("Value", item.Value);
                xRoot.Add(xParam);
            }
            
            // The XDocument is loaded into an XmlDocument through a reader, and InnerXml of that
            // copy is the text that gets encoded.
            XmlDocument xml = new XmlDocument();

            using (var reader = doc.CreateReader())
            {
                xml.Load(reader);
            }
            
            // The text is turned into UTF-8 bytes and then Base64, the reverse of the decoding in
            // GetParameters.
            this.ParameterXml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml.InnerXml));
        }

        #endregion //Parameter

    }

    /// <summary>
    /// One parameter's metadata. Value and DemoValue are typed object, but after GetParameters they
    /// hold strings.
    /// </summary>
    [Serializable]
    public class ScriptMethodParameter : SimpleViewModel
    {
        /// <summary>
        /// Index is a stored number; nothing here sorts the list by it or checks that it is unique.
        /// </summary>
        private int _Index;         //序列，第几个参数
        private string _Name;       //名字
        private string _Type;       //类型
        private object _Value;      //值
        private object _DemoValue;  //示例值
        
        /// <summary>
        /// 序列，第几个参数
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                SetPropertyValue(ref this._Index, value, () => this.Index);
            }
        }

        /// <summary>
        /// 参数名
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue(ref this._Name, value, () => this.Name);
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set
            {
                SetPropertyValue(ref this._Type, value, () => this.Type);
            }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            get { return _Value; }
            set
            {
                SetPropertyValue(ref this._Value, value, () => this.Value);
            }
        }

        /// <summary>
        /// 示例值
        /// </summary>
        public object DemoValue
        {
            get { return _DemoValue; }
            set
            {
                SetPropertyValue(ref this._DemoValue, value, () => this.DemoValue);
            }
        }
    }


}
