/*
 * Keeps, for one analysis entry, the strings sent, the strings returned and a description text,
 * each stored through SetPropertyValue with a lambda naming the property.
 */
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    [Serializable]
    public class DataAcquistionChannelDataAnalysis : SimpleViewModel
    {
        /// <summary>
        /// 发送信息
        /// </summary>

        List<string> _SendContents = new List<string>();
        /// <summary>
        /// Both lists start empty, so callers can add entries without assigning a list first.
        /// </summary>
        public List<string> SendContents
        {
            get { return _SendContents; }
            set { SetPropertyValue(ref _SendContents, value, (() => SendContents)); }
        }
        /// <summary>
        /// 返回信息
        /// </summary>

        List<string> _ResultContents = new List<string>();
        public List<string> ResultContents
        {
            get { return _ResultContents; }
            set { SetPropertyValue(ref _ResultContents, value, (() => ResultContents)); }
        }
        string _Description;
        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, (() => Description)); }
        }
    }
}
