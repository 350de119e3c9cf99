/*
 * Writes, lists and removes UserFriend rows through SqlHelper, mapping each listed row to an
 * M_UserFriendTable.
 */
using System.Collections.Generic;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_UserFriend
    {
        public string InsertUserFriend(M_UserFriendTable model)
        {
            // The second statement returns the rowid just inserted, which is handed back as a
            // string.
            return SqlHelper.ExecuteScalar("INSERT INTO UserFriend (UserID, GroupID, FriendID, FriendState) VALUES (@p0, @p1, @p2, @p3); SELECT last_insert_rowid();",
                model.UserID, model.GroupID, model.FriendID, model.FriendState).ToString();
        }

        public List<M_UserFriendTable> GetUserFriendByUserIDs(int userId)
        {
            // Rows come back in ID order, but ID itself is not read into the model.
            return SqlHelper.ExecuteList("SELECT UserID, GroupID, FriendID, FriendState FROM UserFriend WHERE UserID = @p0 ORDER BY ID",
                r => new M_UserFriendTable
                {
                    UserID = r.GetInt32(0),
                    GroupID = r.GetInt32(1),
                    FriendID = r.GetInt32(2),
                    FriendState = r.GetInt32(3)
                }, userId);
        }

        public void DelUserFriend(int friendId)
        {
            // Deletes the link in both directions between the user from new B_User().GetLogin()
            // and friendId.
            SqlHelper.ExecuteNonQuery("DELETE FROM UserFriend WHERE (UserID = @p0 AND FriendID = @p1) OR (UserID = @p1 AND FriendID = @p0)",
                new B_User().GetLogin().UserID, friendId);
        }
    }
}
