/*
 * Describes a label layout as a list of fonts plus a list of positioned drawing items, where each
 * item names its font by an index into Fonts. CreateTestProfile builds a fixed layout with one
 * font and four text items. The items sit in two rows (Y 0 and 50) and two columns (X 20 and 100).
 * LabelCommonPrint draws only the Text items of such a profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase;

namespace Cal2.Device.PrintLabelDocument
{
    //打印的Profile
    public class PrintDrawingProfile
    {
        /// <summary>
        /// 打印的字体
        /// </summary>
        public List<Font> Fonts { get; set; }

        /// <summary>
        /// 打印的图形信息
        /// </summary>
        public List<PrintDrawingItem> Items { get; set; }

        public PrintDrawingProfile()
        {
            // Both lists start empty, so callers can Add to them without null checks.
            Fonts = new List<Font>();
            Items = new List<PrintDrawingItem>();
        }

        /// <summary>
        /// 创建一个测试Profile
        /// </summary>
        /// <returns></returns>
        public static PrintDrawingProfile CreateTestProfile()
        {
            PrintDrawingProfile profile = new PrintDrawingProfile();
            // This font is index 0, which every item below refers to.
            profile.Fonts.Add(new Font("宋体", 11, FontStyle.Regular));
            // Each row pairs a caption at X 20 with its value at X 100.
            profile.Items.Add(new PrintDrawingItem() { Type = PrintDrawingItemType.Text, ItemName = "名称：", X = 20, Y = 0, FontIndex = 0 });
            profile.Items.Add(new PrintDrawingItem() { Type = PrintDrawingItemType.Text, ItemName = "压力表：", X = 100, Y = 0, FontIndex = 0 });
            profile.Items.Add(new PrintDrawingItem() { Type = PrintDrawingItemType.Text, ItemName = "编号：", X = 20, Y = 50, FontIndex = 0 });
            profile.Items.Add(new PrintDrawingItem() { Type = PrintDrawingItemType.Text, ItemName = "21119023923：", X = 100, Y = 50, FontIndex = 0 });
            return profile;
        }
    }

    /// <summary>
    /// 打印图形信息的项目
    /// </summary>
    public class PrintDrawingItem
    {
        //图形项名称
        public string ItemName { get; set; }

        //图形项类型
        public PrintDrawingItemType Type { get; set; }

        //位置-X轴
        public float X { get; set; }

        //位置-Y轴
        public float Y { get; set; }

        //最大宽度
        public int? MaxWidth { get; set; }

        //最大高度
        public int? MaxHeight { get; set; }

        //描述
        public string Description { get; set; }

        //打印的字体Index
        public int FontIndex { get; set; }
    }

    /// <summary>
    /// 图形类型
    /// </summary>
    public enum PrintDrawingItemType
    {
        /// <summary>
        /// None is the default for an item whose Type is never set, and LabelCommonPrint does not
        /// draw such items.
        /// </summary>
        None=0,
        Text=1,
        /// <summary>
        /// LabelCommonPrint skips DataKey and Barcode items when it draws a profile.
        /// </summary>
        DataKey=2,
        Barcode=3,
    }
}
