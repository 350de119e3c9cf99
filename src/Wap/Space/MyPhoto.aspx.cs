/*
 * Lists the photos in an authenticated user's album as a WML card. After the "username_hash" token
 * check, it fetches the user's picture categories, takes the first one, reloads it by ID and lists
 * its pictures. Each picture gets a title link and a thumbnail link to MyPhotoDetail.aspx, plus a
 * delete link to DelPhoto.aspx. All three links post the picture ID as "logid" together with the
 * token. If the user has no category, the page shows a no-album message and still offers an upload
 * link.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.BLL;
using System.Data.SqlClient;
using EvreTix.Components;

public partial class Wap_Space_MyPhoto : System.Web.UI.Page
{
    EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
    EvreTix.BLL.B_User bll = new EvreTix.BLL.B_User();

    BDUBLL.PicCateg_BLL bpic = new BDUBLL.PicCateg_BLL();
    SELSATORModel.PicCateg mpic = new SELSATORModel.PicCateg();

    SELSATORModel.PicTure picture = new SELSATORModel.PicTure();
    BDUBLL.PicTure_BLL pic = new BDUBLL.PicTure_BLL();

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
                Response.Write("</go></anchor>--");
                Response.Write("--我的相册<br/>");

                List<SELSATORModel.PicCateg> Plist = new List<SELSATORModel.PicCateg>();
                // The user ID is passed as both of the first two arguments. Only Plist[0] is used
                // below, so any further categories are not shown on this page.
                Plist = bpic.GetPicCategList(info.UserID, info.UserID, null);
                if (Plist.Count > 0)
                {
                    mpic = Plist[0];
                    SELSATORModel.PicCateg picCateg = new SELSATORModel.PicCateg();
                    BDUBLL.PicCateg_BLL pca = new BDUBLL.PicCateg_BLL();
                    // The first category is fetched again through a fresh PicCateg_BLL, and
                    // picCateg.ID rather than mpic.ID selects the pictures.
                    picCateg = pca.GetPicCateg(mpic.ID);
                    List<SELSATORModel.PicTure> tlist = new List<SELSATORModel.PicTure>();
                    Response.Write("<anchor>上传更多照片<go href=\"UploadPhoto.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                    // The upload link posts the album ID under the name "logid", which is the same
                    // field UploadPhotoOK.aspx reads back as the target category.
                    Response.Write("<postfield name=\"logid\" value=\"" + mpic.ID + "\"/></go>");
                    Response.Write("</anchor><br/>");
                    tlist = pic.GetPicTureList(picCateg.ID, null);
                    for (int i = 0; i < tlist.Count; i++)
                    {
                        picture = tlist[i];
                        // The picture name is HTML-encoded before it is placed in the card text.
                        Response.Write("<br/>标题:<anchor>" + HttpUtility.HtmlEncode(picture.PicName) + "<go href=\"MyPhotoDetail.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + picture.ID + "\"/></go>");
                        Response.Write("</anchor><br/>");
                        // Thumbnails are written at a fixed 100 by 120 size, whatever the stored
                        // image's dimensions.
                        Response.Write("<anchor><img src='" + picture.PicUrl + "' width=\"100px\" height=\"120px\" /><go href=\"MyPhotoDetail.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + picture.ID + "\"/></go>");
                        Response.Write("</anchor>");
                        Response.Write("<anchor>删除<go href=\"DelPhoto.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + picture.ID + "\"/></go>");
                        Response.Write("</anchor>");
                    }
                }
                else
                {
                    Response.Write("<br/>对不起！你没有相册！无法上传相片！");

                    Response.Write("<anchor>上传照片<go href=\"UploadPhoto.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                    // No category was loaded in this branch, so mpic is still the instance created
                    // by the field initializer.
                    Response.Write("<postfield name=\"logid\" value=\"" + mpic.ID + "\"/></go>");
                    Response.Write("</anchor><br/>");
                    Response.Write("<br/>-------------------<br/>");
                    // <prev/> is the WML task that goes back one step in the browser history, so
                    // this link needs no token.
                    Response.Write("<br/><anchor><prev/>[返回上一页]</anchor><br/>");
                }
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }

}
