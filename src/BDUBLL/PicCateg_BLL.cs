/*
 * Looks up picture categories in PicCateg, filling only their ID from the first column of each
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvreTix.SQLDAL;
using SELSATORModel;

namespace BDUBLL
{
    public class PicCateg_BLL
    {
        public List<PicCateg> GetPicCategList(int userId, int ownerId, string categName)
        {
            // Filters on userId alone and returns rows in SQLite rowid order.
            return ReadCategs("SELECT ID FROM PicCateg WHERE UserID = @p0 ORDER BY rowid", userId);
        }

        public PicCateg GetPicCateg(Guid id)
        {
            // Returns an empty PicCateg when no row matches.
            return ReadCategs("SELECT ID FROM PicCateg WHERE ID = @p0", id).FirstOrDefault() ?? new PicCateg();
        }

        private static List<PicCateg> ReadCategs(string sql, object value)
        {
            return SqlHelper.ExecuteList(sql, r => new PicCateg { ID = new Guid(r.GetString(0)) }, value);
        }
    }
}
