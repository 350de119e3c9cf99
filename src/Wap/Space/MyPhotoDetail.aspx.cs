/*
 * Shows one photo's title and image to a logged-in WAP user, with links to rename it
 * (MyPhotoRename.aspx), delete it (DelPhoto.aspx) or return to the album list. The photo Guid
 * arrives as "logid" after the name_hash check. It is passed on to the rename and delete pages as
 * the id read back from the stored record. Every link also posts "log" so that each following page
 * can repeat the credential check.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;

public partial class Wap_Space_MyPhotoDetail : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
        EvreTix.BLL.B_User bll_user = new EvreTix.BLL.B_User();
        BDUBLL.PicCateg_BLL publl = new BDUBLL.PicCateg_BLL();
        SELSATORModel.PicCateg pic = new SELSATORModel.PicCateg();
        SELSATORModel.PicTure model = new SELSATORModel.PicTure();
        BDUBLL.PicTure_BLL bll = new BDUBLL.PicTure_BLL();
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The Guid is parsed before the credential check, so a missing or malformed "logid"
        // throws.
        Guid picid = new Guid(Request.Form["logid"]);
        string[] userinfo = userparam.Split('_');
        if (userinfo.Length == 2)
        {
            info = bll_user.GetUserIDByUserName(userinfo[0]);
            // Only the name and hash are compared; the photo is then fetched by Guid without
            // comparing its owner.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                // model is replaced by the stored record; the header markup has already been
                // written at this point.
                model = bll.GetPic(picid);
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor><br />");
                // The title is HTML-encoded so that characters such as & or < in the name keep the
                // card well formed.
                Response.Write("标题:" + HttpUtility.HtmlEncode(model.PicName) + "");
                // The image source is the stored PicUrl, placed inside single quotes.
                Response.Write("<br/><img src='" + model.PicUrl + "' alt='pic'/>");
                Response.Write("<br/><anchor>修改标题<go href=\"MyPhotoRename.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                // model.ID is posted instead of the incoming picid; the two are equal when the
                // lookup found the record.
                Response.Write("<postfield name=\"logid\" value=\"" + model.ID + "\"/></go></anchor>");
                Response.Write("|<anchor>删除<go href=\"DelPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + model.ID + "\"/></go></anchor><br/>");
                // A second album link at the bottom repeats the one in the header navigation.
                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/></go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
