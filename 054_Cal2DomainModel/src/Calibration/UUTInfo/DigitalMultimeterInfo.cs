/*
 * Two UUT models for multimeters that add only a ModelID to the base UUT fields, carrying it both
 * ways between the UUT record and this object.
 */
using System;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    //万用表的被校信息
    [Serializable]
    public class BenchtopDigitalMultimeterInfo : UUTBaseInfo
    {
        private string _ModelID;
        public string ModelID
        {
            get => _ModelID;
            set => SetPropertyValue(ref _ModelID, value, () => ModelID);
        }

        public BenchtopDigitalMultimeterInfo()
        {
        }


        //从被校里数据里面获取
        public BenchtopDigitalMultimeterInfo(UUT uut) : base(uut)
        {
            // Copied after the base constructor has run on the same record.
            ModelID = uut.ModelID;
        }
        //表示把保存的被校数据库对象转换成配置对象
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            ModelID = uut.ModelID;
        }

        ///表示把被校配置对象转成数据库对象保存
        public override UUT ConvertToUUT()
        {
            // ModelID is added to the record that the base conversion returns, and that same
            // record is returned.
            var result = base.ConvertToUUT();
            result.ModelID = ModelID;
            return result;
        }
    }
    
    /// <summary>
    /// Same ModelID round trip as BenchtopDigitalMultimeterInfo, declared as a separate type.
    /// </summary>
    [Serializable]
    public class DigitalMultimeterInfo : UUTBaseInfo
    {
        private string _ModelID;

        public string ModelID
        {
            get => _ModelID;
            set => SetPropertyValue(ref _ModelID, value, () => ModelID);
        }

        public DigitalMultimeterInfo()
        {
        }

        public DigitalMultimeterInfo(UUT uut) : base(uut)
        {
            // Copied after the base constructor has run on the same record.
            ModelID = uut.ModelID;
        }
        //表示把保存的被校数据库对象转换成配置对象
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            ModelID = uut.ModelID;
        }
        //表示把被校配置对象转成数据库对象保存
        public override UUT ConvertToUUT()
        {
            var result = base.ConvertToUUT();
            result.ModelID = ModelID;
            return result;
        }
    }
}
