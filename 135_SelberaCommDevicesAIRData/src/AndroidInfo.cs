/*
 * Holds descriptive strings about an Android device, such as maker, brand, model, hardware and OS
 * version, as plain get/set properties over private fields. Nothing is parsed or checked: every
 * value starts null, and any string, empty ones included, is stored as given. Each property reads
 * and writes only its own field, so setting one never affects another.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    public class AndroidInfo
    {


        private string _Manufacturer;   //手机厂商
        private string _Brand;  //手机品牌
        private string _Product;    //产品名
        private string _Model;  //手机型号
        private string _Device; //设备名
        private string _Display;    //显示版本信息
        private string _Hardware;   //硬件名
        /// <summary>
        /// _ID and _Host are free text, with no format enforced, like the other fields.
        /// </summary>
        private string _ID;
        private string _Host;
        private string _ReleaseVersion; //Android版本
        /// <summary>
        /// The SDK level is held as a string, so comparing levels needs a numeric parse first:
        /// compared as text, "9" sorts after "10".
        /// </summary>
        private string _SDK_INTVersion; //Android SDK版本

        /// <summary>
        /// 手机厂商
        /// </summary>
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { this._Manufacturer = value; }
        }

        /// <summary>
        /// 手机品牌
        /// </summary>
        public string Brand
        {
            get { return _Brand; }
            set { this._Brand = value; }
        }

        /// <summary>
        /// 产品名
        /// </summary>
        public string Product
        {
            get { return _Product; }
            set { this._Product = value; }
        }

        /// <summary>
        /// 手机型号
        /// </summary>
        public string Model
        {
            get { return _Model; }
            set { this._Model = value; }
        }

        /// <summary>
        /// 设备名
        /// </summary>
        public string Device
        {
            get { return _Device; }
            set { this._Device = value; }
        }

        /// <summary>
        /// 显示版本信息
        /// </summary>
        public string Display
        {
            get { return _Display; }
            set { this._Display = value; }
        }

        /// <summary>
        /// 硬件名
        /// </summary>
        public string Hardware
        {
            get { return _Hardware; }
            set { this._Hardware = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { this._ID = value; }
        }

        /// <summary>
        /// Host is the only public property here without a summary. Like the rest, it passes
        /// straight through to its field.
        /// </summary>
        public string Host
        {
            get { return _Host; }
            set { this._Host = value; }
        }
        /// <summary>
        /// Android版本
        /// </summary>
        public string ReleaseVersion
        {
            // ReleaseVersion is also text, and a value like "8.1.0" is not checked against any
            // format.
            get { return _ReleaseVersion; }
            set { this._ReleaseVersion = value; }
        }

        /// <summary>
        /// Android SDK版本
        /// </summary>
        public string SDK_INTVersion
        {
            get { return _SDK_INTVersion; }
            set { this._SDK_INTVersion = value; }
        }
    }
}
