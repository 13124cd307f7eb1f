// Stand-in for the control vendor's utility namespace, which can't be had here.
namespace FactoryService.Util
{
    /// <summary>
    /// Kept as App.PreviousWindowStatus; nothing reads its members.
    /// </summary>
    public class WindowStatus
    {
    }
}
