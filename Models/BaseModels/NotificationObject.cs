using System;
using System.ComponentModel;

namespace Models
{
    /// <summary>
    /// 可通知属性变更的对象，界面绑定的模型从它派生
    /// </summary>
    [Serializable]
    public class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 不参与序列化：订阅者（界面绑定）不随模型一起复制
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性已变更
        /// </summary>
        /// <param name="propertyName">属性名</param>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
