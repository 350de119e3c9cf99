/*
 * Shows another member's diary titles to a signed-in viewer. The viewer is verified from the log
 * value, split as name_token, where the token must match the lowercase MD5 of the name plus the
 * stored password. The member is chosen by the posted userid, converted with DataConverter.CLng
 * and loaded through B_User.GetUserByUserID. Each entry from LogManageBLL.GetLogByUserID becomes a
 * link to the diary view page. That link posts the log value, the member id as loguser and the
 * entry ID.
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
using System.Collections.Generic;

public partial class Wap_Space_UserDiaryList : System.Web.UI.Page
{
    LogManageBLL logBLL = new LogManageBLL();
    M_UserInfo info = new M_UserInfo();
    M_UserInfo uinfo = new M_UserInfo();
    B_User bll = new B_User();
    UserLog log = new UserLog();
    protected void Page_Load(object sender, EventArgs e)
    {
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // A missing userid becomes "-1", which is handed to CLng for the user lookup.
        string userid = string.IsNullOrEmpty(Request.Form["userid"]) ? "-1" : Request.Form["userid"].ToString().Trim();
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


                // The entries below are fetched by uinfo.UserID, so the user this lookup returns,
                // not the raw posted text, decides whose diary is listed.
                uinfo = bll.GetUserByUserID(DataConverter.CLng(userid));

                Response.Write("<anchor>" + HttpUtility.HtmlEncode(uinfo.UserName) + "的首页<go href=\"UserInfo.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                // The posted userid is raw request text, so it is HTML-encoded before being echoed
                // into the postfield.
                Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(userid) + "\"/>");
                Response.Write("</go></anchor>--");

                Response.Write(HttpUtility.HtmlEncode(uinfo.UserName) + "的日记<br />");


                List<UserLog> list = logBLL.GetLogByUserID(uinfo.UserID);
                // There is no empty-list branch, so a member with no entries gets only the heading
                // and the return link.
                if (list.Count > 0)
                {

                    for (int i = 0; i < list.Count; i++)
                    {
                        UserLog userLog = list[i];
                        Response.Write("<anchor>" + HttpUtility.HtmlEncode(userLog.LogTitle) + "<go href=\"UserDiaryView.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        // The member id is posted under the name loguser, which is the field the
                        // view page reads to identify the member.
                        Response.Write("<postfield name=\"loguser\" value=\"" + HttpUtility.HtmlEncode(userid) + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + userLog.ID + "\"/></go>");
                        Response.Write("</anchor><br />");
                    }
                }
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
