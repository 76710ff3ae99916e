/*
 * Handler signature receiving a channel parameter view model together with a UUT panel view model.
 */
using Cal2.DomainModel;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    public delegate void OnChannelDUTInfoChangedDelegate(ParallelCollectorChannelParameterViewModel channelParameter, UUTTestPanelViewModelBase uutPanel);
}
