/*
 * Adds one Messageboard row with the given user, title and content, stamped with the local time of
 * the call.
 */
using System;
using EvreTix.SQLDAL;

namespace EvreTix.BLL.Forum
{
    public class MessageboardBLL
    {
        public void Add(int userId, string title, string content)
        {
            SqlHelper.ExecuteNonQuery("INSERT INTO Messageboard (UserID, Title, Content, AddTime) VALUES (@p0, @p1, @p2, @p3)",
                userId, title, content, DateTime.Now);
        }
    }
}
