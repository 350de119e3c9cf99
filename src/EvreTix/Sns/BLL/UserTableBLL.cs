/*
 * Reads and saves UserMoreinfo rows, joined to Users for the user name, and finds other users at a
 * given school filtered by sex.
 */
using System.Collections.Generic;
using System.Linq;
using EvreTix.SQLDAL;
using EvreTix.Sns.Model;

namespace EvreTix.Sns.BLL
{
    public class UserTableBLL
    {
        private const string SelectMoreinfo = "SELECT m.UserID, u.UserName, m.UserSchool FROM UserMoreinfo m JOIN Users u ON u.UserID = m.UserID ";

        public UserMoreinfo GetMoreinfoByUserid(int userId)
        {
            // With no matching row, because either table lacks the user, a UserMoreinfo holding
            // only userId is returned.
            return ReadMoreinfo(SelectMoreinfo + "WHERE m.UserID = @p0", userId).FirstOrDefault() ?? new UserMoreinfo { UserID = userId };
        }

        public bool UpdateMoreinfo(UserMoreinfo model)
        {
            // Returns true when SQLite reports at least one row changed.
            return SqlHelper.ExecuteNonQuery("INSERT OR REPLACE INTO UserMoreinfo (UserID, UserSchool) VALUES (@p0, @p1)", model.UserID, model.UserSchool) > 0;
        }

        public IList<UserMoreinfo> GetSchools(int userId, string sex, string provinceCode, string schoolCode)
        {
            // Sex "0" queries UserSex = 1, "1" queries 0, and any other text queries -1.
            int userSex = sex == "0" ? 1 : sex == "1" ? 0 : -1;
            return ReadMoreinfo(SelectMoreinfo + "JOIN UserBase b ON b.UserID = m.UserID WHERE m.UserID <> @p0 AND b.UserSex = @p1 AND m.UserSchool = @p2 ORDER BY m.UserID",
                userId, userSex, schoolCode);
        }

        private static List<UserMoreinfo> ReadMoreinfo(string sql, params object[] values)
        {
            return SqlHelper.ExecuteList(sql, r => new UserMoreinfo { UserID = r.GetInt32(0), UserName = r.GetString(1), UserSchool = r.IsDBNull(2) ? null : r.GetString(2) }, values);
        }
    }
}
