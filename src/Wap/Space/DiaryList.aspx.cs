/*
 * Lists the signed-in user's own diary entries on a WML card. The user is verified from the posted
 * log value, split as name_token, where the token must match the lowercase MD5 of the name plus
 * the stored password. On success the page writes navigation and a link for writing a new entry.
 * For each entry that LogManageBLL.GetLogByUserID returns, it writes a title link to the preview
 * page plus edit and delete links. Each link posts both the log value and the entry ID, so the
 * target page can re-check the user and knows which entry is meant. An empty list produces a
 * notice instead.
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
using System.Collections.Generic;

public partial class Wap_Space_DiaryList : System.Web.UI.Page
{
    LogManageBLL logBLL = new LogManageBLL();
    M_UserInfo info = new M_UserInfo();
    B_User bll = new B_User();
    UserLog log = new UserLog();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The "-1" fallback has no underscore, so it fails the two-part test and the response
        // stays empty.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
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

                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>--我的日记<br />");

                Response.Write("【<anchor>写日记<go href=\"AddDiary.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>】<br />");

                // The UserLog field serves here only to carry the verified user id into the
                // lookup.
                this.log.UserID = this.info.UserID;
                List<UserLog> list = logBLL.GetLogByUserID(this.log.UserID);
                if (list.Count > 0)
                {

                    for (int i = 0; i < list.Count; i++)
                    {
                        UserLog userLog = list[i];
                        // Titles are user text placed inside WML markup, so they are HTML-encoded
                        // before being written.
                        Response.Write("<anchor>" + HttpUtility.HtmlEncode(userLog.LogTitle) + "<go href=\"DiaryPreview.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + userLog.ID + "\"/></go>");
                        Response.Write("</anchor>");
                        Response.Write("    ");

                        Response.Write("<anchor>编辑<go href=\"EditDiary.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + userLog.ID + "\"/></go></anchor>");
                        Response.Write("  ");

                        Response.Write("<anchor> 删除<go href=\"DelDiary.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + userLog.ID + "\"/></go></anchor><br/>");
                    }
                }
                else if (list.Count < 1)
                {
                    // With zero entries a notice replaces the list.
                    Response.Write("当前没有记录！<br/>--------<br/>");
                    // This is a plain link rather than a post, so it does not carry the log value
                    // to the home page.
                    Response.Write("<a href=\"/Wap/WapUser.aspx\">返回首页</a>");
                }
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }

        }
    }
}
