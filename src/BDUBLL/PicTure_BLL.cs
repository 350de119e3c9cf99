/*
 * Reads and writes rows of the PicTure table through SqlHelper, passing values in the same order
 * as the @p0, @p1… names in each statement. Add gives every new row a fresh Guid. Update changes
 * only the name. The two reads share the SelectPic column list and map each row with ReadPic.
 * GetPicUserID finds the owning user by joining the picture to its PicCateg album.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvreTix.SQLDAL;
using SELSATORModel;

namespace BDUBLL
{
    public class PicTure_BLL
    {
        private const string SelectPic = "SELECT ID, PicCategID, PicName, PicUrl, PicUpTime FROM PicTure WHERE ";

        public void Add(PicTure pic)
        {
            SqlHelper.ExecuteNonQuery("INSERT INTO PicTure (ID, PicCategID, PicName, PicUrl, PicUpTime) VALUES (@p0, @p1, @p2, @p3, @p4)",
                Guid.NewGuid(), pic.PicCategID, pic.PicName, pic.PicUrl, pic.PicUpTime);
        }

        /// <summary>
        /// Only PicName is written. Album, URL and upload time keep their stored values.
        /// </summary>
        public void Update(PicTure pic)
        {
            SqlHelper.ExecuteNonQuery("UPDATE PicTure SET PicName = @p1 WHERE ID = @p0", pic.ID, pic.PicName);
        }

        public void DelPic(Guid id)
        {
            SqlHelper.ExecuteNonQuery("DELETE FROM PicTure WHERE ID = @p0", id);
        }

        public PicTure GetPic(Guid id)
        {
            // When no row has this id, the result is an empty PicTure rather than null.
            return SqlHelper.ExecuteList(SelectPic + "ID = @p0", ReadPic, id).FirstOrDefault() ?? new PicTure();
        }

        public int GetPicUserID(Guid id)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT c.UserID FROM PicTure p JOIN PicCateg c ON c.ID = p.PicCategID WHERE p.ID = @p0", id));
        }

        public List<PicTure> GetPicTureList(Guid categId, string picName)
        {
            // Rows come back oldest upload first, ordered by PicUpTime.
            return SqlHelper.ExecuteList(SelectPic + "PicCategID = @p0 ORDER BY PicUpTime", ReadPic, categId);
        }

        /// <summary>
        /// Columns are read by position, so they must stay in the order SelectPic lists them. ID
        /// and PicCategID are stored as text and parsed into Guids. Only PicName may be NULL.
        /// </summary>
        private static PicTure ReadPic(IDataRecord r)
        {
            return new PicTure
            {
                ID = new Guid(r.GetString(0)),
                PicCategID = new Guid(r.GetString(1)),
                PicName = r.IsDBNull(2) ? null : r.GetString(2),
                PicUrl = r.GetString(3),
                PicUpTime = r.GetDateTime(4)
            };
        }
    }
}
