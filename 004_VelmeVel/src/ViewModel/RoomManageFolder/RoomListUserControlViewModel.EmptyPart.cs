namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
    }
}
