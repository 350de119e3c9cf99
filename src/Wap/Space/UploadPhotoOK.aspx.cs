/*
 * Receives a photo upload for an authenticated user, saves it to disk under a generated name and
 * records it in the album given by "logid". The album ID is stored in ViewState before the token
 * check so that SetPic can read it after the file is saved. The result card reports success or
 * failure and links back to the upload form with the same album ID.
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

public partial class Wap_Space_UploadPhotoOK : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();

    BDUBLL.PicCateg_BLL bpic = new BDUBLL.PicCateg_BLL();
    SELSATORModel.PicCateg mpic = new SELSATORModel.PicCateg();

    SELSATORModel.PicTure picture = new SELSATORModel.PicTure();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Txtlog = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // An empty or missing logid becomes Guid.Empty, while a non-empty value that is not in
        // Guid format makes the constructor throw FormatException.
        this.ViewState["LogID"] = string.IsNullOrEmpty(Request.Form["logid"]) ? System.Guid.Empty : new Guid(Request.Form["logid"].ToString().Trim());
        string[] str = Txtlog.Split('_');
        if (str.Length == 2)
        {
            info = bll.GetUserIDByUserName(str[0]);
            if (str[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                string logtitle = string.IsNullOrEmpty(Request.Form["logtitle"]) ? "" : Request.Form["logtitle"].ToString().Trim();
                string logcontext = Request.Form["logcontext"];

                // The file is read from the "logcontext" form part. If that part is absent, file
                // is null and extension becomes "", so saved is false and nothing is stored.
                System.Web.HttpPostedFile file = Request.Files["logcontext"];
                // If UploadDir itself starts or ends with a slash, this concatenation produces a
                // doubled slash, which the Replace before SetPic collapses: "/" + "up/" + "/User/"
                // gives "/up//User/", stored as "/up/User/".
                string saveDir = "/" + SiteConfig.SiteOption.UploadDir + "/User/";
                string saveFilePath = Server.MapPath(saveDir);
                // The folder is created on first use so that SaveAs does not fail on a missing
                // directory.
                if (!FileSystemObject.IsExist(saveFilePath, FsoMethod.Folder))
                {
                    FileSystemObject.Create(saveFilePath, FsoMethod.Folder);
                }
                string extension = file == null ? "" : System.IO.Path.GetExtension(file.FileName).ToLower();
                // The extension was lowercased above, so "photo.JPG" matches ".jpg". A file with
                // no extension gets "" and is rejected.
                bool saved = Array.IndexOf(new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp", ".wbmp" }, extension) >= 0;
                if (saved)
                {
                    // A new GUID in "N" format (32 hex digits, no hyphens) names the saved file.
                    // The client's file name never reaches the disk path, and repeated uploads do
                    // not overwrite each other.
                    string fileName = Guid.NewGuid().ToString("N") + extension;
                    file.SaveAs(saveFilePath + fileName);
                    // The picture row is added only after SaveAs returns, so if the save throws,
                    // no record is written.
                    SetPic((saveDir+fileName).Replace("//","/"), logtitle);
                }

                if (logcontext != null && logcontext != "")
                {
                    int i = logcontext.LastIndexOf(".");
                    string a = logcontext.Substring(i);
                    String de = System.DateTime.Now.ToString() + a;
                    String dePath = Server.MapPath("~/images/");

                }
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
                Response.Write("<anchor>我的相片<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor><br />");
                Response.Write(saved ? "保存照片成功.<br/>" : "保存照片失败,请选择图片文件.<br/>");
                Response.Write("<anchor>继续上传照片<go href=\"Wap2Upload.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + this.ViewState["LogID"] + "\"/>");
                Response.Write("</go></anchor>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }    

    /// <summary>
    /// Adds a picture row that links the stored URL and title to the album ID held in
    /// ViewState["LogID"], stamped with the current time. The ID is converted to its string form
    /// and parsed back into a new Guid, so it must have been set in Page_Load before this call.
    /// </summary>
    private void SetPic(String str, String logtitle)
    {
        SELSATORModel.PicTure pt = new SELSATORModel.PicTure();
        pt.PicCategID = new Guid(this.ViewState["LogID"].ToString());
        pt.PicUrl = str;
        pt.PicName = logtitle;
        pt.PicUpTime = DateTime.Now;

        BDUBLL.PicTure_BLL bll = new BDUBLL.PicTure_BLL();
        bll.Add(pt);
    }
}
