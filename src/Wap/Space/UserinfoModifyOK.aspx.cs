/*
 * Handles a WAP profile update. It validates the posted "log" credential, then sets the school
 * field on the extended profile and saves it. On a successful save it may add experience,
 * recomputes the grade and stores both. The response is a WML card reporting success or failure,
 * with a link back that reposts the credential.
 */
using System;
using SELSATORModel;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.Components;
using EvreTix.Sns.BLL;
using EvreTix.Sns.Model;
public partial class Wap_Space_UserinfoModifyOK : System.Web.UI.Page
{
    UserLog log = new UserLog();
    M_UserInfo info = new M_UserInfo();
    B_User buser = new B_User();
    UserTableBLL ubll = new UserTableBLL();
    protected void Page_Load(object sender, EventArgs e)
    {
        string userparam = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string[] userinfo = userparam.Split(new char[] { '_' });
        if (userinfo.Length == 2)//验证用户合法性
        {
            info = buser.GetUserIDByUserName(userinfo[0]);
            // The second part must equal the lowercase MD5 of the stored user name plus password;
            // otherwise nothing is written.
            if (userinfo[1].Equals(Fun.md5(info.UserName + info.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"星云交友社区\">");
                Response.Write("<p align=\"left\">");
                log.UserID = info.UserID;
                string areas = string.IsNullOrEmpty(Request.Form["areas"]) ? "" : Request.Form["areas"].ToString().Trim();
                // A missing school is stored as "-1".
                string school = string.IsNullOrEmpty(Request.Form["school"]) ? "-1" : Request.Form["school"].ToString().Trim();
                string sex = Request.Form["C1"];
                // The extended profile is looked up by the UserID that buser.GetLogin() returns,
                // and only UserSchool is changed before saving.
                UserMoreinfo model = ubll.GetMoreinfoByUserid(buser.GetLogin().UserID);
                model.UserSchool = school;
                if (ubll.UpdateMoreinfo(model))
                {
                    //更新经验
                    if (sex == "0") info.UserExp += 100;
                    // A posted C1 of "0" or "1" adds 100 experience and any other value adds none,
                    // yet the grade is still recomputed and saved either way.
                    if (sex == "1") info.UserExp += 100;
                    // Example: 90 existing experience plus 100 gives 190, which maps to grade 1.
                    info.GroupID = GetGrade(info.UserExp);
                    buser.UpdateUserExp(info.UserExp, info.UserID, info.GroupID);
                    Response.Write("修改成功！<br/>");
                }
                else
                {
                    Response.Write("修改失败！<br/>");
                }
                // The link reposts userparam so the user page can validate the same credential.
                Response.Write("<anchor>个人首页<go href=\"../WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + userparam + "\"/></go></anchor>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }

    /// <summary>
    /// 等级计算方法
    /// </summary>
    /// <param name="exp">经验</param>
    /// <returns>等级</returns>
    private int GetGrade(int exp)
    {
        // The ranges are half-open and do not overlap, so at most one branch applies; any value
        // below 100, including a negative one, stays at grade 0.
        int grade = 0; //等级
        if (exp >= 100 && exp < 200) { grade = 1; }
        if (exp >= 200 && exp < 400) { grade = 2; }
        if (exp >= 400 && exp < 700) { grade = 3; }
        if (exp >= 700 && exp < 1000) { grade = 4; }
        if (exp >= 1000 && exp < 1500) { grade = 5; }
        if (exp >= 1500 && exp < 2100) { grade = 6; }
        if (exp >= 2100 && exp < 2800) { grade = 7; }
        if (exp >= 2800 && exp < 3600) { grade = 8; }
        if (exp >= 3600 && exp < 4500) { grade = 9; }
        if (exp >= 4500 && exp < 5500) { grade = 10; }
        if (exp >= 5500)
        {
            // Above 5500, one grade is added per full 1000 through integer division: 6499 gives
            // p=0 and grade 10, while 7600 gives p=2 and grade 12.
            int p = (exp - 5500) / 1000;
            grade = 10 + p;
        }
        return grade;
    }
}
