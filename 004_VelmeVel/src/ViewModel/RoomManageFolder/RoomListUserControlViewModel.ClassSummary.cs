namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间列表viewmodel
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
    }
}
