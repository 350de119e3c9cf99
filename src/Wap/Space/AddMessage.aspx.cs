/*
 * Renders a WML message-board form and, when that form posts back here with menu=add, stores the
 * message. The header, navigation and form are written for every request; only the save depends on
 * the log check. That check takes the user name before the first underscore and requires the part
 * after it to equal the lowercase MD5 of the name plus the stored password. The form posts to this
 * same page, using WML variables to carry the typed title and message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.BLL.Forum;
using EvreTix.Model;
using EvreTix.Components;
using BDUBLL;

public partial class Wap_Space_AddMessage : System.Web.UI.Page
{
    MessageboardBLL B_border = new MessageboardBLL();
    B_User buser = new B_User();
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version='1.0' encoding='utf-8' ?>");

        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");

        Response.Write("<wml>");

        Response.Write("<card id='main' title='" + SiteConfig.SiteInfo.SiteName + "交友社区' >");

        Response.Write("<p align='left'>");

        // A missing log becomes an empty string here, not "-1", and it is HTML-encoded wherever it
        // is echoed into a postfield.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "" : Request.Form["log"].ToString().Trim();

        Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(log) + "\"/>");
        Response.Write("</go></anchor> | ");

        Response.Write("<anchor>个人空间<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(log) + "\"/>");
        Response.Write("</go></anchor> | ");

        Response.Write("<anchor>社区论坛<go href=\"/Wap/WapForum/Default.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(log) + "\"/>");
        Response.Write("</go></anchor> | ");

        Response.Write("<anchor>  退出<go href=\"/Wap/OutLogin.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(log) + "\"/>");
        Response.Write("</go>");
        Response.Write("</anchor><br/>");

        Response.Write("<br/>留言板:<br/>");
        Response.Write("标题:<input type='text' name='txtTitle' size='15' maxlength='50'/><br/>");
        Response.Write("留言:<input type='text' name='txtMess' size='15' maxlength='255'/><br/>");

        Response.Write("<anchor>提交<go href=\"AddMessage.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(log) + "\"/>");
        Response.Write("<postfield name=\"menu\" value=\"add\"/>");
        // $(txtTitle) is WML variable substitution: before posting, the browser replaces it with
        // the text typed into the input named txtTitle, and $(txtMess) works the same way.
        Response.Write("<postfield name=\"txtTitle\" value=\"$(txtTitle)\"/>");
        Response.Write("<postfield name=\"txtMess\" value=\"$(txtMess)\"/>");
        Response.Write("</go></anchor>");
        // A first visit carries no menu field, so it gets the empty form only; a post with
        // menu=add also attempts the save.
        if (!string.IsNullOrEmpty(Request.Form["menu"]))
        {
            if (Request.Form["menu"] == "add")
            {
                string[] info = log.Split('_');
                if (info != null)
                {
                    // This test accepts more than one part, so "name_token_extra" still reaches
                    // the token comparison with info[1] as the token.
                    if (info.Length > 1)
                    {
                        M_UserInfo user = buser.GetUserIDByUserName(info[0]);
                        if (info[1].Equals(Fun.md5(user.UserName + user.UserPwd).ToLower()))
                        {
                            // The title and message are passed to the board exactly as posted.
                            B_border.Add(user.UserID, Request.Form["txtTitle"], Request.Form["txtMess"]);
                            // The success line appears below the form, because the form has
                            // already been written.
                            Response.Write("<br/>留言成功！");
                        }
                    }
                }
            }
        }


        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
