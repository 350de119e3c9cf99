/*
 * Handles a WAP diary edit submission. It reads a "log" credential of the form name_hash and a
 * diary ID from the posted form. It checks the hash against the MD5 of the stored user name plus
 * password, and checks that the diary belongs to that user. When both checks pass it saves the new
 * title and body and writes a WML confirmation card; otherwise this handler writes nothing.
 */
using System;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.Components;
using BDUBLL;
public partial class Wap_Space_EditDiaryOK : System.Web.UI.Page
{
    M_UserInfo info = new M_UserInfo();
    B_User bll = new B_User();
    UserLog log = new UserLog();
    LogManageBLL blog = new LogManageBLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // On the first request the posted logid is kept in ViewState, so a later postback that
            // lacks it can still recover the diary ID.
            ViewState["logid"] = Request.Form["logid"];
        }
        // A missing credential becomes "-1", which splits into a single part and so fails the
        // two-part check below.
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        Guid logid;
        // The diary ID is parsed from the form when present, otherwise from the value saved in
        // ViewState.
        if (Request.Form["logid"] != null)
            logid = new Guid(Request.Form["logid"]);
        else
            logid = new Guid(ViewState["logid"].ToString());
        // A name containing '_' splits into more than two parts and is rejected.
        string[] userinfo = userparam.Split(new char[] { '_' });
        if (userinfo.Length == 2)//验证用户合法性
        {
            info = bll.GetUserIDByUserName(userinfo[0]);
            // The diary's stored UserID must equal the looked-up user's ID, so a valid hash alone
            // does not allow editing another user's diary.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()) && blog.GetUserLogByID(logid).UserID == info.UserID)
            {
                string logtitle = Request.Form["logtitle"];
                string logcontext = Request.Form["logcontext"];
                log.LogTitle = logtitle;
                // A null or empty body is saved as an empty string, while the title is saved
                // exactly as posted.
                log.LogContext = !string.IsNullOrEmpty(logcontext) ? logcontext : "";
                log.ID = logid;
                blog.UpdataLog(log);
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                // Each navigation link reposts userparam so the next page can repeat the same
                // credential check.
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的日记<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--编辑日记<br />");
                Response.Write("修改成功!<br/>");
                Response.Write("<anchor>返回[日记]<go href=\"DiaryList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                // The return link also carries the diary ID along with the credential.
                Response.Write("<postfield name=\"logid\" value=\"" + logid + "\"/></go></anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
