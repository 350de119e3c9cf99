/*
 * Renders a WML card for renaming one photo after the usual name_hash token check. The photo is
 * loaded by the GUID posted as "logid", and its current name and image are shown. A text input is
 * pre-filled with the name, and the "修改" link posts the token, the photo GUID and the input's
 * value to EditPhotoOK.aspx. Album and home links repost only the token.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BDUBLL;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;

public partial class Wap_Space_MyPhotoRename : System.Web.UI.Page
{
    LogManageBLL Logbll = new LogManageBLL();
    EvreTix.Model.M_UserInfo userinfo = new M_UserInfo();
    EvreTix.BLL.B_User bll = new B_User();
    SELSATORModel.UserLog userLog = new UserLog();
    /// <summary>
    /// Overwritten in Page_Load by the picture GetPic returns. It provides PicName and PicUrl for
    /// the card.
    /// </summary>
    PicTure picture = new PicTure();
    PicTure_BLL bpicture = new PicTure_BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The Guid constructor throws on a missing or malformed "logid", and this happens before
        // the token is examined.
        Guid Logid = new Guid(Request.Form["logid"]);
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
                // Although the field is named "logid", its value is used here as a picture ID.
                picture = bpicture.GetPic(Logid);
                Response.Write("<anchor>" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write("标题:" + HttpUtility.HtmlEncode(picture.PicName) + "<br/>");
                // PicUrl is placed into the src attribute as stored, without encoding.
                Response.Write("<br/><img src='" + picture.PicUrl + "' alt='pic'/><br/>");
                // The input is named "logtitle" so the go element below can read it back as
                // $(logtitle). maxlength limits the new name to 15 characters.
                Response.Write("<input value=\"" + HttpUtility.HtmlEncode(picture.PicName) + "\" name=\"logtitle\" size=\"14\" maxlength=\"15\" /><br/>");
                Response.Write("<anchor title=\"go\">");
                Response.Write(" <go href=\"EditPhotoOK.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + Logid + "\"/>");
                // The WML browser substitutes $(logtitle) with the input's current text when the
                // link is followed, so the edited name, not the pre-filled one, is posted.
                Response.Write(" <postfield name=\"logtitle\" value=\"$(logtitle)\"/></go>修改</anchor><br/>");
                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/></go></anchor><br/>");

                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
