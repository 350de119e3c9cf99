/*
 * Carries one user attribute, UserSex, as a true or false value.
 */
namespace EvreTix.Model
{
    public class M_Uinfo
    {
        public bool UserSex { get; set; }
    }
}
