/*
 * Renders a WML search-results card after checking the posted "log" token, which has the form
 * name_hash. The name part looks up the account, and the hash part must equal the lowercased
 * Fun.md5 of that account's UserName concatenated with UserPwd; if either check fails, nothing is
 * written. Matches come from UserTableBLL.GetSchools, called with the viewer's ID, the posted
 * "sexs" and "school" values and the literal "23". Each match gets a profile link and an
 * add-friend link. Every link reposts the same token, so the target page can repeat the check.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using BDUBLL;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.SQLDAL;
using EvreTix.Sns.BLL;
using EvreTix.Sns.Model;


public partial class Wap_Space_AdvSearchResult : System.Web.UI.Page
{
    /// <summary>
    /// Replaced in Page_Load by the account that the token's name part resolves to. Its UserID is
    /// later posted as the viewer's "logid".
    /// </summary>
    EvreTix.Model.M_UserInfo userinfo = new M_UserInfo();
    EvreTix.BLL.B_User bll = new B_User();
    SELSATORModel.UserLog userLog = new UserLog();

    District Province = new District();
    School Schools = new School();

    List<Pdistrict> listdis = new List<Pdistrict>();
    Pdistrict pdis = new Pdistrict();

    UserTableBLL userbllu = new EvreTix.Sns.BLL.UserTableBLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing "log" field becomes "-1". That value has no underscore, so the split yields
        // one part and the page writes an empty response.
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        // A token like "name_hash" splits into two parts. A user name containing an underscore
        // yields three or more parts and fails the length test below.
        string[] values = Log.Split('_');
        if (values.Length == 2)
        {
            string log = values[0];
            userinfo = bll.GetUserIDByUserName(log);
            // string.Equals is an ordinal, case-sensitive comparison, so the posted hash must
            // already be lowercase to match the ToLower() result.
            if (values[1].Equals(Fun.md5(userinfo.UserName + userinfo.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                // userLog only carries the viewer's ID into the GetSchools call below.
                userLog.UserID = userinfo.UserID;

                // Absent fields fall back to "-1", and that text is passed on to GetSchools
                // unchanged rather than being dropped.
                string sex = string.IsNullOrEmpty(Request.Form["sexs"]) ? "-1" : Request.Form["sexs"].ToString().Trim();
                string area = string.IsNullOrEmpty(Request.Form["areas"]) ? "-1" : Request.Form["areas"].ToString().Trim();
                string schools = string.IsNullOrEmpty(Request.Form["school"]) ? "-1" : Request.Form["school"].ToString().Trim();

                IList<UserMoreinfo> IlistUsermore = userbllu.GetSchools(userLog.UserID, sex, "23", schools);
                Response.Write("<anchor>" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的好友<go href=\"FriendsList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>");

                Response.Write("--精确搜索结果<br/>");
                // With a Count of 0 only the no-results message appears. The else-if branch
                // therefore covers every positive count.
                if (IlistUsermore.Count < 1)
                {
                    Response.Write("暂时没有符合你要求的结果！" + "<br/>");
                }
                else if (IlistUsermore.Count > 0)
                {

                    for (int i = 0; i < IlistUsermore.Count; i++)
                    {
                        UserMoreinfo moreinfo = IlistUsermore[i];

                        // The profile link posts the viewer's ID as "logid" and the listed user's
                        // ID as "userid". Only the user name is HTML-encoded.
                        Response.Write("<anchor>" + HttpUtility.HtmlEncode(moreinfo.UserName) + "<go href=\"UserInfo.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + userinfo.UserID + "\"/>");
                        Response.Write("<postfield name=\"userid\" value=\"" + moreinfo.UserID + "\"/></go>");
                        Response.Write("</anchor> &nbsp;");

                        // Here "logid" carries the listed user's ID, not the viewer's, so
                        // FriendsList.aspx receives the person to add under that field name.
                        Response.Write("<anchor> 加为好友<go href=\"FriendsList.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                        Response.Write("<postfield name=\"logid\" value=\"" + moreinfo.UserID + "\"/></go>");
                        Response.Write("</anchor>" + "<br/>");

                    }

                }

                // Returns to the search form with only the token, so the previous criteria are not
                // carried back.
                Response.Write("<br/><anchor>更改搜索条件<go href=\"AdvSearch.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/></go></anchor>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }

}
