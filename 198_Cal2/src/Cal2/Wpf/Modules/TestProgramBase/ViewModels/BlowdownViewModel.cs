/*
 * A delegate type that takes no arguments and returns nothing.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public delegate void BlowdownCloseDelegateCommand();
}
