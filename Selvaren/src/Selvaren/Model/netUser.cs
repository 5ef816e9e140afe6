using Selvaren.Model.ConstDefines;

namespace Selvaren.Model
{
    /// <summary>
    /// A workstation user.
    /// </summary>
    public class netUser
    {
        public string UserName;
        public string Password;
        public UserRole Role;
    }
}
