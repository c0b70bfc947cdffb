/*
 * Runs the dispatcher's waiting work, such as redraws, from inside a long task on the UI thread.
 */
using System.Windows.Threading;

namespace CommManager
{
    /// <summary>
    /// 界面刷新
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// 处理消息队列中等待的操作,使界面在步骤之间重绘
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background priority sits below rendering and input, so ExitFrame runs only after
            // those have been handled.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            // Pumps messages here until ExitFrame clears Continue.
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
