/*
 * Shows a WML confirmation card after deleting one diary entry for a mobile user, with links back
 * to the site home, the user's home and the diary list. The caller posts "log", a credential of
 * the form name_hash, and "logid", the entry's Guid. The entry is removed only when the hash
 * matches the stored account and the stored entry's owner is that account. Each link posts the
 * same "log" value again so that the next page can repeat the check.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;

public partial class Wap_Space_DelDiaryOK : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();
    SELSATORModel.UserLog log = new SELSATORModel.UserLog();
    BDUBLL.LogManageBLL blog = new BDUBLL.LogManageBLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing "log" becomes "-1", which has no underscore, so Split yields one part and the
        // page writes nothing.
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The Guid constructor throws if "logid" is absent or not in Guid format, and that happens
        // before any credential check.
        Guid logid = new Guid(Request.Form["logid"]);
        string[] userinfo = userparam.Split('_');
        // Exactly two parts are required; a user name that itself contains an underscore splits
        // into three parts and is rejected.
        if (userinfo.Length == 2)
        {
            info = bll.GetUserIDByUserName(userinfo[0]);
            // The hash part must equal the lowercase MD5 of the stored name followed by the stored
            // password; && short-circuits, so the entry is read for the owner comparison only
            // after the hash matches.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()) && blog.GetUserLogByID(logid).UserID == info.UserID)
            {
                log.ID = logid;
                blog.DeleteLogByID(logid);
                // Output starts only after the delete, so a failed check leaves the response body
                // empty.
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write("删除成功!<br/>");
                Response.Write("<anchor>返回[日记]<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                // The return link also posts the id of the entry that has just been deleted.
                Response.Write("<postfield name=\"logid\" value=\"" + logid + "\"/></go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");

            }
        }
    }
}
