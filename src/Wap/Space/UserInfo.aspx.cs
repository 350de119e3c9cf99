/*
 * Renders a profile card for the user whose id is posted as "userid": the name, the gender, a
 * photo count from the first album and a diary count, each count linked to its list page. The
 * "log" value is never split or compared here. It is only forwarded, HTML-encoded, in every link
 * so the linked pages can check it. The user's data comes from three lookups by the same id.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using EvreTix.Components;
using EvreTix.Common;



public partial class Wap_Space_UserInfo : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo user = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User buser = new EvreTix.BLL.B_User();
    EvreTix.Sns.BLL.UserTableBLL utbll = new EvreTix.Sns.BLL.UserTableBLL();
    BDUBLL.PicCateg_BLL bpic = new BDUBLL.PicCateg_BLL();
    BDUBLL.LogManageBLL blog = new BDUBLL.LogManageBLL();
    SELSATORModel.PicCateg mpic = new SELSATORModel.PicCateg();
    SELSATORModel.PicTure picture = new SELSATORModel.PicTure();
    BDUBLL.PicTure_BLL bpicture = new BDUBLL.PicTure_BLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing "userid" becomes "-1"; the string is kept for re-posting, and its converted
        // number drives every lookup.
        string userid = string.IsNullOrEmpty(Request.Form["userid"]) ? "-1" : Request.Form["userid"].ToString().Trim();
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        int id = DataConverter.CLng(userid);
        // Three records are loaded for one id: user supplies the name shown in the body, temp the
        // gender flag and mm the name used in the header and link labels.
        user = buser.SeachByID(id);
        EvreTix.Model.M_Uinfo temp = buser.GetUserBaseByuserid(id);
        EvreTix.Model.M_UserInfo mm = buser.GetUserByUserID(id);
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
        Response.Write("<p align=\"left\">");
        Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(userparam) + "\"/>");
        Response.Write("</go></anchor>--" + HttpUtility.HtmlEncode(mm.UserName) + "的首页<br />");
        string xinbie = "";
        // Only true selects the first gender label; any other value selects the second.
        if (temp.UserSex == true)
        {
            xinbie = "男生";
        }
        else
        {
            xinbie = "女生";
        }
        utbll.GetMoreinfoByUserid(id);
        Response.Write(HttpUtility.HtmlEncode(user.UserName) + "<br/>");
        Response.Write("性别：" + xinbie + "<br/><br/>");
        //查询相册
        List<SELSATORModel.PicCateg> lst = new List<SELSATORModel.PicCateg>();
        // As on the upload page, the id fills both of the first two arguments; the list's order
        // decides which album is counted below.
        lst = bpic.GetPicCategList(id, id, null);
        if (lst.Count > 0)
        {
            // Only the first album is counted: with albums holding 3 and 5 photos in that order,
            // the card shows 3. The album is fetched again by ID, and that ID selects its
            // pictures.
            mpic = lst[0];
            SELSATORModel.PicCateg categ = new SELSATORModel.PicCateg();
            BDUBLL.PicCateg_BLL bll_categ = new BDUBLL.PicCateg_BLL();
            categ = bll_categ.GetPicCateg(mpic.ID);
            List<SELSATORModel.PicTure> list = new List<SELSATORModel.PicTure>();
            list = bpicture.GetPicTureList(categ.ID, null);
            // The count is the full size of the returned picture list; no paging is applied.
            int piccount = list.Count;
            Response.Write("【<anchor>" + HttpUtility.HtmlEncode(mm.UserName) + "的相片<go href=\"UserPhotoList.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(userparam) + "\"/>");
            // The raw posted userid string is forwarded, HTML-encoded, rather than the converted
            // number.
            Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(userid) + "\"/>");
            Response.Write("</go></anchor>】 " + piccount + "张<br />");
        }
        else
        {
            Response.Write("<br/>【相册】<br/>相册为空!<br/>");
        }
        //查询日志
        List<SELSATORModel.UserLog> logList = blog.GetLogByUserID(id);
        // The diary link appears only when at least one entry exists; the count shown is the
        // length of the whole list.
        if (logList.Count > 0)
        {
            int logs = logList.Count;
            Response.Write("【<anchor>" + HttpUtility.HtmlEncode(mm.UserName) + "的日记<go href=\"UserDiaryList.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(userparam) + "\"/>");
            Response.Write("<postfield name=\"userid\" value=\"" + HttpUtility.HtmlEncode(userid) + "\"/>");
            Response.Write("</go></anchor>】 " + logs + "篇<br />");
        }
        else
        {
            Response.Write("【日记】<br/>暂时还没有日记！<br/>");
        }
        // The closing link returns to the viewer's own home page, posting the same "log" value.
        Response.Write("<br />【<anchor>返回我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + HttpUtility.HtmlEncode(userparam) + "\"/>");
        Response.Write("</go></anchor>】");
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
