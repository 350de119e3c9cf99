/*
 * Builds a WML edit form for an existing diary entry, filled in with the entry's current title and
 * body. The page checks the name_hash credential and that the entry belongs to that user. It then
 * loads the entry, strips paragraph tags from the body and writes two input fields. The typed
 * values are posted to EditDiaryOK.aspx through WML variables, together with "log" and "logid".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;


public partial class Wap_Space_EditDiary : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        BDUBLL.LogManageBLL bll = new BDUBLL.LogManageBLL();
        EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
        EvreTix.BLL.B_User bll_user = new EvreTix.BLL.B_User();
        SELSATORModel.UserLog log = new SELSATORModel.UserLog();
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The entry id is parsed before any check, so a missing or malformed "logid" throws.
        Guid logid = new Guid(Request.Form["logid"]);
        string[] userinfo = userparam.Split('_');
        if (userinfo.Length == 2)
        {
            info = bll_user.GetUserIDByUserName(userinfo[0]);
            // GetUserLogByID is called here for the owner comparison and again below to render, so
            // the entry is read twice per request.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()) && bll.GetUserLogByID(logid).UserID == info.UserID)
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                log = bll.GetUserLogByID(logid);
                string logtitle = log.LogTitle;
                // Only literal "<p>" and "</p>" are removed: "<p>Hi</p><p>there</p>" becomes
                // "Hithere", and any other tags remain and are encoded as text by HtmlEncode
                // below.
                string logcontext = log.LogContext.Replace("<p>", "").Replace("</p>", "");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--编辑日记<br />");
                Response.Write("<b>修改日记标题12字内(可以不写)</b><br />");
                // The input name "logtitle" is also the WML variable that $(logtitle) reads in the
                // postfield further down, so both names must stay identical.
                Response.Write("<input value=\"" + HttpUtility.HtmlEncode(logtitle) + "\" name=\"logtitle\" size=\"12\" maxlength=\"12\" /><br/>");
                Response.Write("<b>修改日记内容</b><br/>");
                // The body field allows up to 4000 characters and is filled with the stripped,
                // encoded text.
                Response.Write("<input value=\"" + HttpUtility.HtmlEncode(logcontext) + "\" name=\"logcontext\" maxlength=\"4000\" /><br/>");
                Response.Write("<anchor title=\"go\">");
                Response.Write(" <go href=\"EditDiaryOK.aspx\" method=\"post\">");
                Response.Write("<setvar name=\"logtitle\" value=\"\"/>");
                Response.Write("<setvar name=\"logcontext\" value=\"\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + logid + "\"/>");
                // $(...) is WML variable substitution: the browser puts in the current value of
                // the same-named input before posting.
                Response.Write("<postfield name=\"logtitle\" value=\"$(logtitle)\"/>");
                Response.Write("<postfield name=\"logcontext\" value=\"$(logcontext)\"/></go>提交</anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");

            }

        }
    }
}
