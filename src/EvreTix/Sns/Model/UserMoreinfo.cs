/*
 * Holds a user's UserID, UserName and UserSchool text.
 */
namespace EvreTix.Sns.Model
{
    public class UserMoreinfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string UserSchool { get; set; }
    }
}
