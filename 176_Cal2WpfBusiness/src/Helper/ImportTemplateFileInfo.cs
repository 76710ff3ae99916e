/*
 * Holds one import template file as a bindable item: assigning its full path also refreshes its
 * bare file name, and it carries a document data view of database fields and a sequence number.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using System.IO;

namespace Cal2.Wpf.Business.Helper
{
    public class ImportTemplateFileInfo : SimpleViewModel, ISequencedObject
    {
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            // The setter is private, so FileName changes only through the FullFilePath setter
            // below.
            private set { SetPropertyValue(ref _FileName, value, () => FileName); }
        }
        private string _FullFilePath;
        public string FullFilePath
        {
            get { return _FullFilePath; }
            set
            {
                // FileName is recomputed only when SetPropertyValue returns true; for example,
                // "C:\Templates\a.docx" yields "a.docx".
                if (SetPropertyValue(ref _FullFilePath, value, () => FullFilePath))
                {
                    FileName = Path.GetFileName(FullFilePath);
                }
            }
        }
        private DocumentDataView _DBFields;
        public DocumentDataView DBFields
        {
            get { return _DBFields; }
            set { SetPropertyValue(ref _DBFields, value, () => DBFields); }
        }
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
    }
}
