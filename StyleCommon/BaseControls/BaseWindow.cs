/*
 * Window base class that lets code holding the window raise property changes, show it modally
 * under an owner, and close it with a positive result.
 */
using System.ComponentModel;
using System.Windows;

namespace StyleCommon.BaseControls
{
    /// <summary>
    /// 所有弹出窗口的基类：ViewModel 通过 OkClose / Close 关闭窗口
    /// </summary>
    public class BaseWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 是否全屏显示
        /// </summary>
        public bool IFWinFull { get; set; } = true;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 以 owner 为所有者显示模态窗口
        /// </summary>
        public bool? ShowDialog(Window owner)
        {
            // A window cannot own itself, so that case is skipped along with null, and any
            // existing owner is kept.
            if (owner != null && owner != this)
            {
                Owner = owner;
            }
            return ShowDialog();
        }

        /// <summary>
        /// 确定并关闭：模态窗口返回 true
        /// </summary>
        public void OkClose()
        {
            try
            {
                // On a window shown with ShowDialog this makes ShowDialog return true. On a window
                // opened with Show it throws InvalidOperationException, which is caught, and Close
                // runs in both cases.
                DialogResult = true;
            }
            catch (System.InvalidOperationException)
            {
                // 非模态窗口没有 DialogResult
            }
            Close();
        }
    }
}
