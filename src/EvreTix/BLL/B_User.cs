/*
 * Loads users from Users by name or id, reads their sex from UserBase, saves experience and group,
 * and checks the posted login token. GetLogin expects the form field log as "name_hash". It looks
 * the name up through GetUser and accepts the user only when the hash equals Fun.md5 of name plus
 * stored password, in lower case. Any other case yields an empty M_UserInfo.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    public class B_User
    {
        private const string SelectUser = "SELECT UserID, UserName, UserPwd, UserExp, GroupID FROM Users WHERE ";

        public M_UserInfo GetUserIDByUserName(string userName)
        {
            return GetUser(SelectUser + "UserName = @p0", userName);
        }

        public M_UserInfo GetUserByUserID(int userId)
        {
            return GetUser(SelectUser + "UserID = @p0", userId);
        }

        public M_UserInfo SeachByID(int userId)
        {
            return GetUserByUserID(userId);
        }

        public M_Uinfo GetUserBaseByuserid(int userId)
        {
            // A stored UserSex of 1 becomes true and any other value false. A user with no
            // UserBase row gets a default M_Uinfo.
            return SqlHelper.ExecuteList("SELECT UserSex FROM UserBase WHERE UserID = @p0",
                r => new M_Uinfo { UserSex = r.GetInt32(0) == 1 }, userId).FirstOrDefault() ?? new M_Uinfo();
        }

        public M_UserInfo GetLogin()
        {
            // A missing field becomes an empty string, which splits into one part and is refused.
            // A name that itself contains an underscore also splits into more than two parts, so
            // it is refused too.
            string[] values = (HttpContext.Current.Request.Form["log"] ?? "").Trim().Split('_');
            if (values.Length == 2)
            {
                M_UserInfo info = GetUserIDByUserName(values[0]);
                // The lookup always returns an object, so info is never null here.
                if (values[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
                {
                    return info;
                }
            }
            return new M_UserInfo();
        }

        public void UpdateUserExp(int userExp, int userId, int groupId)
        {
            // The values bind by number, not by their place in the SQL text: @p0 is userExp, @p1
            // is userId and @p2 is groupId.
            SqlHelper.ExecuteNonQuery("UPDATE Users SET UserExp = @p0, GroupID = @p2 WHERE UserID = @p1", userExp, userId, groupId);
        }

        /// <summary>
        /// Only the first matching row is used.
        /// </summary>
        private M_UserInfo GetUser(string sql, object value)
        {
            // A name nobody has gets a password that no posted token can match.
            return SqlHelper.ExecuteList(sql, ReadUser, value).FirstOrDefault() ?? new M_UserInfo { UserPwd = Guid.NewGuid().ToString() };
        }

        /// <summary>
        /// Columns are read by position and must match the order of SelectUser.
        /// </summary>
        private static M_UserInfo ReadUser(IDataRecord r)
        {
            return new M_UserInfo
            {
                UserID = r.GetInt32(0),
                UserName = r.GetString(1),
                UserPwd = r.GetString(2),
                UserExp = r.GetInt32(3),
                GroupID = r.GetInt32(4)
            };
        }
    }
}
