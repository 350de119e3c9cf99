/*
 * Holds one UserFriend row: its UserID, GroupID, FriendID and FriendState numbers.
 */
namespace EvreTix.Model
{
    public class M_UserFriendTable
    {
        public int UserID { get; set; }
        public int GroupID { get; set; }
        public int FriendID { get; set; }
        public int FriendState { get; set; }
    }
}
