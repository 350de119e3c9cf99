/*
 * Entry page for uploading a photo from a phone. After the name_hash check it loads the user's
 * photo albums. If at least one album exists, it renders navigation links and a single link to
 * Wap2Upload.aspx that carries the "log" credential and the album Guid from "logid". Otherwise it
 * writes a notice that there is no album to upload into. The upload itself is handled by
 * Wap2Upload.aspx.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;

public partial class Wap_Space_UploadPhoto : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
        EvreTix.BLL.B_User bll_user = new EvreTix.BLL.B_User();
        BDUBLL.PicCateg_BLL publl = new BDUBLL.PicCateg_BLL();
        SELSATORModel.PicCateg pic = new SELSATORModel.PicCateg();
        SELSATORModel.PicTure model = new SELSATORModel.PicTure();
        BDUBLL.PicTure_BLL bll = new BDUBLL.PicTure_BLL();
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // Unlike the other pages, a missing "logid" is accepted here and becomes Guid.Empty rather
        // than throwing; a malformed value still throws.
        Guid cateID = string.IsNullOrEmpty(Request.Form["logid"]) ? System.Guid.Empty : new Guid(Request.Form["logid"].ToString().Trim());
        string[] userinfo = userparam.Split('_');
        // Without a valid two-part "log" nothing at all is written.
        if (userinfo.Length == 2)
        {
            info = bll_user.GetUserIDByUserName(userinfo[0]);
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                List<SELSATORModel.PicCateg> lst = new List<SELSATORModel.PicCateg>();
                // The user's id is passed as both of the first two arguments and null as the
                // third; only the size of the result is used, to choose the branch below.
                lst = publl.GetPicCategList(info.UserID, info.UserID, null);
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                // One or more albums is enough to offer the upload link; which album receives the
                // photo is decided by the posted cateID, not by this list.
                if (lst.Count > 0)
                {
                    Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                    Response.Write("</go></anchor>--");
                    Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                    Response.Write("</go></anchor>--");
                    Response.Write("<anchor>我的相片<go href=\"MyPhoto.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                    Response.Write("</go></anchor>--上传照片<br />");
                    Response.Write("一张合适的本人真实照片,会让您备受关注...<br/>");
                    Response.Write("方法1:<anchor>wap2.0上传<go href=\"Wap2Upload.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                    // cateID is forwarded as "logid" unchanged, Guid.Empty included when none was
                    // posted.
                    Response.Write("<postfield name=\"logid\" value=\"" + cateID + "\"/></go></anchor><br/>");
                    Response.Write("提示:此功能上传照片只支持WAP2.0手机，如果您的手机进入后能够正常浏览,说明您的手机支持WAP2.0上传，如果无法打开页面则说明您的手机不支持wap2.0上传。请您选择其他方式:<br/>");
                    Response.Write("</p>");
                    Response.Write("</card>");
                    Response.Write("</wml>");
                }
                else
                {
                    // The no-album branch still closes the paragraph, card and wml elements opened
                    // above, so the markup stays balanced, but it offers no links.
                    Response.Write("对不起！你没有相册！无法上传相片！");
                    Response.Write("</p>");
                    Response.Write("</card>");
                    Response.Write("</wml>");
                }
            }
        }
    }
}
