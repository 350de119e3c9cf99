/*
 * Renders a WML card for writing a new diary entry, but only when the posted "log" token
 * authenticates the user. The token has the form "username_hash". The page looks up the user by
 * the name part and compares the hash part with Fun.md5 of that user's name plus stored password,
 * lowercased. On success it writes navigation links and a title-and-content form that posts to
 * AddDiaryOK.aspx. Each link re-posts the same token so the next page can authenticate again. If
 * the token does not match, the response body is left empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.BLL;
using EvreTix.Components;
public partial class Wap_Space_AddDiary : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or empty "log" field becomes "-1", which splits into one part and so fails the
        // two-part check below without throwing.
        string Txtlog = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();

        string[] str = Txtlog.Split('_');
        // Exactly two parts are required, so a token such as "bob_3fa9" passes this check, while a
        // user name that itself contains an underscore yields three parts and is rejected.
        if (str.Length == 2)
        {
            info = bll.GetUserIDByUserName(str[0]);
            if (str[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                int UserID =info.UserID;
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("添加日记:<br/>日记标题:<br/>");
                Response.Write("<input type=\"text\" value=\"\" format=\"*m\" name=\"logtitle\" size=\"10\" maxlength=\"20\" /><br/>");
                Response.Write("日记内容:<br/>");
                Response.Write("<input type=\"text\" name=\"logcontext\" format=\"*m\" maxlength=\"300\" /><br/>");
                Response.Write("<anchor>添加<go href=\"AddDiaryOK.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"logid\"/>");
                // When the anchor is activated, the WML browser puts the current values of the
                // logtitle and logcontext inputs into these $(...) references, so the typed text
                // is posted rather than the literal.
                Response.Write("<postfield name=\"logtitle\" value=\"$(logtitle)\"/>");
                Response.Write("<postfield name=\"logcontext\" value=\"$(logcontext)\"/></go></anchor><br/>");
                Response.Write("<anchor> [我的日记本]<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
