/*
 * Holds the editable parts of one method for a view: name, start and end keywords, delimiters, and
 * an AvalonEdit TextDocument for the body. Every setter passes its backing field by reference,
 * with the property name as a string, to the inherited SetPropertyValue.
 */
using Cal2.Windows.Mvvm;
using ICSharpCode.AvalonEdit.Document;
using Cal2.DataAccess;
using Cal2.XDeviceEngine;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UserDevices.Controls
{
    public class ucEditMethodModel : ViewModel
    {
        public string MethodName
        {
            get { return _methodName; }
            // The literal "MethodName" matches this property's name, so renaming the property
            // means changing this string too.
            set { SetPropertyValue(ref _methodName, value, "MethodName"); }
        }

        public string MethodStartKeyWord
        {
            get { return _methodStartKeyWord; }
            set { SetPropertyValue(ref _methodStartKeyWord, value, "MethodStartKeyWord");}
        }
        public string MethodStart
        {
            get { return _methodStart; }
            set { SetPropertyValue(ref _methodStart, value, "MethodStart"); }
        }

        public ICSharpCode.AvalonEdit.Document.TextDocument CodeDocument
        {
            get { return codeDocument; }
            // This starts as an empty TextDocument, so readers see a document rather than null
            // until a caller assigns something else.
            set { SetPropertyValue(ref codeDocument, value, "CodeDocument"); }
        }

        public string MethodEndKeyWord
        {
            get { return _methodEndKeyWord; }
            set { SetPropertyValue(ref _methodEndKeyWord, value, "MethodEndKeyWord"); }
        }
        public string MethodEnd
        {
            get { return _methodEnd; }
            set { SetPropertyValue(ref _methodEnd, value, "MethodEnd");}   

        }
        #region attribute
        string _methodName = string.Empty;
        string _methodStartKeyWord = string.Empty;
        /// <summary>
        /// The delimiters default to braces, and both keywords default to empty.
        /// </summary>
        string _methodStart = "{";
        TextDocument codeDocument = new TextDocument();
        string _methodEndKeyWord = string.Empty;
        string _methodEnd = "}";
        #endregion
    }
}
