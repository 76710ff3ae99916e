using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 径向温场均匀性测试点枚举
    /// 径向位置(上-1，中0，下1，前一、二，后一、二)
    /// </summary>
    /// <remarks>
    /// One enum for both furnace methods: the members up to Back_2 come first, because
    /// CalibrationFurnaceSetPointData takes the radial points below Back_1 in value order.
    /// </remarks>
    public enum RadialTestPoint 
    {
        //上-1
        [Bind("LabelEnum_RadialTestPoint", "UP_1")]
        UP_1,
        //中0
        [Bind("LabelEnum_RadialTestPoint", "Center")]
        Center,
        //下+1
        [Bind("LabelEnum_RadialTestPoint", "DOWN_1")]
        DOWN_1,

        //前1
        [Bind("LabelEnum_RadialTestPoint", "Front_1")]
        Front_1,
        //前2
        [Bind("LabelEnum_RadialTestPoint", "Front_2")]
        Front_2,
        //后1
        [Bind("LabelEnum_RadialTestPoint", "Back_1")]
        Back_1,
        //后2
        [Bind("LabelEnum_RadialTestPoint", "Back_2")]
        Back_2,

		/// <summary>
		/// Members from here onward carry no Bind attribute. Their place after Back_1 keeps them
		/// out of the radial groups.
		/// </summary>
		DEFAULT,
		//上-
		OuterUp,
        //下+
        OuterDown,
        //左-
        OuterLeft,
        //右+
        OuterRight,

        /// <summary>
        /// 上
        /// </summary>
        Upper,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        /// <summary>
        /// 下
        /// </summary>
        Lower,
        /// <summary>
        /// 左
        /// </summary>
        Left,

        /// <summary>
        /// Extra points a to h follow Left.
        /// </summary>
        a,
        b,
        c,
        d,
        e,
        f,
        g,
        h
    }
}
