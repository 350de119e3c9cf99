/*
 * Holds a user's UserID, UserName, UserPwd, UserExp and GroupID as plain properties.
 */
namespace EvreTix.Model
{
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public int UserExp { get; set; }
        public int GroupID { get; set; }
    }
}
