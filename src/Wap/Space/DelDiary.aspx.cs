/*
 * Shows a WML confirmation card before one diary entry is deleted, after checking the posted
 * "username_hash" token against the user's stored name and password hash. The page deletes nothing
 * itself. The confirm link posts the token and diary ID to DelDiaryOK.aspx, and the cancel link
 * returns to DiaryList.aspx. If the token does not validate, nothing is written.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.BLL;
using EvreTix.Components;

public partial class Wap_Space_DelDiary : System.Web.UI.Page
{
    BDUBLL.LogManageBLL LMbll = new BDUBLL.LogManageBLL();

    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();

    SELSATORModel.UserLog ulog = new SELSATORModel.UserLog();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Txtlog = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The Guid constructor runs before the token check. A missing "logid" therefore raises
        // ArgumentNullException, and a value that is not in Guid format raises FormatException, so
        // the request fails before any card is written.
        Guid logID= new Guid(Request.Form["logid"]);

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
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor><br />");
                
                Response.Write("删除日记！<br />");
              
                Response.Write("您真的要删除当前日记吗？删除后将无法恢复。<br />");
                Response.Write("<anchor>确认删除<go href=\"DelDiaryOK.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                // logID is written through Guid.ToString(), so the posted ID is always in the
                // hyphenated lowercase form, whatever format the request used.
                Response.Write("<postfield name=\"logid\" value=\"" + logID + "\"/></go></anchor><br/>");
                Response.Write("<anchor>取消<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + logID + "\"/></go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
