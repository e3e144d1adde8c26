namespace VelmeVel.ViewModel.MainManageFolder {
    /// <summary>
    /// Exit mode: either exit normally, or hand over the shift and then exit.
    /// </summary>
    public enum EnumExitSystemType {
        /// <summary>
        /// 常规退出
        /// </summary>
        General,

        /// <summary>
        /// 交班并退出
        /// </summary>
        ByHandOver
    }
}
