/*
 * Shows one diary entry belonging to another member. The viewer is verified from the log value,
 * split as name_token, where the token must match the lowercase MD5 of the name plus the stored
 * password. The member is loaded from the posted loguser. The entry is fetched by parsing logid as
 * a Guid and calling GetUserLogByID. Its title, creation date and body are written, with paragraph
 * tags removed from the body before encoding. The navigation links post the member id as userid,
 * so the member's home and diary list pages can reload that member.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Components;
using BDUBLL;
using SELSATORModel;
using EvreTix.Common;

public partial class Wap_Space_UserDiaryView : System.Web.UI.Page
{
    LogManageBLL logBLL = new LogManageBLL();
    M_UserInfo info = new M_UserInfo();
    M_UserInfo uinfo = new M_UserInfo();
    B_User bll = new B_User();
    UserLog log = new UserLog();
    protected void Page_Load(object sender, EventArgs e)
    {
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string loguser = string.IsNullOrEmpty(Request.Form["loguser"]) ? "-1" : Request.Form["loguser"].ToString().Trim();
        // The "-1" fallback is not in Guid format, so a request without logid fails when the Guid
        // is parsed further down.
        string logid = string.IsNullOrEmpty(Request.Form["logid"]) ? "-1" : Request.Form["logid"].ToString().Trim();
        string[] info = log.Split('_');
        
       
        

        if (info.Length == 2)
        {
            this.info = bll.GetUserIDByUserName(info[0]);
            if (info[1].Equals(Fun.md5(this.info.UserName + this.info.UserPwd).ToLower()))
            {

                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");  //记得 这个必须定义在第一行 不能有行首空格
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");

                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");

                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>--");

                uinfo = bll.GetUserByUserID(DataConverter.CLng(loguser));

                Response.Write("<anchor>" + HttpUtility.HtmlEncode(uinfo.UserName) + "的首页<go href=\"UserInfo.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(loguser) + "\"/>");
                Response.Write("</go></anchor>--");

                Response.Write("<anchor>" + HttpUtility.HtmlEncode(uinfo.UserName) + "的日记<go href=\"UserDiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(loguser) + "\"/>");
                Response.Write("</go></anchor><br/>");

                // The Guid is parsed only after the viewer check and after the card header is
                // written, so a bad id fails partway through the output.
                Guid logid2 = new Guid(logid);
                this.log = logBLL.GetUserLogByID(logid2);
                Response.Write("日记标题： " + HttpUtility.HtmlEncode(this.log.LogTitle) + "<br />");
                Response.Write("发表时间： " + this.log.CreatDate + "<br/>");
                // The <p> and </p> tags are stripped first, and the remaining text is encoded; for
                // example "<p>Hi</p><br>" is written as "Hi&lt;br&gt;". The body must be non-null
                // for Replace to work, and the add page stores an empty string when no body is
                // given.
                Response.Write("内容： <br/>" + HttpUtility.HtmlEncode(this.log.LogContext.Replace("<p>", "").Replace("</p>", "")) + "<br/>");

                Response.Write("<br />【<anchor>返回我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>】");

                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
