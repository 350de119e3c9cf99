/*
 * Renders a WML profile-completion card after the name_hash token check. The card posts back to
 * itself in two steps. On the first request, only the district select under the named province and
 * city appears. After the "选择" link reposts with "areas", a school select for that district is
 * added. The final "提交" link sends the chosen area, school, verification choice "C1" and the token
 * to UserinfoModifyOK.aspx. Province, city, district and school lists are all read from
 * ~/User/Command/SystemData.xml, which is reloaded for each lookup.
 */
using System;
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

public partial class Wap_Space_UserinfoModify : System.Web.UI.Page
{
    District Province = new District();
    School Schools = new School();
    EvreTix.Model.M_UserInfo userinfo = new M_UserInfo();
    EvreTix.BLL.B_User bll = new B_User();

    /// <summary>
    /// Stays empty unless the named province and city are found. The school block below depends on
    /// that.
    /// </summary>
    List<Pdistrict> listdis = new List<Pdistrict>();
    Pdistrict pdis = new Pdistrict();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string[] values = Log.Split('_');
        if (values.Length == 2)
        {
            string log = values[0];
            userinfo = bll.GetUserIDByUserName(log);
            if (values[1].Equals(Fun.md5(userinfo.UserName + userinfo.UserPwd).ToLower()))
            {
                Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
                Response.Write("<wml>");
                Response.Write("<card id=\"main\" title=\"" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "\">");
                Response.Write("<p align=\"left\">");
                Response.Write("<anchor>" + EvreTix.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--");
                Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("</go></anchor>--修改资料");

                // The profile that supplies the sex line comes from GetLogin()'s user ID, not from
                // the account matched by the token.
                M_Uinfo regif = bll.GetUserBaseByuserid(bll.GetLogin().UserID);
                Response.Write("<br/>【已完成资料】<br/>");
                // Name and ID shown here come from the token's account.
                Response.Write("用户名:" + userinfo.UserName + "<br/>" + "ID:" + userinfo.UserID + "<br/>");

                Response.Write("<br/>【未完成资料】<br/>");



                Response.Write("地区:西安");
                // UserSex true selects the first label, false the second.
                if (regif.UserSex)
                {
                    Response.Write("<br/>性别:男生<br/>");
                }
                else
                {
                    Response.Write("<br/>性别:女生<br/>");
                }

                Response.Write("地区：<br/>");

                // Each call re-resolves and re-reads the XML file.
                List<province> listPro = Schools.readProvince(Server.MapPath("~/User/Command/SystemData.xml"));
                if (listPro.Count > 0)
                {
                    for (int j = 0; j < listPro.Count; j++)
                    {
                        province splist = listPro[j];

                        // Only the province whose Name equals this literal is expanded. Others are
                        // skipped without output.
                        if (splist.Name == "陕西")
                        {
                            List<Pcity> pc = Schools.ReadCity(Server.MapPath("~/User/Command/SystemData.xml"), splist.Code);
                            if (pc.Count > 0)
                            {
                                for (int k = 0; k < pc.Count; k++)
                                {
                                    Pcity tod = pc[k];

                                    // Within that province, only the city matching this literal
                                    // gets a district select. The loop keeps scanning, so a
                                    // duplicate name would write a second select.
                                    if (tod.Name == "西安")
                                    {
                                        // Districts are looked up by the city's Fcode and Code,
                                        // and each Dcode becomes an option value.
                                        listdis = Schools.ReadDistrict(Server.MapPath("~/User/Command/SystemData.xml"), tod.Fcode, tod.Code);
                                        Response.Write("<select name=\"area\" >");
                                        for (int i = 0; i < listdis.Count; i++)
                                        {
                                            pdis = listdis[i];
                                            Response.Write("<option value=\"" + pdis.Dcode + "\">" + pdis.Name + "</option>");
                                        }
                                        Response.Write("</select>");
                                    }


                                }
                            }
                        }
                    }
                }


                // Posts back to this same page. The browser fills $(area) and $(C1) from the
                // selects, and "areas" then drives the school list on the next render.
                Response.Write("<anchor>选择<go href=\"UserinfoModify.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"areas\" value=\"$(area)\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                Response.Write("<postfield name=\"c1\" value=\"$(C1)\"/>");
                Response.Write("</go></anchor>" + "<br/>");

                Response.Write("大学：<br/>");
                // If no districts were loaded, the school select is skipped entirely.
                if (listdis.Count > 0)
                {
                    // On the first request "areas" is absent and becomes "-1". That matches no
                    // branch, so no school select appears.
                    string areas = string.IsNullOrEmpty(Request.Form["areas"]) ? "-1" : Request.Form["areas"].ToString().Trim();
                    if (areas == "01")
                    {
                        // The four branches differ only in the last argument, which is the
                        // district code. For example, areas "02" calls ReadSchool(path, "23",
                        // "01", "02"). Any code other than "01" to "04" yields no select.
                        List<Pschool> ls = Schools.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "01");
                        Response.Write("<select name=\"school\" >");
                        for (int l = 0; l < ls.Count; l++)
                        {
                            Pschool p = ls[l];
                            Response.Write("<option value=\"" + p.Scode + "\">" + p.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (areas == "02")
                    {
                        List<Pschool> ls = Schools.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "02");
                        Response.Write("<select name=\"school\" >");
                        for (int l = 0; l < ls.Count; l++)
                        {
                            Pschool p = ls[l];
                            Response.Write("<option value=\"" + p.Scode + "\">" + p.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (areas == "03")
                    {
                        List<Pschool> ls = Schools.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "03");
                        Response.Write("<select name=\"school\" >");
                        for (int l = 0; l < ls.Count; l++)
                        {
                            Pschool p = ls[l];
                            Response.Write("<option value=\"" + p.Scode + "\">" + p.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (areas == "04")
                    {
                        List<Pschool> ls = Schools.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "04");
                        Response.Write("<select name=\"school\" >");
                        for (int l = 0; l < ls.Count; l++)
                        {
                            Pschool p = ls[l];
                            Response.Write("<option value=\"" + p.Scode + "\">" + p.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
             

                }

                // Option values 0 and 1 are what $(C1) posts for the two verification choices.
                Response.Write("<select name='C1'> <option  value='0'>使用手机认证</option><option value='1'>使用身份认证(上传本人清晰照片)</option></select>");
                Response.Write("<br/><anchor title=\"go\"><go href=\"UserinfoModifyOK.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"sexs\" value=\"$(sex)\"/>");
                Response.Write("<postfield name=\"areas\" value=\"$(area)\"/>");
                Response.Write("<postfield name=\"school\" value=\"$(school)\"/>");
                Response.Write("<postfield name=\"C1\" value=\"$(C1)\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + Log + "\"/>");
                // "university" is always posted as "0", whatever was selected.
                Response.Write("<postfield name=\"university\" value=\"0\"/></go>提交</anchor><br/>");

              
                // <prev/> steps back in the browser's history without reposting anything.
                Response.Write("<br/>" + " <anchor><prev/>[返回上一页]</anchor>");
                Response.Write("<br/>" + "-------------------<br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
