/*
 * Control that shows wiring-diagram images for a device's rear and front panel in two flip views.
 * The two-argument constructor stores the image keys and calls Init. Init builds a template that
 * renders each pack URI string as an image. It fills three hard-coded lists, replaces empty keys
 * with defaults, and loads each flip view with the paths that contain its key. When no path
 * matches, the flip view is hidden and a localized no-picture message is shown instead. Event
 * handlers update the front caption on selection, cycle images on the mouse wheel, and open a
 * modal UcShowImage on double-click when CanShowImage is true.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using Cal2.Metro.Controls;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// UCWriringDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class UcWiringDiagram : UserControl
    {
        /// <summary>
        /// Resource key, not display text; it is resolved through GetBannerText when no image
        /// matches.
        /// </summary>
        private const string NoPictureFindMsg = "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_NOPICTUREMSG";

        /// <summary>
        /// Holds the last preview window so that a later double-click can close it before opening
        /// another.
        /// </summary>
        private UcShowImage showImage = null;
        
        /// <summary>
        /// Does not call Init. A caller using this constructor must set the keys and then call
        /// Init, or the flip views stay empty.
        /// </summary>
        public UcWiringDiagram()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// 初始化接线图
        /// </summary>
        /// <param name="rearPanelImageNameKey">背面板图片名：Key</param>
        /// <param name="frontPanelImageNameKey">前面板图片名：Key</param>
        public UcWiringDiagram(string rearPanelImageNameKey, string frontPanelImageNameKey)
            : this()
        {
            // The keys are set before Init because Init reads them to choose images and fills in
            // defaults only when they are empty.
            this.RearPanelImageNameKey = rearPanelImageNameKey;
            this.FrontPanelImageNameKey = frontPanelImageNameKey;
            Init();
        }

        /// <summary>
        ///  设备FlipView的图片选择器
        /// </summary>
        public RandomDataTemplateSelector FlipViewTemplateSelector { get; set; }

        /// <summary>
        ///  设备背面板图片全路径列表
        /// </summary>
        public List<string> RearPanelImagesPathList { get; set; }

        /// <summary>
        ///  设备前面板图片全路径列表
        /// </summary>
        public List<string> FrontPanelImagesPathList { get; set; }

        /// <summary>
        /// 设备前面板图片说明列表
        /// </summary>
        public List<string> FrontPanelImagesBannerTextList { get; set; }

        /// <summary>
        /// 设备名称 Key
        /// </summary>
        public string RearPanelImageNameKey { get; set; }

        /// <summary>
        /// 设备名称 Key
        /// </summary>
        public string FrontPanelImageNameKey { get; set; }

        /// <summary>
        /// 是否可以弹出图片预览Window。
        /// </summary>
        public bool CanShowImage { get;  set; }

        /// <summary>
        /// 初始化设备接线图
        /// </summary>
        public void Init()
        {
            #region  图片源数据初始化
            // Init replaces the selector and all three lists, so values assigned to those
            // properties before Init are lost.
            this.FlipViewTemplateSelector = new RandomDataTemplateSelector();// 实例化 图片源数据模板
            FrameworkElementFactory myFactoryOne = new FrameworkElementFactory(typeof(Image));
            // Binding to "." uses the item itself, the pack URI string, as the Image source; WPF
            // converts the string to an ImageSource.
            myFactoryOne.SetBinding(Image.SourceProperty, new Binding("."));
            // Uniform stretch scales the image to fit while keeping its aspect ratio.
            myFactoryOne.SetValue(Image.StretchProperty, Stretch.Uniform);

            this.FlipViewTemplateSelector.TemplateOne = new DataTemplate();// 源数据模板赋值
            // The one template serves every item, because RandomDataTemplateSelector always
            // returns TemplateOne.
            this.FlipViewTemplateSelector.TemplateOne.VisualTree = myFactoryOne;

            // 测试程序 前面板图片路径列表
            FrontPanelImagesPathList = new List<string>() { 
                // 双AD
                @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100105_1.jpg", // 0001
                @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100105_2.jpg", // 0002

                // 三AD
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100300_1.jpg", // 0004
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100300_2.jpg", // 0004

                 // 回路电流校验仪
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100400_1.jpg", // 0006
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100400_3.jpg", // 0006
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100400_2.jpg", // 0007
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100400_4.jpg", // 0008

                 // 压力
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100600_1.jpg", // 0009
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/100600_2.jpg", // 0010

                 // 多用表
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/1001400_1.jpg", // 00011
                @"pack://application:,,,/Cal2;component/Images/wiringdiagram/frontpanel/1001400_2.jpg" // 00012
            };

            // 设备前面板图片说明列表
            FrontPanelImagesBannerTextList = new List<string>() { 
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TWOADJUSTMENT", // 双 AD 转换器
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_THREEADJUSTMENT", // 三 AD 转换器
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_MA", // 回路电流校验仪
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_V", // 多功能校准器
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_ONENODESWITCH",  // 一拖一切换
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TWONODESWITCH",  // 二拖二切换
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_PNPONENODESWITCH",  // PNP-一拖一切换
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_PNPTWONODESWITCH",  // PNP-二拖二切换
               "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_MA", // 回路电流校验仪
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_V", // 多功能校准器
                 "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_MA", // 回路电流校验仪
                "LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_TRANSMITTER_V", // 多功能校准器
            };

            // 测试程序 背面板图片路径列表
            RearPanelImagesPathList = new List<string>() { 
                @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/35E491CA45774FF0BB4B4D7CA251720E.png", // 一拖一切换
                @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/CDFEA4C0B867400D9E106D8011AB2123.png", // 二拖二切换
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/9303E02FB3844044B17C567CDA95B2F5.png", // 压力校准器AB模块转换器(校准压力传感器)
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/32CF0C051C274A58AF9451CF387B5596.png",  // 压力校准器AB模块转换器(校准压力变送器)
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/D26B04A06D9046168530D171051D7744.png",
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/DB748B59E71F4DFC9297390B1503A902.png",
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/274D65002060431FAF8092848AAA204E.png",
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/461E1870F98C43C58850049B037E10EE.png",
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/2B062A0CD20742369A8486A2037E1BD8.png", // PNP 切换
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/1E6F244B9E374C3D93F384E6D1DCEC36.png",
                 @"pack://application:,,,/Cal2;component/Images/wiringdiagram/rearpanel/1408E21510EB4A18A52D14987FF0C72E.png" // 压变接线图
            };
            #endregion

            // 测试程序设置默认 图片键值
            if (string.IsNullOrEmpty(this.RearPanelImageNameKey)) this.RearPanelImageNameKey = "unknowndevice";
            // 显示背板接线图
            InitRearPanelWiringDiagram();

            // 接线图设备
            #region 前面板图片初始化
            // 测试程序设置默认前面板图片键值
            if (string.IsNullOrEmpty(this.FrontPanelImageNameKey)) FrontPanelImageNameKey = "100300";
            // 显示前面板接线图
            InitFrontPanelWiringDiagram();
            #endregion
        }

        #region 初始化背面板接线图
        /// <summary>
        /// 初始化背面板接线图
        /// </summary>
        private void InitRearPanelWiringDiagram()
        {
            // Each flip view gets the shared selector, so rear and front images render the same
            // way.
            rearpanelfv.ItemTemplateSelector = this.FlipViewTemplateSelector;

            // With the default rear key "unknowndevice", no rear path contains it, so the list is
            // empty and the branch below shows the message.
            rearpanelfv.ItemsSource = GetImageFileNameList(RearPanelImagesPathList, RearPanelImageNameKey);

            // 设置接线图设备名称 和 接线图不可操作，如果不存在直接显示提示
            if (rearpanelfv.Items == null || rearpanelfv.Items.Count == 0)
            { // 系统未匹配任何设备接线图时，设置接线图隐藏，显示 背面板提示
                // Hidden keeps the flip view's layout space, unlike Collapsed, while rearspl and
                // tbkrear show the localized message.
                rearpanelfv.Visibility = Visibility.Hidden;
                rearspl.Visibility = System.Windows.Visibility.Visible;
                tbkrear.Text = this.GetBannerText(NoPictureFindMsg);
            }
            else
            {
                // The rear view shows one fixed caption whatever image is selected; only the front
                // view changes its caption per image.
                rearpanelfv.BannerText = this.GetBannerText("LANG_MODULT_TESTCENTER_WIRINGDIAGRAM_MEASPANEL");
            }
        }
        #endregion

        #region 初始化前面板接线图
        /// <summary>
        /// 初始化前面板接线图
        /// </summary>
        private void InitFrontPanelWiringDiagram()
        {
            frontpanelfv.ItemTemplateSelector = this.FlipViewTemplateSelector;
            // With the default key "100300", this selects the two 100300_*.jpg front-panel paths.
            frontpanelfv.ItemsSource = GetImageFileNameList(FrontPanelImagesPathList, FrontPanelImageNameKey);

            // 设置接线图设备名称 和 接线图不可操作，如果不存在直接显示提示
            if (frontpanelfv.Items == null || frontpanelfv.Items.Count == 0)
            { // 系统未匹配任何设备接线图时，设置接线图隐藏，显示 前面板提示
                // Same fallback as the rear view, using frontspl and tbkfront.
                frontpanelfv.Visibility = Visibility.Hidden;
                frontspl.Visibility = System.Windows.Visibility.Visible;
                tbkfront.Text = this.GetBannerText(NoPictureFindMsg);
            }
        }
        #endregion

        #region 获取图片名集合
        /// <summary>
        /// 获取图片名集合
        /// </summary>
        /// <param name="pathList">图片路径列表</param>
        /// <param name="key">key</param>
        /// <returns>图片名集合</returns>
        public List<string> GetImageFileNameList(List<string> pathList, string key)
        {
            // Returns a new list, so later changes to it do not affect pathList.
            List<string> nameList = new List<string>();

            // Assumes pathList is not null; Init always creates both lists before this is called.
            pathList.ForEach((path) =>
            {
                // Matching is a case-sensitive substring test on the whole path, so a key also
                // matches folder text; for example "wiringdiagram" would select every path.
                if (path.Contains(key))
                {
                    nameList.Add(path);
                }
            });

            // Paths keep their order from pathList, which fixes the order in which the flip view
            // shows them.
            return nameList;
        }
        #endregion

        #region FlipView的选择源改变，改变图片下的说明文字
        /// <summary>
        /// FlipView的选择源改变，改变图片下的说明文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlipView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FlipView fv = sender as FlipView;

            if (fv != null)
            {
                // The caption is found by the selected path's position in
                // FrontPanelImagesPathList, whichever flip view raised the event. The path at
                // index 2 takes the caption key at index 2 of FrontPanelImagesBannerTextList.
                int selectionIndex = FrontPanelImagesPathList.FindIndex(t => t == fv.SelectedValue.ToString());
                // An index past the end of the caption list leaves the banner unchanged.
                if (selectionIndex < FrontPanelImagesBannerTextList.Count) fv.BannerText = this.GetBannerText(FrontPanelImagesBannerTextList[selectionIndex]);
            }
        }
        #endregion

        #region FlipView的鼠标滚轮事件改变滚动值
        /// <summary>
        ///   FlipView的鼠标滚轮事件改变滚动值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlipView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            FlipView fv = sender as FlipView;
            // A positive Delta (wheel up) goes back and a negative one goes forward, wrapping at
            // both ends. With three items, scrolling down at index 2 goes to 0 and scrolling up at
            // 0 goes to 2. With one item, both wrap cases keep the index at 0.
            if (fv.SelectedIndex == fv.Items.Count - 1 && e.Delta < 0) fv.SelectedIndex = 0;
            else if (fv.SelectedIndex == 0 && e.Delta > 0) fv.SelectedIndex = fv.Items.Count - 1;
            else fv.SelectedIndex += e.Delta > 0 ? -1 : 1;// 鼠标向上滚动时 索引减少，否则增加
        }
        #endregion

        #region 添加多语言
        
        #region 重写返回字符串的变量和方法 ( private string GetBannerText )
        /// <summary>
        /// 重写获取语言的字符
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private string GetBannerText(string txt)
        {
            // All visible captions and messages go through this helper, which looks up a
            // localization key in LanguageHelper.
            return LanguageHelper.Instance.GetString(txt);
        }
        #endregion

        #endregion

        #region  FlipView 鼠标双击放大图片
        /// <summary>
        /// FlipView 鼠标双击放大图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FLipView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // When CanShowImage is false, which is its default, double-click does nothing.
            if (!this.CanShowImage) return;
            FlipView fv = sender as FlipView;
            if (fv != null)
            {
                // A previous preview that is still active is closed before a new one is created.
                if (showImage != null && showImage.IsActive) showImage.Close();
                // The preview gets the selected path, the flip view's template selector and its
                // banner settings, so it shows the same image and caption.
                showImage = new UcShowImage(fv.SelectedItem.ToString(), fv.ItemTemplateSelector, fv.IsBannerEnabled, fv.BannerText);
                // ShowDialog is modal and returns only after the preview closes, which UcShowImage
                // does on any mouse-down.
                showImage.ShowDialog();
            }
        }
        #endregion
    }

    /// <summary>
    /// 此类是 图片文件 的選擇器
    /// </summary>
    public class RandomDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 文件源模板
        /// </summary>
        public DataTemplate TemplateOne { get; set; }

        /// <summary>
        /// 选择器
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns> 返还 模板 </returns>
        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            // Returns TemplateOne for every item, ignoring item and container. It is null until
            // Init assigns it.
            return TemplateOne;
        }
    }
}
