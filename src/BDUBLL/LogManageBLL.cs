/*
 * Stores and reads rows of the UserLog table through SqlHelper, mapping each returned row to a
 * UserLog with ReadLog. The queries share the SelectLog column list, whose order must match the
 * ordinals ReadLog reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvreTix.SQLDAL;
using SELSATORModel;

namespace BDUBLL
{
    public class LogManageBLL
    {
        /// <summary>
        /// Ends in WHERE so that each caller appends its own condition.
        /// </summary>
        private const string SelectLog = "SELECT ID, UserID, LogTitle, LogContext, CreatDate FROM UserLog WHERE ";

        public void CreatLog(UserLog log)
        {
            // The ID and CreatDate are made here, as a new Guid and the local time, so any values
            // set on log for them are ignored.
            SqlHelper.ExecuteNonQuery("INSERT INTO UserLog (ID, UserID, LogTitle, LogContext, CreatDate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                Guid.NewGuid(), log.UserID, log.LogTitle, log.LogContext, DateTime.Now);
        }

        public List<UserLog> GetLogByUserID(int userId)
        {
            return SqlHelper.ExecuteList(SelectLog + "UserID = @p0 ORDER BY CreatDate DESC", ReadLog, userId);
        }

        public UserLog GetUserLogByID(Guid id)
        {
            // A missing ID yields an empty UserLog, not null.
            return SqlHelper.ExecuteList(SelectLog + "ID = @p0", ReadLog, id).FirstOrDefault() ?? new UserLog();
        }

        public void UpdataLog(UserLog log)
        {
            // Only the title and context change; UserID and CreatDate stay as stored.
            SqlHelper.ExecuteNonQuery("UPDATE UserLog SET LogTitle = @p1, LogContext = @p2 WHERE ID = @p0", log.ID, log.LogTitle, log.LogContext);
        }

        public void DeleteLogByID(Guid id)
        {
            SqlHelper.ExecuteNonQuery("DELETE FROM UserLog WHERE ID = @p0", id);
        }

        private static UserLog ReadLog(IDataRecord r)
        {
            return new UserLog
            {
                ID = new Guid(r.GetString(0)),
                UserID = r.GetInt32(1),
                LogTitle = r.IsDBNull(2) ? null : r.GetString(2),
                LogContext = r.GetString(3),
                CreatDate = r.GetDateTime(4)
            };
        }
    }
}
