/*
 * Deletes a friend entry over two passes of the same page, after the usual "username_hash" token
 * check. The first request, without OK=true, renders a confirmation card; its confirm anchor posts
 * back here with the token, the friend ID and OK=true. The second request carries that flag and
 * calls DelUserFriend. Cancel returns to FriendsList.aspx. On the deleting pass the card shows
 * only the navigation links and the heading.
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
public partial class Wap_Space_DelFriend : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();

    EvreTix.BLL.B_UserFriend ubll = new EvreTix.BLL.B_UserFriend();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Txtlog = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();

        string[] str = Txtlog.Split('_');
        if (str.Length == 2)
        {
            info = bll.GetUserIDByUserName(str[0]);
            if (str[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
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
                Response.Write("</go>");
                Response.Write("</anchor>--");
                Response.Write("<anchor>我的好友<go href=\"FriendsList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write("删除好友！<br />");
                // An empty friendId field is replaced with "-1" before DataConverter.CLng converts
                // it. The resulting number is echoed into the confirm link so that the second pass
                // deletes the same ID.
                int FriendId = DataConverter.CLng(Request.Form["friendId"] == "" ? "-1" : Request.Form["friendId"]);

                // The null check comes first, so a request without the OK field takes the
                // confirmation branch instead of throwing on Equals; only the exact lowercase
                // "true" triggers deletion.
                if (Request.Form["OK"] != null && Request.Form["OK"].Equals("true"))
                {
                    ubll.DelUserFriend(FriendId);
                }
                else
                {
                    Response.Write("<br />您真的要删除当前好友吗？删除后将无法恢复。<br />");
                    Response.Write("<anchor>确认删除<go href=\"DelFriend.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\" />");
                    Response.Write("<postfield name=\"friendId\" value=\"" + FriendId + "\" />");
                    Response.Write("<postfield name=\"OK\" value=\"true\"/></go></anchor><br/>");
                    Response.Write("<anchor>取消<go href=\"FriendsList.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\" /></go></anchor><br/>");
                }
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
