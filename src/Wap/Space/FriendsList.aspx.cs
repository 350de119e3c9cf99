/*
 * Lists a WAP user's friends and, when a "logid" is posted, first adds that user as a friend.
 * After the name_hash check, adding a friend inserts two friend rows, one in each direction. The
 * page then reads the current user's friend rows and renders each friend's name as a link to
 * UserInfo.aspx that carries the friend's id. The "log" credential is passed along in every link.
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
using EvreTix.BLL;


public partial class Wap_Space_FriendsList : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        SELSATORModel.UserLog blog = new SELSATORModel.UserLog();
        District md = new District();
        School ms = new School();
        EvreTix.Model.M_UserInfo info = new EvreTix.Model.M_UserInfo();
        EvreTix.BLL.B_User bll_user = new EvreTix.BLL.B_User();
        List<Pdistrict> plst = new List<Pdistrict>();
        Pdistrict pd = new Pdistrict();
        EvreTix.Sns.BLL.UserTableBLL utbll = new EvreTix.Sns.BLL.UserTableBLL();
        EvreTix.BLL.B_UserFriend bll = new EvreTix.BLL.B_UserFriend();
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string[] userinfo = userparam.Split('_');
        // A "log" value without exactly one underscore skips everything, so the response body
        // stays empty.
        if (userinfo.Length == 2)
        {
            info = bll_user.GetUserIDByUserName(userinfo[0]);
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go>");
                Response.Write("</anchor>");
                Response.Write("--我的好友<br/>");
                Response.Write("【<anchor>搜索好友<go href=\"AdvSearch.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                Response.Write("</go>");
                Response.Write("</anchor>】<br />");
                // Without "logid" the page only lists friends; with it, an add is attempted before
                // the list is built.
                if (!string.IsNullOrEmpty(Request.Form["logid"]))
                {
                    EvreTix.Model.M_UserFriendTable model = new EvreTix.Model.M_UserFriendTable();
                    model.UserID = info.UserID;
                    model.GroupID = 0;
                    // The posted id is converted by DataConverter.CLng and stored as the friend;
                    // group 0 and state 1 are fixed for every insert made here.
                    model.FriendID = DataConverter.CLng(Request.Form["logid"]);
                    model.FriendState = 1;
                    // An empty or null result from InsertUserFriend counts as failure and skips
                    // the reverse row; any other string counts as success.
                    String output = bll.InsertUserFriend(model);
                    if (output == "" || output == null)
                    {
                        Response.Write("添加失败！<br/>");
                    }
                    else
                    {
                        // The same model is reused with the two ids swapped, so user 5 adding user
                        // 9 produces rows 5→9 and 9→5; the result of this second insert is not
                        // checked.
                        model.UserID = DataConverter.CLng(Request.Form["logid"]);
                        model.GroupID = 0;
                        model.FriendID = info.UserID;
                        model.FriendState = 1;
                        bll.InsertUserFriend(model);
                        Response.Write("添加成功！<br/>");
                    }
                }
                // The list is read after any insert, so a friend added in this request already
                // appears below.
                List<EvreTix.Model.M_UserFriendTable> lst = bll.GetUserFriendByUserIDs(info.UserID);
                for (int i = 0; i < lst.Count; i++)
                {
                    EvreTix.Model.M_UserFriendTable mod = lst[i];
                    Int32 friendid = mod.FriendID;
                    // info is overwritten with each friend's record, so after the loop it no
                    // longer holds the logged-in user; code added later that needs that user must
                    // keep its own variable.
                    info = bll_user.GetUserByUserID(friendid);
                    Response.Write("<anchor>" + HttpUtility.HtmlEncode(info.UserName) + "<go href=\"UserInfo.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/>");
                    // The friend's numeric id is posted as "userid", which UserInfo.aspx reads to
                    // choose whose profile to show.
                    Response.Write("<postfield name=\"userid\" value=\"" + info.UserID + "\"/></go>");
                    Response.Write("</anchor><br />");
                }
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");


            }
        }
    }
}
