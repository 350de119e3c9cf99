/*
 * Writes a fixed WML card of photo-upload guidance followed by navigation links. It reads no
 * request data and calls no business code, so every request receives the same card. The links
 * point at .jwml pages given as relative paths.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Components;

public partial class Wap_Space_UploadDesc : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"逐浪CMS交友社区\">");
        Response.Write("<p align=\"left\">");
        // The message count here is fixed text inside the link, not a lookup.
        Response.Write("<a href=\"Waplogin.aspx\">您有2条新消息!</a>");
        Response.Write("<a href='index.jwml'>首页</a>-<a href='upload_photo1.jwml'>上传照片</a>-照片说明<br/>");
        // The completeness percentage and the photo advice are constant text, separated by WML
        // line breaks.
        Response.Write("您的资料完整度30%<br/>关于您的形象照<br/>★近期的照片<br/>最好是近期拍摄的照片，半年之内的照片<br/>★清晰、正面、近距离的照片<br/>让别人可以看清楚您的脸<br/>★真实的生活照片<br/>最好不要艺术照片或浓妆之后的照片<br/>★一张只有自己的照片<br/>合影会分散别人对您的注意力<br/>");
        Response.Write("<a href=\"upload_desc1.jwml\">不合格照片示例</a><br/>");
        Response.Write("<a href=\"upload_desc2.jwml\">关于照片审核的时间</a><br/>");
        Response.Write("<a href=\"upload_desc3.jwml\">夺目照片小技巧</a><br/>");
        Response.Write("<a href=\"upload_desc4.jwml\">照片越多，魅力越足！</a>");
        Response.Write("<br/>-------------------<br/>");
        Response.Write("照片上传方法：<br/>方法1:<a href=\"wap2upload.jwml\">wap2.0上传</a><br/>方法2:<a href=\"upload_mms_desc.jwml\">彩信上传</a><br/>方法3:<a href=\"upload_email_desc.jwml\">E-mail上传</a><br/><a href=\"upload_desc.jwml\">照片说明【必读】</a><br/>");
        // In WML, <prev/> inside an anchor moves back to the previous card in the browser's
        // history, so the page needs no target address for this link.
        Response.Write("<anchor><prev/>[返回上一页]</anchor>");

        Response.Write("<br/>-------------------<br/>");
        Response.Write("我的:<a href=\"my_space.jwml\">空间</a>|<a href=\"my_matcher_list.jwml\">速配</a>|<a href=\"messagesall_index.jwml\">信箱</a>|<a href=\"red_money.jwml\">财富</a>");
        Response.Write("<br/><a href=\"index.jwml\">首页</a>|<a href=\"search.jwml\">搜爱</a>|<a href=\"bbs/index.jwml\">论坛</a>|<a href=\"game/game.jwml\">游戏</a>|<a href=\"navigation4foot.jwml\">导航</a>");
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
