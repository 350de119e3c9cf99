/*
 * Lists another user's photos as a WML card after the name_hash token check on the viewer. The
 * subject user comes from the posted "userid" field. Only that user's first picture category is
 * used: it is re-read by ID, and its pictures are each shown as a title link and an image link to
 * UserPhoto.aspx. Every link reposts the token and the subject's "userid".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using BDUBLL;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;
using EvreTix.Sns.BLL;

public partial class Wap_Space_UserPhotoList : System.Web.UI.Page
{

    EvreTix.Model.M_UserInfo userinfo = new M_UserInfo();
    EvreTix.BLL.B_User bll = new B_User();
    SELSATORModel.UserLog userLog = new UserLog();

    District Province = new District();
    School Schools = new School();

    List<Pdistrict> listdis = new List<Pdistrict>();
    Pdistrict pdis = new Pdistrict();

    /// <summary>
    /// Supplies GetPicCategList, which lists the subject user's picture categories.
    /// </summary>
    PicCateg_BLL bllu = new PicCateg_BLL();
    UserTableBLL userbllu = new EvreTix.Sns.BLL.UserTableBLL();
    PicTure_BLL bpicture = new PicTure_BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // A missing "userid" becomes "-1" before conversion. The raw string is kept, encoded, to
        // be echoed into every postfield.
        string Userid = string.IsNullOrEmpty(Request.Form["userid"]) ? "-1" : Request.Form["userid"].ToString().Trim();
        // The CLng result is stored in an int and used for both the user lookup and the category
        // lookup.
        int UserID = DataConverter.CLng(Userid);

        string[] values = Log.Split('_');
        if (values.Length == 2)
        {
            string log = values[0];
            userinfo = bll.GetUserIDByUserName(log);
            if (values[1].Equals(Fun.md5(userinfo.UserName + userinfo.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                // The subject user is looked up by the posted ID. The viewer's own account comes
                // from the token instead.
                M_UserInfo muif = bll.GetUserByUserID(UserID);
                Response.Write("<anchor>" + HttpUtility.HtmlEncode(muif.UserName) + "的首页<go href=\"UserInfo.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(Userid) + "\"/>");
                Response.Write("</go></anchor>----" + HttpUtility.HtmlEncode(muif.UserName) + "的相片<br/>");

                PicCateg mpic = new PicCateg();
                PicTure px = new PicTure();
                List<PicCateg> listpic = new List<PicCateg>();
                // The subject's ID is passed as both of the first two arguments.
                listpic = bllu.GetPicCategList(UserID, UserID, null);

                // With no categories, the fresh PicCateg is kept, so its default ID is what
                // GetPicCateg receives next.
                mpic = listpic.Count > 0 ? listpic[0] : mpic;
                SELSATORModel.PicCateg mpic1 = new PicCateg();
                BDUBLL.PicCateg_BLL bpic1 = new BDUBLL.PicCateg_BLL();

                // The category is re-fetched by ID, and that result's ID selects the pictures.
                // Pictures in any later category are never listed.
                mpic1 = bpic1.GetPicCateg(mpic.ID);
                List<PicTure> listpx = new List<PicTure>();
                listpx = bpicture.GetPicTureList(mpic1.ID, null);
                 for (int i = 0; i < listpx.Count;i++ )
                {
                    px = listpx[i];
                    // Each picture gets two anchors, the encoded title and the image, and both
                    // post the picture's ID as "logid" to UserPhoto.aspx.
                    Response.Write("<br/>标题:<anchor>" + HttpUtility.HtmlEncode(px.PicName) + "<go href=\"UserPhoto.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                    Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(Userid) + "\"/>");
                    Response.Write("<postfield name=\"logid\" value=\"" + px.ID + "\"/></go>");
                    Response.Write("</anchor><br/>");
                    Response.Write("<anchor><img src='"+px.PicUrl+"' alt='pic'/><go href=\"UserPhoto.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                    Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(Userid) + "\"/>");
                    Response.Write("<postfield name=\"logid\" value=\"" + px.ID + "\"/></go>");
                    Response.Write("</anchor><br/>");
                }
                // The closing link returns to the viewer's own home page, not the subject's.
                Response.Write("<br />【<anchor>返回我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>】");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
