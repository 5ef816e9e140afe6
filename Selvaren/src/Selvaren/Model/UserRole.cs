/*
 * Two user roles; NormalUser, listed first, is the default value 0.
 */
namespace Selvaren.Model.ConstDefines
{
    public enum UserRole
    {
        NormalUser,
        AdminUser
    }
}
