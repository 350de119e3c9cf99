/*
 * Asks a logged-in WAP user to confirm deleting one photo. The request posts "log" (name_hash) and
 * "logid" (the photo's Guid). Once the hash matches, the page loads the photo to show its name. It
 * then offers a confirm link that posts both values to DelPhotoOK.aspx and a cancel link back to
 * MyPhoto.aspx. Nothing is changed here; the delete happens on the confirm page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;


public partial class Wap_Space_DelPhoto : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        BDUBLL.LogManageBLL bll = new BDUBLL.LogManageBLL();
        EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
        EvreTix.BLL.B_User bll_user = new EvreTix.BLL.B_User();
        SELSATORModel.UserLog blog = new SELSATORModel.UserLog();
        SELSATORModel.PicTure model = new SELSATORModel.PicTure();
        BDUBLL.PicTure_BLL bll_pic = new BDUBLL.PicTure_BLL();
        // An empty "log" becomes "-1", which fails the two-part test below and produces an empty
        // response.
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The photo id is parsed before the credential check, so a missing or malformed "logid"
        // throws even for a valid user.
        Guid picid = new Guid(Request.Form["logid"]);
        string[] userinfo = userparam.Split('_');
        if (userinfo.Length == 2)
        {
            info = bll_user.GetUserIDByUserName(userinfo[0]);
            // Only the name and hash are compared here; the photo is looked up afterwards by its
            // Guid alone.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                // model is replaced by the stored record for picid; its PicName is HTML-encoded
                // below so that characters like < or & do not break the WML markup.
                model = bll_pic.GetPic(picid);
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write("标题:" + HttpUtility.HtmlEncode(model.PicName) + "<br/>");
                Response.Write("真的要删除该照片吗？<br/>");
                // The photo Guid travels under the field name "logid", the same name the diary
                // pages use for entry ids.
                Response.Write("<anchor>确认删除<go href=\"DelPhotoOK.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + picid + "\"/></go></anchor><br/>");
                // Cancel also posts the photo id, although the album list is the page it returns
                // to.
                Response.Write("<anchor>取消<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + picid + "\"/></go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
