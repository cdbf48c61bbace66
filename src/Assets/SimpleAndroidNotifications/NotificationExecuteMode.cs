/*
 * Same three members as the Enums namespace version, yet a separate type.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationExecuteMode
    {
        Inexact,

        Exact,

        ExactAndAllowWhileIdle,
    }
}
