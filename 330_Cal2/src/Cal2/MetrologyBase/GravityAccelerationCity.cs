/*
 * Holds a fixed table of named cities, each with a gravity acceleration value, built once by the
 * static constructor and not modified afterwards by any member here.
 * GetGravityAccelerationCityList hands out the table as a fresh ObservableCollection, and ToString
 * renders an entry as the city followed by its value in parentheses. GetgByString reverses that
 * rendering: it accepts either a plain number or text exactly equal to a rendered entry, and
 * returns the matching value. The display text from ToString and the lookup therefore have to keep
 * the same format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Cal2.MetrologyBase
{
    /// <summary>
    /// As a struct, every entry is copied by value when it is read from the list or passed around,
    /// so callers cannot change the shared table through an entry.
    /// </summary>
    [Serializable]

    public struct GravityAccelerationCity
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                
            }
        }
        private string _City;
        public string City
        {
            get { return _City; }
            set
            {
                _City = value;
                
            }
        }
        private double _GravityAcceleration;
        public double GravityAcceleration
        {
            get { return _GravityAcceleration; }
            set
            {
                _GravityAcceleration = value;
                
            }
        }
        /// <summary>
        /// Shared by all instances and only reachable through the static members below, which
        /// expose copies, never the list itself.
        /// </summary>
        private static List<GravityAccelerationCity> _Instans;

        private static List<GravityAccelerationCity> Instans
        {
            get { return _Instans; }
            set { _Instans = value; }
        }
        public GravityAccelerationCity(int ID, string City, double GravityAcceleration)
        {
            this._ID = ID;
            this._City = City;
            this._GravityAcceleration = GravityAcceleration;
        }
        static GravityAccelerationCity()
        {
            // IDs run from 1 to 68 in list order, and that order is preserved by
            // GetGravityAccelerationCityList. Several cities share the same value, but the
            // rendered strings still differ because they include the city name.
            Instans = new List<GravityAccelerationCity>() 
            {
                new GravityAccelerationCity(1,"北京",9.8015),
                new GravityAccelerationCity(2,"上海",9.7946),
                new GravityAccelerationCity(3,"天津",9.8011),
                new GravityAccelerationCity(4,"广州",9.7883),
                new GravityAccelerationCity(5,"南京",9.7949),
                new GravityAccelerationCity(6,"西安",9.7944),
                new GravityAccelerationCity(7,"太原",9.7970),
                new GravityAccelerationCity(8,"青岛",9.7985),
                new GravityAccelerationCity(9,"沈阳",9.8035),
                new GravityAccelerationCity(10,"重庆",9.7914),
                new GravityAccelerationCity(11,"济南",9.7988),
                new GravityAccelerationCity(12,"郑州",9.7966),
                new GravityAccelerationCity(13,"成都",9.7913),
                new GravityAccelerationCity(14,"大连",9.8011),
                new GravityAccelerationCity(15,"长春",9.8048),
                new GravityAccelerationCity(16,"昆明",9.7836),
                new GravityAccelerationCity(17,"吉林",9.8048),
                new GravityAccelerationCity(18,"南宁",9.7877),
                new GravityAccelerationCity(19,"武汉",9.7936),
                new GravityAccelerationCity(20,"杭州",9.7936),
                new GravityAccelerationCity(21,"哈尔滨",9.8066),
                new GravityAccelerationCity(22,"开封",9.7966),
                new GravityAccelerationCity(23,"兰州",9.7926),
                new GravityAccelerationCity(24,"延安",9.7955),
                new GravityAccelerationCity(25,"洛阳",9.7961),
                new GravityAccelerationCity(26,"合肥",9.7947),
                new GravityAccelerationCity(27,"张家口",9.8000),
                new GravityAccelerationCity(28,"大同",9.7984),
                new GravityAccelerationCity(29,"锦州",9.8027),
                new GravityAccelerationCity(30,"承德",9.8017),
                new GravityAccelerationCity(31,"石家庄",9.7997),
                new GravityAccelerationCity(32,"保定",9.8003),
                new GravityAccelerationCity(33,"徐州",9.7967),
                new GravityAccelerationCity(34,"唐山",9.8016),
                new GravityAccelerationCity(35,"拉萨",9.7799),
                new GravityAccelerationCity(36,"包头",9.7986),
                new GravityAccelerationCity(37,"乌兰里哈",9.7994),
                new GravityAccelerationCity(38,"浦口",9.7951),
                new GravityAccelerationCity(39,"蚌埠",9.7954),
                new GravityAccelerationCity(40,"海拉尔",9.8081),
                new GravityAccelerationCity(41,"南昌",9.7920),
                new GravityAccelerationCity(42,"长沙",9.7915),
                new GravityAccelerationCity(43,"柳州",9.7885),
                new GravityAccelerationCity(44,"惠阳",9.7882),
                new GravityAccelerationCity(45,"海口",9.7863),
                new GravityAccelerationCity(46,"衡阳",9.7907),
                new GravityAccelerationCity(47,"西宁",9.7911),
                new GravityAccelerationCity(48,"哈密",9.8006),
                new GravityAccelerationCity(49,"乌鲁木齐",9.8015),
                new GravityAccelerationCity(50,"乌兰浩特",9.8066),
                new GravityAccelerationCity(51,"佳木斯",9.8079),
                new GravityAccelerationCity(52,"宝鸡",9.7933),
                new GravityAccelerationCity(53,"牡丹江",9.8051),
                new GravityAccelerationCity(54,"吐鲁番",9.8024),
                new GravityAccelerationCity(55,"安庆",9.7936),
                new GravityAccelerationCity(56,"九江",9.7928),
                new GravityAccelerationCity(57,"宜昌",9.7933),
                new GravityAccelerationCity(58,"芜湖",9.7944),
                new GravityAccelerationCity(59,"潼关",9.7951),
                new GravityAccelerationCity(60,"汉口",9.7936),
                new GravityAccelerationCity(61,"贵阳",9.7868),
                new GravityAccelerationCity(62,"齐齐哈尔",9.8080),
                new GravityAccelerationCity(63,"山海关",9.8018),
                new GravityAccelerationCity(64,"德州",9.7995),
                new GravityAccelerationCity(65,"丹东",9.8019),
                new GravityAccelerationCity(66,"阜新",9.8032),
                new GravityAccelerationCity(67,"福州",9.7891),
                new GravityAccelerationCity(68,"银川",9.7961)
            };
        }
        /// <summary>
        /// 获得城市
        /// </summary>
        public static ObservableCollection<GravityAccelerationCity> GetGravityAccelerationCityList()
        {

            // Each call builds a new collection; since the elements are structs, edits made to the
            // returned items do not reach the table.
            return new ObservableCollection<GravityAccelerationCity>(Instans);
        }
        /// <summary>
        /// 通过字符串获得重力加速度
        /// </summary>
        public static double GetgByString(string gString)
        {
            double _g = double.NaN;
            // double.TryParse sets its out argument to 0 when parsing fails, so from here on _g is
            // 0 rather than NaN, and text that matches no city returns 0.
            if (!double.TryParse(gString, out _g))
            {

                foreach (GravityAccelerationCity c in Instans)
                {
                    // The text must equal the full rendering, city name, space and value in
                    // parentheses; a name alone, or a value formatted differently, does not match.
                    if (gString == c.ToString())
                    {
                        _g = c.GravityAcceleration;
                        break;
                    }

                }
            }
            // Returns the parsed number, a matching city's value, or 0 when neither applies.
            return _g;
        }

        public override string ToString()
        {
            // The value uses the default double formatting of the current culture, which is also
            // what GetgByString compares against.
            return this.City + " (" + this.GravityAcceleration.ToString() + ")";
        }
    }
}
