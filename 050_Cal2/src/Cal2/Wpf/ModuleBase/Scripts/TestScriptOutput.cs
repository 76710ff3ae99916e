/*
 * Routes a test script's output into a TextBox. Each call to append adds one timestamped line, for
 * example "14:03:07.125 >> ok" for content "ok", and Dispose drops the TextBox reference once the
 * test ends.
 */
namespace Cal2.Wpf.ModuleBase.Scripts
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// 脚本测试图层
    /// 通过将输出指向测试对象实现脚本的测试
    /// </summary>
    public class TestScriptOutput : IDisposable
    {
        #region 成员字段集合

        private TextBox tbox;

        #endregion

        public TestScriptOutput(TextBox tb)
        {
            this.tbox = tb;
        }

        public void append(string content)
        {
            this.tbox.AppendText(string.Format("{0} >> {1}\r\n", DateTime.Now.ToString("HH:mm:ss.fff"), content));
        }

        public void Dispose()
        {
            tbox = null;
        }
    }
}
