// Stand-in for the Simple Android Notifications plug-in's small-icon choice.
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }
}
