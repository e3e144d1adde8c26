/*
 * Mode for the member dialog (search or select), plus a delegate that maps a member DTO to an int.
 */
using Models.DtoModels;
namespace VelmeVel.ViewModel.MemberManageFolder {
    /// <summary>
    /// 会员对话框弹出时的状态 查询-查询会用的框体  选择-选择会员用的框体
    /// </summary>
    public enum EnumMemberSelectType {
        Search,
        Select
    }
}

namespace VelmeVel.ViewModel.MemberManageFolder {
    public delegate int MemberSelectCheckHandler (t_vip_infoDto member);
}
