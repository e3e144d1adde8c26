namespace VelmeVel.View.PayFolder {
    /// <summary>
    /// Values are explicit and 2 is skipped, so casting numbers must map KuaiShou to 3.
    /// </summary>
    public enum EnumTuanGoType {
        /// <summary>
        /// 抖音
        /// </summary>
        DouYin = 0,

        /// <summary>
        /// 美团
        /// </summary>
        Meituan = 1,

        /// <summary>
        /// 快手团购
        /// </summary>
        KuaiShou = 3
    }
}
