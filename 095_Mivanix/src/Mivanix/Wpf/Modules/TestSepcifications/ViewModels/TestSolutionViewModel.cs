/*
 * Lists test solutions for the configuration module and lets the user create, edit and delete
 * them. Loading runs on a background thread. It fetches solutions from NewTestSolutionDAO,
 * sequences them and selects the first, then on the UI dispatcher wraps them in a
 * ListCollectionView grouped by solution type description. New and edit open dialogs through the
 * imported IUIVisualizer, and delete asks for confirmation through ACalMessageBox. On success each
 * one reloads the whole list through the same refresh path. Edit and delete are enabled only while
 * the list holds items.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TestSepcifications.ViewModels
{
	/// <summary>
	/// 测试解决方案ViewModel
	/// </summary>
	[ExportViewModel("Cal2ModuleConfigTestSolutionViewModel")]
	public class TestSolutionViewModel : ModuleViewModel
	{
		#region 属性

		/// <summary>
		/// Backing store for the raw solution list; each refresh assigns a new list rather than
		/// changing this one in place.
		/// </summary>
		private ObservableCollection<NewTestSolution> _TestSolutionList;

		private NewTestSolution _SelectedTestSolution;

		/// <summary>
		/// Grouped view over TestSolutionList; every refresh builds a new instance, so bindings
		/// receive a new object each time.
		/// </summary>
		private ListCollectionView _GroupedSolutionList;

		#region 命令

		/// <summary>
		/// 刷新
		/// </summary>
		public IDelegateCommand RefreshCommand { get; private set; }

		/// <summary>
		/// 新建测试解决方案
		/// </summary>
		public IDelegateCommand NewTestSolutionCommand { get; private set; }

		/// <summary>
		/// 编辑测试解决方案
		/// </summary>
		public IDelegateCommand EditTestSolutionCommand { get; private set; }

		/// <summary>
		/// 删除测试解决方案
		/// </summary>
		public IDelegateCommand DeleteTestSolutionCommand { get; private set; }

		/// <summary>
		/// 双击编辑测试解决方案
		/// </summary>
		public IDelegateCommand DoubleEditTestSolutionCommand { get; private set; }
		#endregion

		/// <summary>
		/// 测试解决方案列表
		/// </summary>
		public ObservableCollection<NewTestSolution> TestSolutionList
		{
			get { return _TestSolutionList; }

			set { SetPropertyValue(ref _TestSolutionList, value, "TestSolutionList"); }
		}

		/// <summary>
		/// 选择的测试解决方案
		/// </summary>
		public NewTestSolution SelectedTestSolution
		{
			get { return _SelectedTestSolution; }

			set { SetPropertyValue(ref _SelectedTestSolution, value, "SelectedTestSolution"); }
		}

		/// <summary>
		/// 测试解决方案是否可以编辑
		/// </summary>
		public bool CanEditTestSolution
		{
			// True only for a non-null, non-empty list; it serves as the CanExecute condition for
			// both the edit and delete commands.
			get { return TestSolutionList != null && TestSolutionList.Count > 0; }
		}

		/// <summary>
		/// 分组的列表
		/// </summary>
		public ListCollectionView GroupedSolutionList
		{
			get { return _GroupedSolutionList; }
			set { SetPropertyValue(ref _GroupedSolutionList, value, () => GroupedSolutionList); }
		}
		#endregion


		#region 导入

		/// <summary>
		/// Set by MEF composition through the Import attribute; every dialog in this class is shown
		/// through it.
		/// </summary>
		[Import]
		private IUIVisualizer _uiVisualizer = null;

		#endregion


		#region 构造

		/// <summary>
		/// 构造
		/// </summary>
		public TestSolutionViewModel()
		{
			RefreshCommand = new DelegateCommand(Refresh);
			NewTestSolutionCommand = new DelegateCommand(NewTestSolution);
			EditTestSolutionCommand = new DelegateCommand(EditTestSolution, () => CanEditTestSolution);
			DeleteTestSolutionCommand = new DelegateCommand(DeleteTestSolution, () => CanEditTestSolution);
			DoubleEditTestSolutionCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditTestSolution);

			// Starts the first load from the constructor; the load runs asynchronously, so the
			// list and grouped view are still unset when construction returns.
			Refresh();
		}

		#endregion


		#region 状态和方法

		/// <summary>
		/// 刷新
		/// </summary>
		private void Refresh()
		{
			RefreshTestSolutions();
		}

		/// <summary>
		/// 刷新测试解决方案列表
		/// </summary>
		private void RefreshTestSolutions()
		{
			// The fetch runs off the UI thread; only building the ListCollectionView is marshalled
			// back through Dispatcher.Invoke, which blocks this worker until the view exists.
			Thread th = new Thread(() =>
			                       {
			                       	try
			                       	{
			                       		// IsWaittingStatus covers the whole load; the finally
			                       		// block clears it even when the fetch or the dispatcher
			                       		// call throws.
			                       		IsWaittingStatus = true;
			                       		TestSolutionList = NewTestSolutionDAO.GetSystemSolutions();

			                       		// Sequencing is applied before the first item is chosen,
			                       		// so the selection is the first element after sequencing.
			                       		SequencingService.SetCollectionSequence(TestSolutionList);

			                       		// A null or empty result leaves SelectedTestSolution
			                       		// holding its previous value.
			                       		if (TestSolutionList != null && TestSolutionList.Count > 0)
			                       		{
			                       			SelectedTestSolution = TestSolutionList[0];
			                       		}
			                       		
			                       		Application.Current.Dispatcher.Invoke(new Action(() =>
			                       		{
			                       			GroupedSolutionList = new ListCollectionView(TestSolutionList);
			                       			// Moves the view to position -1, so no row is current
			                       			// when the view is first shown.
			                       			GroupedSolutionList.MoveCurrentToPosition(-1);
			                       			// Groups by the nested property path
			                       			// CurrentSolutionType.Description; solutions sharing a
			                       			// description appear under one group header.
			                       			GroupedSolutionList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentSolutionType.Description"));
			                       		}));
			                       	}
			                       	catch (Exception ex)
			                       	{
			                       		// Errors go to ExceptionHelper instead of escaping,
			                       		// because an unhandled exception on a worker thread would
			                       		// end the process.
			                       		ExceptionHelper.HandleException(ex);
			                       	}
			                       	finally
			                       	{
			                       		IsWaittingStatus = false;
			                       	}
			                       });
			// A background thread does not keep the process alive if the application exits
			// mid-load.
			th.IsBackground = true;
			// Applied to the thread object before Start, while the thread has not yet run.
			LanguageHelper.Instance.SetNonUIThreadCulture(th);

			th.Start();
		}

		/// <summary>
		/// 新建测试解决方案
		/// </summary>
		private void NewTestSolution()
		{
			try
			{
				bool? blnResult = null;

				// The first dialog picks a solution type; its selected type ID seeds the new
				// solution passed to the second, definition dialog.
				var vm = new NewTestSolutionTypeViewModel();
				blnResult = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_SelectTestSolutionTypeView", vm);
				// A null or false dialog result ends the flow without opening the definition
				// dialog.
				if (blnResult != null && blnResult == true)
				{
					var newSolution = new NewTestSolution() { SolutionType = vm.SelectedSolutionType.ID };

					var vm1 = new NewTestSolutionDefinitionView(newSolution, false);
					blnResult = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", vm1);
					if (blnResult != null && blnResult == true)
					{
						//刷新
						RefreshTestSolutions();
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}
		}

		/// <summary>
		/// 编辑测试解决方案
		/// </summary>
		private void EditTestSolution()
		{
			try
			{
				// Loads the solution again by the selected ID, so the dialog edits the object
				// returned by the DAO rather than the list's item; the list changes only through
				// the refresh after a true result.
				var solution = NewTestSolutionDAO.GetTestSolutionByID(SelectedTestSolution.ID);

				var vm = new NewTestSolutionDefinitionView(solution, false);
				bool? blnResult = _uiVisualizer.ShowDialog("Cal2UI_SystemProfiles_NewTestSolutionDefinitionView", vm);
				if (blnResult != null && blnResult == true)
				{
					//刷新
					RefreshTestSolutions();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}
		}

		/// <summary>
		/// 删除测试解决方案
		/// </summary>
		private void DeleteTestSolution()
		{
			try
			{
				// Deletion is a flag: after Yes the selected solution gets IsDelete set and is
				// saved, and the list reloads only when Save returns true.
				MessageBoxResult result = ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE");
				if (result == MessageBoxResult.Yes)
				{
					SelectedTestSolution.IsDelete = true;
					bool delete = NewTestSolutionDAO.Save(SelectedTestSolution);
					if (delete)
						//刷新
						RefreshTestSolutions();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex);
			}
		}

		/// <summary>
		/// Double-click handler; clicks directly on a ScrollViewer or a column header are marked
		/// handled without editing, and any other click opens the editor only when a solution is
		/// selected.
		/// </summary>
		public void DoubleEditTestSolution(MouseButtonEventArgs e)
		{
			if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
				e.Handled = true;
			else if (SelectedTestSolution != null)
			{
				EditTestSolution();
				e.Handled = true;
			}
		}
		#endregion


		#region 权限

		private bool _IsShowNew;
		public bool IsShowNew
		{
			get { return _IsShowNew; }
			set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
		}

		private bool _IsShowEdit;
		public bool IsShowEdit
		{
			get { return _IsShowEdit; }
			set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
		}

		private bool _IsShowDelete;
		public bool IsShowDelete
		{
			get { return _IsShowDelete; }
			set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
		}

		/// <summary>
		/// Grants all three actions unconditionally; the IsShow flags stay false until this runs.
		/// </summary>
		public override void SetAuthoritys()
		{
			IsShowNew = true;
			IsShowEdit = true;
			IsShowDelete = true;
		}
		#endregion
	}
}
