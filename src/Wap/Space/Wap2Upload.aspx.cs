/*
 * Renders an XHTML Mobile upload page instead of WML, after the same name_hash token check. The
 * first form carries the token to the site's default page through a script-driven link. The
 * second, multipart form posts a description, the chosen file and hidden "logid" and "log" fields
 * to UploadPhotoOK.aspx. Nothing is stored here; the page only builds the form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BDUBLL;
using EvreTix.BLL;
using EvreTix.Model;
using SELSATORModel;

public partial class Wap_Space_Wap2Upload : System.Web.UI.Page
{
    M_UserInfo info = new M_UserInfo();
    B_User bll = new B_User();
    /// <summary>
    /// Declared with mpic and picture, but Page_Load never reads any of the three.
    /// </summary>
    PicCateg_BLL bpic = new PicCateg_BLL();
    PicCateg mpic = new PicCateg();
    PicTure picture = new PicTure();
    protected void Page_Load(object sender, EventArgs e)
    {
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // A missing "logid" becomes Guid.Empty. A present but malformed value makes the
        // constructor throw before the token check.
        Guid logid = string.IsNullOrEmpty(Request.Form["logid"]) ? Guid.Empty : new Guid(Request.Form["logid"].ToString().Trim());
        string[] values = Log.Split('_');
        if (values.Length == 2)
        {
            string log = values[0];
            info = bll.GetUserIDByUserName(log);
            // The hash must equal the lowercased Fun.md5 of the stored name plus UserPwd;
            // otherwise nothing is written.
            if (values[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");
                Response.Write("<!DOCTYPE html PUBLIC \"-//WAPFORUM//DTD XHTML Mobile 1.0//EN\"" + " \""
                    + "http://www.wapforum.org/DTD/xhtml-mobile10.dtd" + "\"" + ">\r\n");

                Response.Write("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
                Response.Write("<head>\r\n");
                Response.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>\r\n");
                Response.Write("<title>上传</title>\r\n");
                Response.Write("</head> \r\n");
                Response.Write("<body>\r\n");
                // The site-name link submits this form through script, so the token reaches
                // WapDefault.aspx by POST.
                Response.Write("<form id=\"form1\" action=\"/Wap/WapDefault.aspx\" method=\"post\">\r\n");
                Response.Write("<a href=\"#\" onclick=\"document.getElementById('form1').submit();return false;\">" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "</a>\r\n");
                Response.Write("<input type=\"hidden\"  name=\"log\" value=\"" + Log + "\" /></form>\r\n");

                Response.Write("<br/>");
                // multipart/form-data is needed for the file input to send the file's bytes rather
                // than only its name.
                Response.Write("<form enctype=\"multipart/form-data\" action =\"" + "UploadPhotoOK.aspx" + "\"" + " method=\"post\">请上传本人真实照片，否则不能通过审核");
                Response.Write("<br/>描述:" + "<br/>");
                Response.Write("<input type=\"text\" name=\"logtitle\" size=\"14\" value=\"" + "" + "\"" + "/>" + "<br/>");
                Response.Write("选择文件:" + "<br/>");
                // The file field is named "logcontext", and UploadPhotoOK.aspx receives the file
                // under that name.
                Response.Write("<input type=\"file\" name=\"logcontext\" size=\"20\" value=\"" + "" + "\"" + " />" + "<br/>");
           
                // The parsed or empty GUID is echoed back so the upload target gets the same
                // "logid" this page received.
                Response.Write("<input type=\"hidden\" name=\"logid\"  value=\"" + logid + "\"" + " />" + "<br/>");
                Response.Write("<input type=\"hidden\"  name=\"log\" value=\"" + Log + "\"" + "/>" + "<br/>");
                Response.Write("<input type=\"submit\" name=\"btnOk\" value=\"提交\"/>" + "</form>");
                Response.Write("<br/>提示:此功能上传照片只支持WAP2.0手机，如果您的手机进入后能够正常浏览,说明您的手机支持WAP2.0上传，如果无法打开页面则说明您的手机不支持wap2.0上传。请您选择其他方式:" + "<br/>");

                Response.Write("</body>\r\n");
                Response.Write("</html>\r\n");
            }
        }
    }
}
