namespace VelmeVel.CommControls.CMessageBox {
    /// <summary>
    /// MessageBox显示的按钮
    /// </summary>
    public enum CMessageBoxButton {
        /// <summary>
        /// 确定
        /// </summary>
        OK,

        /// <summary>
        /// 确定、取消
        /// </summary>
        OKCancel,

        /// <summary>
        /// 是、否
        /// </summary>
        YesNO,

        /// <summary>
        /// 是、否（同 YesNO）
        /// </summary>
        YesNo = YesNO,

        /// <summary>
        /// 是、否、取消
        /// </summary>
        YesNoCancel
    }

    /// <summary>
    /// 标识MessageBox返回值
    /// </summary>
    public enum CMessageBoxResult {
        /// <summary>
        /// 关闭、空
        /// </summary>
        None,

        /// <summary>
        /// 确定
        /// </summary>
        OK,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,

        /// <summary>
        /// 是
        /// </summary>
        Yes,

        /// <summary>
        /// 否
        /// </summary>
        No
    }


    /// <summary>
    /// 显示的默认按钮
    /// </summary>
    public enum CMessageBoxDefaultButton {
        /// <summary>
        /// 空的
        /// </summary>
        None,

        /// <summary>
        /// 确定
        /// </summary>
        OK,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,

        /// <summary>
        /// 是
        /// </summary>
        Yes,

        /// <summary>
        /// 否
        /// </summary>
        No
    }

    /// <summary>
    /// 显示的图像
    /// </summary>
    public enum CMessageBoxImage {
        /// <summary>
        /// 空的
        /// </summary>
        None,

        /// <summary>
        /// 错误
        /// </summary>
        Error,

        /// <summary>
        /// 询问
        /// </summary>
        Question,

        /// <summary>
        /// 警告
        /// </summary>
        Warning,

        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 信息
        /// </summary>
        Information
    }

    /// <summary>
    /// 提示框图标
    /// </summary>
    public enum CMessageBoxIcon {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 警告
        /// </summary>
        Warning,

        /// <summary>
        /// 信息
        /// </summary>
        Information,

        /// <summary>
        /// 询问
        /// </summary>
        Question
    }

    /// <summary>
    /// 提示框类型
    /// </summary>
    public enum CMessageBoxType {
        /// <summary>
        /// 确认
        /// </summary>
        Confirm,

        /// <summary>
        /// 提示
        /// </summary>
        MsgPromp,

        /// <summary>
        /// 消息
        /// </summary>
        Message
    }

    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType {
        /// <summary>
        /// 警示
        /// </summary>
        Exclamation
    }
}
