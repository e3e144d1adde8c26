/*
 * Reminder dialog that returns a string choice in Result. Result starts as "1", a checked radio
 * button replaces it with its string Tag, OK closes with the current value, and Cancel closes with
 * an empty string. IsCheckNotice is a bound flag, true by default.
 */
using StyleCommon.BaseControls;
using System.Windows;
using System.Windows.Controls;
namespace VelmeVel.CommControls.CMessageBox {
    /// <summary>
    /// RoomReminderMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CRoomReminderMessageBox : BaseWindow {
        public CRoomReminderMessageBox () {
            InitializeComponent();
            this.DataContext = this;
        }

        private bool m_IsCheckNotice = true;

        /// <summary>
        /// 是否使用 不再提示声明
        /// </summary>
        public bool IsCheckNotice {
            get { return m_IsCheckNotice; }
            set {
                m_IsCheckNotice = value;
                RaisePropertyChanged("IsCheckNotice");
            }
        }

        /// <summary>
        /// "1" is returned when OK is pressed without any radio button being checked.
        /// </summary>
        public string Result { get; set; } = "1";

        private void OKButton_Click (object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void CancelButton_Click (object sender, RoutedEventArgs e) {
            // The caller can detect cancellation by the empty string, which no radio Tag can
            // produce because blank tags are ignored.
            this.Result = "";
            this.Close();
        }

        private void RadioButton_Checked (object sender, RoutedEventArgs e) {
            RadioButton rb = sender as RadioButton;
            if (rb != null) {
                string radioTitle = rb.Tag as string;
                // Null, empty or whitespace tags leave Result at its previous value.
                if (radioTitle != null && !string.IsNullOrWhiteSpace(radioTitle)) {
                    this.Result = radioTitle;
                }
            }
        }



    }
}
