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
        Success
    }
}
