/*
 * Renames one picture and confirms it with a WML card. The picture id comes from the posted logid,
 * or from ViewState when a postback lacks that field. The log value must pass the name_token MD5
 * check, and the picture's owner must be the verified user. When both hold, a fresh PicTure with
 * only the name and ID set is passed to PicTure_BLL.Update before the card is written.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Model;
using EvreTix.Components;
using EvreTix.BLL;
using BDUBLL;
using SELSATORModel;

public partial class Wap_Space_EditPhotoOK : System.Web.UI.Page
{
    PicTure picture = new PicTure();
    PicTure_BLL bpicture = new PicTure_BLL();
    B_User bll = new B_User();
    M_UserInfo info = new M_UserInfo();
    protected void Page_Load(object sender, EventArgs e)
    {
        // On the first request the posted logid is stored in ViewState, so that a later postback
        // without the field can recover it.
        if (!IsPostBack)
        {
            ViewState["logid"] = Request.Form["logid"];
        }
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        Guid logid;
        if (Request.Form["logid"] != null)
        {
            logid = new Guid(Request.Form["logid"]);
        }
        else
        {
            // On a postback without logid, the id is read back from the value that the first
            // request saved.
            logid = new Guid(ViewState["logid"].ToString());
        }
        
        string[] info = log.Split('_');
        if (info.Length == 2)
        {
            this.info = bll.GetUserIDByUserName(info[0]);
            // This requires both a matching token and ownership; the owner lookup runs only after
            // the token has matched.
            if (info[1].Equals(Fun.md5(this.info.UserName + this.info.UserPwd).ToLower()) && bpicture.GetPicUserID(logid) == this.info.UserID)
            {
                string logtitle = Request.Form["logtitle"];
                // Only the name and the ID are set, so every other property is passed to Update
                // with the value a new PicTure has.
                picture.PicName = logtitle;
                picture.ID = logid;
                // The update runs before any output is written.
                bpicture.Update(picture);
                
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");  //记得 这个必须定义在第一行 不能有行首空格
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");

                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor>--");

                Response.Write("<anchor>我的相册<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("</go></anchor><br />");

                Response.Write("修改成功!<br/>");
                Response.Write("<anchor>返回[相册]<go href=\"MyPhoto.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("<postfield name=\"logid\" value=\"" + logid + "\"/></go></anchor><br/>");

                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
