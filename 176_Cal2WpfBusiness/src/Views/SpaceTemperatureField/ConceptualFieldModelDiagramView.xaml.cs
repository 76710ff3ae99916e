/*
 * Drives an interactive diagram of a test space on which temperature and humidity measuring points
 * are assigned to grid positions. On load, ConceptualFieldModelDiagramHelper builds `model` from
 * the view model's shape, style, layer count and section config, and then places the model points
 * and the test points on it. The settings handlers (shape, style, layer, row, column and cylinder
 * section) reconfigure `model`, call Reset and rebuild the points. A shape change instead clears
 * every test point's stored position. The two point grids let the user insert, delete or resize
 * the lists. Clicking a point's position box starts a selection mode, tracked by SelectedPoint and
 * isSelectingHumidityPoint, in which each click on the model stores that position in the point and
 * in the point view model at that spot. Most handlers return early unless the DataContext is a
 * ConceptualFieldModelDiagramViewModel.
 */
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Metro.Controls;
using Cal2.Wpf.Helpers;
using Cal2.SpaceModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Util;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;

namespace Cal2.Wpf.Business.Views.SpaceTemperatureField
{

    /// <summary>
    /// Interaction logic for ConceptualFieldModelDiagramView.xaml
    /// </summary>
    public partial class ConceptualFieldModelDiagramView : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Holds the point currently waiting for a position click, or null when selection mode is
        /// off. The position-box handlers set it, Model_ClickPoint moves it forward, and
        /// ExictSelectPositionModel clears it.
        /// </summary>
        ConceptualFieldModelTestPointInfo _SelectedPoint;

        /// <summary>
        /// 当前的温度点
        /// </summary>
        public ConceptualFieldModelTestPointInfo SelectedPoint
        {
            get { return _SelectedPoint; }
            // Raises PropertyChanged on this control itself, not on the view model, so bindings to
            // SelectedPoint see each change.
            set { _SelectedPoint = value; OnPropertyChanged("SelectedPoint"); }
        }
        /// <summary>
        /// 是否正在选择湿度点，false表示正在选择温度点
        /// </summary>
        bool isSelectingHumidityPoint;

        #region 初始化相关
        /// <summary>
        /// Only builds the visual tree; the model and its points are set up later in
        /// UserControl_Loaded, once the DataContext is available.
        /// </summary>
        public ConceptualFieldModelDiagramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext被绑定后初始化SpaceModel
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            // Without the expected view model the handler returns silently, and nothing is drawn
            // until a later settings change rebuilds the points.
            if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                return;
            // Configures the space model first, so the two calls below work on the freshly built
            // grid rather than on a previous layout.
            ConceptualFieldModelDiagramHelper.InitSpaceModel(model, viewModel.SelectedModelShapeType, viewModel.SelectedModelStyleType, viewModel.LayerNumber, viewModel.ModelSectionConfig);

