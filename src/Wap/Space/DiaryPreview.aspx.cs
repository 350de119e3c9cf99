/*
 * Shows one diary entry as a WML card, using the same name_hash token check as the other WAP
 * pages. The entry is chosen by the GUID posted as "logid". Navigation links are written first,
 * then the entry is fetched and its title, creation date and content are printed. The edit link
 * forwards both the token and the entry's GUID to EditDiary.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BDUBLL;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;
using EvreTix.Sns.Model; using EvreTix.Sns.BLL;

public partial class Wap_Space_DiaryPreview : System.Web.UI.Page
{
    /// <summary>
    /// Supplies GetUserLogByID, which loads the entry shown on this card.
    /// </summary>
    LogManageBLL Logbll = new LogManageBLL();
    EvreTix.Model.M_UserInfo userinfo = new M_UserInfo();
    EvreTix.BLL.B_User bll = new B_User();
    SELSATORModel.UserLog userLog = new UserLog();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // The GUID is parsed before the token check, so a missing or malformed "logid" makes the
        // Guid constructor throw before any output is written.
        Guid Logid = new Guid(Request.Form["logid"]);
        string[] values = Log.Split('_');
        if (values.Length == 2)
        {
            string log = values[0];
            userinfo = bll.GetUserIDByUserName(log);
            // The token's hash must equal the lowercased Fun.md5 of the stored name plus UserPwd;
            // otherwise the response stays empty.
            if (values[1].Equals(Fun.md5(userinfo.UserName + userinfo.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>----");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write("【<anchor>写新日记<go href=\"AddDiary.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>】 ");

                // The edit link reposts the same entry GUID so EditDiary.aspx opens this entry.
                Response.Write("【<anchor title = \"go\"><go href =\"" + "EditDiary.aspx" + "\" method= \"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + Logid + "\"/></go>编辑</anchor>】 <br /> ");


                // The lookup runs only after the header and links are already in the response.
                SELSATORModel.UserLog SLOG = Logbll.GetUserLogByID(Logid);
                Response.Write("日记标题： " + HttpUtility.HtmlEncode(SLOG.LogTitle) + "<br />");
                // CreatDate is written with its default string conversion and without encoding.
                Response.Write("发表时间： " + SLOG.CreatDate + "<br/>");
                // Literal <p> and </p> tags are removed before encoding, so paragraph breaks
                // disappear instead of showing as escaped text. Any other markup in the content is
                // displayed escaped.
                Response.Write("内容： <br/>" + HttpUtility.HtmlEncode(SLOG.LogContext.Replace("<p>", "").Replace("</p>", "")) + "<br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