            InitModelPoints();
            InitTestPoints();
        }

        /// <summary>
        /// 初始化模型上的位置点
        /// </summary>
        private void InitModelPoints()
        {
            // Events from the settings controls can arrive before the control is loaded; this
            // guard, repeated in each helper and handler, keeps them from touching `model` too
            // early.
            if (!this.IsLoaded) return;
            ConceptualFieldModelDiagramHelper.InitModelPoints(model);
        }

        /// <summary>
        /// 将温湿度点填充到模型上
        /// </summary>
        private void InitTestPoints()
        {
            if (!this.IsLoaded) return;
            ConceptualFieldModelDiagramViewModel viewModel;
            if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                return;
            // Places both point lists on the model, using the Row, Column and Layer already stored
            // in each point.
            ConceptualFieldModelDiagramHelper.InitTestPoints(model, viewModel.TemperaturePoints, viewModel.HumidityPoints);
        }

        /// <summary>
        /// 清空模型上位置点的信息
        /// </summary>
        private void ClearModelPointPositionInfo()
        {
            if (!this.IsLoaded) return;
            ConceptualFieldModelDiagramHelper.ClearModelPointPositionInfo(model);
        }

        /// <summary>
        /// 清空温湿度点的位置信息
        /// </summary>
        private void ClearTestPointPositionInfo()
        {
            if (!this.IsLoaded) return;
            ConceptualFieldModelDiagramViewModel viewModel;
            if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                return;
            // Either list may be null, so each is checked on its own. Row, Column and Layer set to
            // 0 with an empty Position is the same unplaced state that Model_ClickPoint gives to a
            // point it displaces.
            if (viewModel.TemperaturePoints != null)
            {
                foreach (ConceptualFieldModelTestPointInfo point in viewModel.TemperaturePoints)
                {
                    point.Row = 0;
                    point.Column = 0;
                    point.Layer = 0;
                    point.Position = "";
                }
            }
            if (viewModel.HumidityPoints != null)
            {
                foreach (ConceptualFieldModelTestPointInfo point in viewModel.HumidityPoints)
                {
                    point.Row = 0;
                    point.Column = 0;
                    point.Layer = 0;
                    point.Position = "";
                }
            }
        }
        #endregion

        #region 右侧基本设置区切换模具类型后的处理
        /// <summary>
        /// 空间 类型改变
        /// </summary>
        private void ShapeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            // Only a newly selected item changes the model. Reset and the rebuild below still run
            // when nothing was added.
            if (e != null && e.AddedItems != null && e.AddedItems.Count > 0)
            {
                ConceptualFieldModelDiagramViewModel viewModel;
                if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                    return;

                // Assumes the shape combo box holds ModelShapeType values; any other item type
                // throws on this cast.
                ModelShapeType type = (ModelShapeType)e.AddedItems[0];
                if (type == ModelShapeType.Cube)
                {
                    // A cube gets a fresh section config and a fixed grid of 3 rows and 3 columns
                    // with the current layer count. The style combo selects Cube2 only for Style2;
                    // Style1 or no selection gives Cube1.
                    viewModel.ModelSectionConfig = new CubeSectionConfigViewModel();
                    if (cmbType.SelectedItem != null && (ModelStyleType)cmbType.SelectedItem == ModelStyleType.Style2)
                    {
                        model.SetSpaceModel(SpaceModelType.Cube2, viewModel.LayerNumber, 3, 3, null);
                    }
                    else
                    {
                        model.SetSpaceModel(SpaceModelType.Cube1, viewModel.LayerNumber, 3, 3, null);
                    }
                }
                else if (type == ModelShapeType.Cylinder)
                {
                    // A cylinder's section config is built from the layer count and then converted
                    // by the helper into the section argument that SetSpaceModel takes.
                    viewModel.ModelSectionConfig = new CylindricalSectionConfigViewModel(viewModel.LayerNumber);
                    CylindricalSectionConfigViewModel sectionConfig = viewModel.ModelSectionConfig as CylindricalSectionConfigViewModel;
                    if (cmbType.SelectedItem != null && (ModelStyleType)cmbType.SelectedItem == ModelStyleType.Style2)
                    {
                        model.SetSpaceModel(SpaceModelType.Cylinder2, viewModel.LayerNumber, 3, 3, ConceptualFieldModelDiagramHelper.GetCurrentCylindricalSectionConfig(sectionConfig));
                    }
                    else
                    {
                        model.SetSpaceModel(SpaceModelType.Cylinder1, viewModel.LayerNumber, 3, 3, ConceptualFieldModelDiagramHelper.GetCurrentCylindricalSectionConfig(sectionConfig));
                    }
                }
            }
            // Runs after reconfiguring and even when no new shape was selected.
            model.Reset();

            InitModelPoints();
            // Unlike the other handlers, this one re-places no test points. Every temperature and
            // humidity point becomes unplaced and must be picked again on the new shape.
            ClearTestPointPositionInfo();

        }
        /// <summary> 
        /// 空间 类型改变
        /// </summary>
        private void StyleChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            if (e != null && e.AddedItems != null && e.AddedItems.Count > 0)
            {

                // Maps the style and shape pair to a model type: Style1 with Cylinder gives
                // Cylinder1, and Style1 with any other shape or none gives Cube1. Style2 gives
                // Cylinder2 or Cube2 in the same way. Only the type changes; layers, rows, columns
                // and section config are kept, and the test points are re-placed at their stored
                // positions.
                ModelStyleType type = (ModelStyleType)e.AddedItems[0];
                if (type == ModelStyleType.Style1)
                {
                    if (cmbShape.SelectedItem != null && (ModelShapeType)cmbShape.SelectedItem == ModelShapeType.Cylinder)
                    {
                        model.SetSpaceModelType(SpaceModelType.Cylinder1);
                    }
                    else
                    {
                        model.SetSpaceModelType(SpaceModelType.Cube1);
                    }
                }
                else if (type == ModelStyleType.Style2)
                {
                    if (cmbShape.SelectedItem != null && (ModelShapeType)cmbShape.SelectedItem == ModelShapeType.Cylinder)
                    {
                        model.SetSpaceModelType(SpaceModelType.Cylinder2);
                    }
                    else
                    {
                        model.SetSpaceModelType(SpaceModelType.Cube2);
                    }
                }
            }
            model.Reset();

            InitModelPoints();
            InitTestPoints();
        }

        #endregion

        #region 右侧基本设置区改变层、行、列后的处理
        /// <summary>
        /// 层数改变
        /// </summary>
        private void LayerChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (!this.IsLoaded) return;
            // A cleared numeric box (null NewValue) changes nothing but still resets and rebuilds.
            // The cast truncates, so 3.7 gives 3 layers.
            if (e.NewValue.HasValue)
            {
                // For a cylinder, the layer count reaches the model only through a new section
                // config sized to that count. This replaces any section choices made earlier. It
                // also returns before Reset if the DataContext is not the expected view model.
                if (cmbShape.SelectedItem != null && (ModelShapeType)cmbShape.SelectedItem == ModelShapeType.Cylinder)
                {
                    ConceptualFieldModelDiagramViewModel viewModel;
                    if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                        return;
                    viewModel.ModelSectionConfig = new CylindricalSectionConfigViewModel((int)e.NewValue.Value);
                    CylindricalSectionConfigViewModel sectionConfig = viewModel.ModelSectionConfig as CylindricalSectionConfigViewModel;
                    model.SetCylindricalSectionType(ConceptualFieldModelDiagramHelper.GetCurrentCylindricalSectionConfig(sectionConfig));
                }
                else
                    model.LayerNumber = (int)e.NewValue.Value;
            }
            model.Reset();

            InitModelPoints();
            InitTestPoints();
        }

        /// <summary>
        /// 行数改变
        /// </summary>
        private void RowChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        { 
            if (!this.IsLoaded) return;
            // Rows and columns change only the model's counts; the section config is untouched.
            // The test points keep their stored Row and Column even if these now lie outside a
            // smaller grid.
            if (e.NewValue.HasValue)
                model.RowNumber = (int)e.NewValue.Value;
            model.Reset();

            InitModelPoints();
            InitTestPoints();
        }
        /// <summary>
        /// 列数改变
        /// </summary>
        private void ColumnChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            if (!this.IsLoaded) return;
            // Same handling as RowChanged, applied to the column count.
            if (e.NewValue.HasValue)
                model.ColumnNumber = (int)e.NewValue.Value;
            model.Reset();

            InitModelPoints();
            InitTestPoints();
        }
        #endregion

        #region 右侧基本设置区 对于圆柱体球圆柱扩展部分切换后的处理
        /// <summary>
        /// 圆柱体截面配置切换后的处理
        /// </summary>
        private void cbx_SectionConfigChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            // SelectionChanged bubbles up to this handler from the section config area, so events
            // whose source is not a ComboBox are ignored.
            if (e.OriginalSource is ComboBox)//只处理截面配置内下拉菜单冒泡上来的SelectionChanged事件
            {
                ConceptualFieldModelDiagramViewModel viewModel;
                if ((viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel) == null)
                    return;
                CylindricalSectionConfigViewModel sectionConfig = viewModel.ModelSectionConfig as CylindricalSectionConfigViewModel;
                // The section config of a cube is not a CylindricalSectionConfigViewModel, so
                // section changes made while a cube is shown do nothing.
                if (sectionConfig == null)
                    return;
                model.SetCylindricalSectionType(ConceptualFieldModelDiagramHelper.GetCurrentCylindricalSectionConfig(sectionConfig));
                model.Reset();

                InitModelPoints();
                InitTestPoints();
            }
        }

        #endregion

        #region 右侧高级设置区 对于球体缩放，柱体放大缩小等后处理
        /// <summary>
        /// 放大
        /// </summary>
        private void EnlargeButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the settings handlers, the zoom and reset buttons do not rebuild any points
            // afterwards.
            model.Enlarge();
        }
        /// <summary>
        /// 缩小
        /// </summary>
        private void NarrowButton_Click(object sender, RoutedEventArgs e)
        {
            model.Narrow();
        }
        /// <summary>
        /// 重置
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // This is the same Reset that the settings handlers call before rebuilding points;
            // here no rebuild follows.
            model.Reset();
        }
        #endregion

        #region 温湿度点编辑（Insert，Delete....）
        /// <summary>
        /// 插入温度点
        /// </summary>
        private void InsertTemperaturePointClick(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            ConceptualFieldModelTestPointInfo _NewTestPoint = new ConceptualFieldModelTestPointInfo();
            // The sign comes from the list size, not from the insert position. With three points
            // and the first row selected, the new point "T4" is inserted at index 1. Signs are not
            // renumbered in this handler.
            _NewTestPoint.Sign = "T" + (viewModel.TemperaturePoints.Count + 1).ToString();
            //插入--选中行之后
            if (dgTemperaturePoint.SelectedItem != null)
            {
                // Inserts right after the selected row. If the selected item is not in the list,
                // IndexOf gives -1, so the point goes to index 0.
                int _Index = viewModel.TemperaturePoints.IndexOf(dgTemperaturePoint.SelectedItem as ConceptualFieldModelTestPointInfo) + 1;
                viewModel.TemperaturePoints.Insert(_Index, _NewTestPoint);
            }
            else
                viewModel.TemperaturePoints.Add(_NewTestPoint);
            dgTemperaturePoint.SelectedItem = _NewTestPoint;
            // TemperaturePointNumberChanged returns early when the number equals the list count,
            // so syncing the number here adds or removes nothing there.
            viewModel.TemperaturePointNumber = viewModel.TemperaturePoints.Count;

            SequencingService.SetCollectionSequence(viewModel.TemperaturePoints);
            // Ends any active selection mode, because the grid indexes that Model_ClickPoint uses
            // to advance have just shifted.
            ExictSelectPositionModel();
        }
        /// <summary>
        /// 删除温度点
        /// </summary>
        private void DeleteTemperaturePointClick(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            if (dgTemperaturePoint.SelectedItem != null)
            {
                // Captures the index before removal, so afterwards it addresses the item that
                // followed the deleted one.
                int _Index = viewModel.TemperaturePoints.IndexOf(dgTemperaturePoint.SelectedItem as ConceptualFieldModelTestPointInfo);
                ConceptualFieldModelTestPointInfo temperaturePointPosition = dgTemperaturePoint.SelectedItem as ConceptualFieldModelTestPointInfo;
                SpacePointPosition spacePointPosition = new SpacePointPosition(temperaturePointPosition.Row, temperaturePointPosition.Column, temperaturePointPosition.Layer);
                object _PointContent = model.GetSpacePointContent(spacePointPosition);
                // Detaches the point from its model slot first, so the diagram stops showing a
                // point that is no longer in the list.
                if (_PointContent is ConceptualFieldModelPointViewModel)
                    (_PointContent as ConceptualFieldModelPointViewModel).TemperaturePoint = null;
                viewModel.TemperaturePoints.Remove(temperaturePointPosition);
                // With five points, deleting index 2 leaves four and selects the new index 2,
                // which was index 3. Deleting index 0, 1 or the last index selects the last
                // remaining point instead, or nothing if the list is empty.
                if (_Index > 1 && _Index < viewModel.TemperaturePoints.Count)
                    dgTemperaturePoint.SelectedItem = viewModel.TemperaturePoints[_Index];
                else
                    dgTemperaturePoint.SelectedItem = viewModel.TemperaturePoints.LastOrDefault();
            }
            // Runs even when no row was selected, keeping the number equal to the list count.
            viewModel.TemperaturePointNumber = viewModel.TemperaturePoints.Count;

            SequencingService.SetCollectionSequence(viewModel.TemperaturePoints);
            ExictSelectPositionModel();
        }
        /// <summary>
        /// 温度点数量手工改动
        /// </summary>
        private void TemperaturePointNumberChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            // Empty or negative values are ignored. Fractions are truncated by the cast below.
            if (!e.NewValue.HasValue || e.NewValue.Value < 0)
                return;
            int _Count = (int)e.NewValue.Value;
            if (_Count == viewModel.TemperaturePoints.Count)
                return;
            // Adds or removes one point per pass until the count matches. Going from 3 to 5
            // appends T4 and T5. Going from 5 to 2 removes the last three, clearing each one's
            // model slot before removal.
            while (true)
            {
                if (_Count > viewModel.TemperaturePoints.Count)
                {
                    ConceptualFieldModelTestPointInfo _NewTestPoint = new ConceptualFieldModelTestPointInfo();
                    _NewTestPoint.Sign = "T" + (viewModel.TemperaturePoints.Count + 1).ToString();
                    viewModel.TemperaturePoints.Add(_NewTestPoint);
                }
                else if (_Count < viewModel.TemperaturePoints.Count)
                {
                    ConceptualFieldModelTestPointInfo temperaturePointPosition = viewModel.TemperaturePoints.Last();
                    SpacePointPosition spacePointPosition = new SpacePointPosition(temperaturePointPosition.Row, temperaturePointPosition.Column, temperaturePointPosition.Layer);
                    object _PointContent = model.GetSpacePointContent(spacePointPosition);
                    if (_PointContent is ConceptualFieldModelPointViewModel)
                        (_PointContent as ConceptualFieldModelPointViewModel).TemperaturePoint = null;
                    viewModel.TemperaturePoints.Remove(temperaturePointPosition);
                }
                else break;
            }
            // Selects the last point, or clears the grid selection when the count is zero.
            dgTemperaturePoint.SelectedItem = viewModel.TemperaturePoints.LastOrDefault();

            SequencingService.SetCollectionSequence(viewModel.TemperaturePoints);
            ExictSelectPositionModel();
        }


        /// <summary>
        /// 选择温度点位置--响应编辑界面中界点位置点击事件
        /// </summary> 
        private void TemperaturePointPosition_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UcConceptualFieldModelPointTexBox clickPoint = sender as UcConceptualFieldModelPointTexBox;
            // Only a position box whose DataContext is a test point starts selection mode.
            if (clickPoint != null && clickPoint.DataContext is ConceptualFieldModelTestPointInfo)
            {
                // Clears any earlier selection first, so at most one point has IsSelected set at a
                // time.
                ExictSelectPositionModel();
                SelectedPoint = clickPoint.DataContext as ConceptualFieldModelTestPointInfo;
                SelectedPoint.IsSelected = true;
                // Tells Model_ClickPoint which list, grid and slot property the next click applies
                // to.
                isSelectingHumidityPoint = false;
                tblSelectPositionTip.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 选择湿度点位置--响应编辑界面中界点位置点击事件
        /// </summary> 
        private void HumidityPointPosition_MouseDown(object sender, MouseButtonEventArgs e)
        {

            UcConceptualFieldModelPointTexBox clickPoint = sender as UcConceptualFieldModelPointTexBox;
            if (clickPoint != null && clickPoint.DataContext is ConceptualFieldModelTestPointInfo)
            {
                ExictSelectPositionModel();
                SelectedPoint = clickPoint.DataContext as ConceptualFieldModelTestPointInfo;
                SelectedPoint.IsSelected = true;
                // Same as the temperature handler, except that the next model click fills
                // HumidityPoint slots and advances dgHumidityPoint.
                isSelectingHumidityPoint = true;
                tblSelectPositionTip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Leaves selection mode: unflags the point, clears SelectedPoint and hides the tip.
        /// Calling it when no point is selected only hides the tip.
        /// </summary>
        private void ExictSelectPositionModel()
        {
            if (SelectedPoint != null)
            {
                SelectedPoint.IsSelected = false;
                SelectedPoint = null;
            }

            tblSelectPositionTip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 选择温度点位置-取消
        /// </summary>
        private void CancelSelectionModeClick(object sender, RoutedEventArgs e)
        {
            // Cancelling keeps every position assigned so far; it only stops waiting for the next
            // click.
            ExictSelectPositionModel();
        }

        /// <summary>
        /// 响应SpaceModel点击事件
        /// </summary>
        private void Model_ClickPoint(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            // Clicks on the model are ignored unless selection mode is active.
            if (SelectedPoint != null)
            {
                //1.逻辑部分-考虑前面的位置和目标位置的处理；2.界面部分-清空前面的位置信息；目标位置填充；选择下一个；
                //温度点
                if (!isSelectingHumidityPoint)
                {
                    //清空前面的位置
                    SpacePointPosition lastPosition = new SpacePointPosition(SelectedPoint.Row, SelectedPoint.Column, SelectedPoint.Layer);
                    // Frees the slot at the point's old position before moving it. If the old and
                    // target slots are the same, the check below finds the slot empty, so clicking
                    // the same spot again keeps the point there.
                    System.Object lastPointContent = model.GetSpacePointContent(lastPosition);
                    if (lastPointContent is ConceptualFieldModelPointViewModel)
                        (lastPointContent as ConceptualFieldModelPointViewModel).TemperaturePoint = null;

                    //目标位置填充
                    SpacePointPosition targetPosition = (e as ClickPointRoutedEventArgs).Position;
                    // Copies the clicked position into all four fields, with Position holding the
                    // position's string form.
                    SelectedPoint.Position = targetPosition.ToString();
                    SelectedPoint.Layer = targetPosition.Layer;
                    SelectedPoint.Row = targetPosition.Row;
                    SelectedPoint.Column = targetPosition.Column;
                    lastPointContent = model.GetSpacePointContent(targetPosition);
                    if (lastPointContent is ConceptualFieldModelPointViewModel)
                    {
                        //清空前面的位置点
                        ConceptualFieldModelPointViewModel pointViewModel = lastPointContent as ConceptualFieldModelPointViewModel;
                        // A slot holds one temperature point. Any other point already there is put
                        // back into the unplaced state before this one takes the slot.
                        if (pointViewModel.TemperaturePoint != null)
                        {
                            //修改数据模型
                            pointViewModel.TemperaturePoint.Position = "";
                            pointViewModel.TemperaturePoint.Layer = 0;
                            pointViewModel.TemperaturePoint.Row = 0;
                            pointViewModel.TemperaturePoint.Column = 0;
                        }
                        // Links the slot to the point so that later moves and deletions can find
                        // and clear it.
                        pointViewModel.TemperaturePoint = SelectedPoint;
                    }
                    //退出选择模式
                    SelectedPoint.IsSelected = false;
                    //选择下一个
                    if (dgTemperaturePoint.SelectedIndex + 1 < viewModel.TemperaturePoints.Count)
                    {
                        // The next point is taken from the grid's selected row, not from
                        // SelectedPoint's own index. With three points and row 0 selected, each
                        // click advances to rows 1 and 2, and the click after row 2 ends the mode
                        // because 3 < 3 fails.
                        dgTemperaturePoint.SelectedIndex++;
                        SelectedPoint = viewModel.TemperaturePoints[dgTemperaturePoint.SelectedIndex];
                        SelectedPoint.IsSelected = true;
                    }
                    else
                    {
                        ExictSelectPositionModel();
                    }
                }
                //湿度点
                else
                {
                    //清空前面的位置
                    SpacePointPosition lastPosition = new SpacePointPosition(SelectedPoint.Row, SelectedPoint.Column, SelectedPoint.Layer);
                    // Same steps as the temperature branch, applied to HumidityPoint slots, the
                    // humidity list and dgHumidityPoint; temperature slots are left untouched.
                    System.Object lastPointContent = model.GetSpacePointContent(lastPosition);
                    if (lastPointContent is ConceptualFieldModelPointViewModel)
                        (lastPointContent as ConceptualFieldModelPointViewModel).HumidityPoint = null;

                    //目标位置填充
                    SpacePointPosition targetPosition = (e as ClickPointRoutedEventArgs).Position;
                    SelectedPoint.Position = targetPosition.ToString();
                    SelectedPoint.Layer = targetPosition.Layer;
                    SelectedPoint.Row = targetPosition.Row;
                    SelectedPoint.Column = targetPosition.Column;
                    lastPointContent = model.GetSpacePointContent(targetPosition);
                    if (lastPointContent is ConceptualFieldModelPointViewModel)
                    {
                        //清空前面的位置点
                        ConceptualFieldModelPointViewModel pointViewModel = lastPointContent as ConceptualFieldModelPointViewModel;
                        if (pointViewModel.HumidityPoint != null)
                        {
                            //修改数据模型
                            pointViewModel.HumidityPoint.Position = "";
                            pointViewModel.HumidityPoint.Layer = 0;
                            pointViewModel.HumidityPoint.Row = 0;
                            pointViewModel.HumidityPoint.Column = 0;
                        }
                        // A slot can hold one humidity point alongside its temperature point.
                        pointViewModel.HumidityPoint = SelectedPoint;
                    }
                    //退出选择模式
                    SelectedPoint.IsSelected = false;
                    //选择下一个
                    if (dgHumidityPoint.SelectedIndex + 1 < viewModel.HumidityPoints.Count)
                    {
                        dgHumidityPoint.SelectedIndex++;
                        SelectedPoint = viewModel.HumidityPoints[dgHumidityPoint.SelectedIndex];
                        SelectedPoint.IsSelected = true;
                    }
                    else
                    {
                        ExictSelectPositionModel();
                    }
                }
            }
        }

        #endregion

        #region 湿度点编辑（Insert，Delete....）
        /// <summary>
        /// 插入湿度点
        /// </summary>
        private void InsertHumidityPointClick(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            ConceptualFieldModelTestPointInfo _NewTestPoint = new ConceptualFieldModelTestPointInfo();
            // Humidity signs use the prefix "H" with the list size plus one, so inserting after a
            // row does not renumber the existing points.
            _NewTestPoint.Sign = "H" + (viewModel.HumidityPoints.Count + 1).ToString();
            //插入--选中行之后
            if (dgHumidityPoint.SelectedItem != null)
            {
                // Inserts after the selected row, or at index 0 when the selected item is not
                // found.
                int _Index = viewModel.HumidityPoints.IndexOf(dgHumidityPoint.SelectedItem as ConceptualFieldModelTestPointInfo) + 1;
                viewModel.HumidityPoints.Insert(_Index, _NewTestPoint);
            }
            else
                viewModel.HumidityPoints.Add(_NewTestPoint);
            dgHumidityPoint.SelectedItem = _NewTestPoint;
            // Keeps HumidityPointNumberChanged from acting, because the number now equals the list
            // count.
            viewModel.HumidityPointNumber = viewModel.HumidityPoints.Count;

            SequencingService.SetCollectionSequence(viewModel.HumidityPoints);
            ExictSelectPositionModel();
        }
        /// <summary>
        /// 删除湿度点
        /// </summary>
        private void DeleteHumidityPointClick(object sender, RoutedEventArgs e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            if (dgHumidityPoint.SelectedItem != null)
            {
                // Captures the index before removal, so it then addresses the next item.
                int _Index = viewModel.HumidityPoints.IndexOf(dgHumidityPoint.SelectedItem as ConceptualFieldModelTestPointInfo);
                ConceptualFieldModelTestPointInfo temperaturePointPosition = dgHumidityPoint.SelectedItem as ConceptualFieldModelTestPointInfo;
                SpacePointPosition spacePointPosition = new SpacePointPosition(temperaturePointPosition.Row, temperaturePointPosition.Column, temperaturePointPosition.Layer);
                // Clears the humidity slot at the deleted point's stored position so the diagram
                // drops it.
                object _PointContent = model.GetSpacePointContent(spacePointPosition);
                if (_PointContent is ConceptualFieldModelPointViewModel)
                    (_PointContent as ConceptualFieldModelPointViewModel).HumidityPoint = null;
                viewModel.HumidityPoints.Remove(dgHumidityPoint.SelectedItem as ConceptualFieldModelTestPointInfo);
                // Uses the same reselection rule as the temperature grid: an index above 1 still
                // inside the list is kept, and otherwise the last point or nothing is selected.
                if (_Index > 1 && _Index < viewModel.HumidityPoints.Count)
                    dgHumidityPoint.SelectedItem = viewModel.HumidityPoints[_Index];
                else
                    dgHumidityPoint.SelectedItem = viewModel.HumidityPoints.LastOrDefault();
            }
            viewModel.HumidityPointNumber = viewModel.HumidityPoints.Count;

            SequencingService.SetCollectionSequence(viewModel.HumidityPoints);
            ExictSelectPositionModel();
        }
        /// <summary>
        /// 湿度点数量手工改动
        /// </summary>
        private void HumidityPointNumberChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            ConceptualFieldModelDiagramViewModel viewModel;
            if (this.DataContext is ConceptualFieldModelDiagramViewModel)
                viewModel = this.DataContext as ConceptualFieldModelDiagramViewModel;
            else return;

            // Empty or negative values are ignored and fractions are truncated.
            if (!e.NewValue.HasValue || e.NewValue.Value < 0)
                return;
            int _Count = (int)e.NewValue.Value;
            if (_Count == viewModel.HumidityPoints.Count)
                return;
            // Grows by appending H-numbered points or shrinks from the end, clearing each removed
            // point's humidity slot, until the count matches.
            while (true)
            {
                if (_Count > viewModel.HumidityPoints.Count)
                {
                    ConceptualFieldModelTestPointInfo _NewTestPoint = new ConceptualFieldModelTestPointInfo();
                    _NewTestPoint.Sign = "H" + (viewModel.HumidityPoints.Count + 1).ToString();
                    viewModel.HumidityPoints.Add(_NewTestPoint);
                }
                else if (_Count < viewModel.HumidityPoints.Count)
                {
                    ConceptualFieldModelTestPointInfo temperaturePointPosition = viewModel.HumidityPoints.Last();
                    SpacePointPosition spacePointPosition = new SpacePointPosition(temperaturePointPosition.Row, temperaturePointPosition.Column, temperaturePointPosition.Layer);
                    object _PointContent = model.GetSpacePointContent(spacePointPosition);
                    if (_PointContent is ConceptualFieldModelPointViewModel)
                        (_PointContent as ConceptualFieldModelPointViewModel).HumidityPoint = null;
                    viewModel.HumidityPoints.Remove(temperaturePointPosition);
                }
                else break;
            }
            // Selects the last point, or clears the grid selection when the count is zero.
            dgHumidityPoint.SelectedItem = viewModel.HumidityPoints.LastOrDefault();

            SequencingService.SetCollectionSequence(viewModel.HumidityPoints);
            ExictSelectPositionModel();
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// 属性变更事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate so that the null check and the call use the same handler, even
            // if a subscriber is removed between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


    }
}
