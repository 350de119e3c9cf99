/*
 * Builds a WML friend-search form for an authenticated user, using the same "username_hash" token
 * check as the other space pages. District options come from SystemData.xml: the code walks the
 * provinces to the one named 陕西, then its cities to 西安, and reads that city's districts. Choosing
 * "选择" posts back to this page with the chosen district in "areas", and on that pass a school list
 * for the district is added. The final search anchor posts the sex, district and school values and
 * the token to AdvSearchResult.aspx.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using EvreTix.Model;
using EvreTix.BLL;
using EvreTix.Components;

public partial class Wap_Space_AdvSearch : System.Web.UI.Page
{
    M_UserInfo info=new M_UserInfo();
    B_User buser = new B_User();
    School sc = new School();
    Pdistrict pd = new Pdistrict();
    /// <summary>
    /// Holds the districts read in the nested loop below; it stays empty unless both the province
    /// and the city are found, and an empty list later suppresses the school section.
    /// </summary>
    List<Pdistrict> distlist = new List<Pdistrict>();   
    District dist = new District();

    protected void Page_Load(object sender, EventArgs e)
    {
        string Txtlog = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();

        string[] str = Txtlog.Split('_');
        if (str.Length == 2)
        {
            info = buser.GetUserIDByUserName(str[0]);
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
                Response.Write("<anchor>我的好友<go href=\"FriendsList.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor>");
                Response.Write("--精确搜索好友<br/>");
                Response.Write("地区:西安");
                Response.Write("<br/>性别：<select name=\"sex\" ><option value=\"0\">男</option><option value='1'>女</option></select><br/>");
                Response.Write("地区：<br/>");

                // Each lookup resolves the same XML file path again and passes it along with the
                // parent codes it needs.
                List<province> pmList = sc.readProvince(Server.MapPath("~/User/Command/SystemData.xml"));
                if (pmList.Count > 0)
                {
                    // Every province whose name matches is processed, since no break ends the scan
                    // once a match is found.
                    for (int i = 0; i < pmList.Count; i++)
                    {
                        province pm = pmList[i];
                        if (pm.Name == "陕西")
                        {
                            List<Pcity> city = sc.ReadCity(Server.MapPath("~/User/Command/SystemData.xml"), pm.Code);
                            if (city.Count > 0)
                            {
                                for (int j = 0; j < city.Count; j++)
                                {
                                    Pcity ct = city[j];
                                    if (ct.Name == "西安")
                                    {
                                        // Districts are looked up by the city's Fcode and its own
                                        // Code. The district select is written only here, so if no
                                        // city matches, the page shows no area dropdown.
                                        distlist = sc.ReadDistrict(Server.MapPath("~/User/Command/SystemData.xml"), ct.Fcode,ct.Code);
                                        Response.Write("<select name=\"area\" >");
                                        for (int k = 0; k < distlist.Count; k++)
                                        {
                                            Pdistrict district = distlist[k];
                                            Response.Write("<option value=\"" + district.Dcode + "\">" + district.Name + "</option>");
                                        }
                                        Response.Write("</select>");
                                    }
                                }
                            }
                        }
                    }
                }
                // This anchor reloads the same page, sending the selected district as "areas" plus
                // the token so the reload re-authenticates; the sex choice is not posted on this
                // round trip.
                Response.Write("<anchor>选择<go href=\"AdvSearch.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"areas\" value=\"$(area)\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("</go></anchor><br/>");
                Response.Write("大学：<br/>");

                // distlist is refilled on every request, so this guard depends only on the XML
                // lookup having found districts, not on whether this request is the reload.
                if (distlist.Count > 0)                
                {
                    // With no posted "areas" value, the default "-1" matches none of the branches,
                    // so the first visit shows no school select.
                    string Areas = string.IsNullOrEmpty(Request.Form["areas"]) ? "-1" : Request.Form["areas"].ToString().Trim();
                    // Only district codes "01" to "04" produce a school list. Each branch calls
                    // ReadSchool with the fixed codes "23" and "01" and the district code as the
                    // third code; for example, Areas "03" leads to ReadSchool(path, "23", "01",
                    // "03"). Any other code leaves the school field out.
                    if (Areas == "01")
                    {
                        List<Pschool> schList1 = sc.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "01");
                        Response.Write("<select name=\"school\" >");
                        for (int i = 0; i < schList1.Count; i++)
                        {
                            Pschool sd = schList1[i];
                            Response.Write("<option value=\"" + sd.Scode + "\">" + sd.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (Areas == "02")
                    {
                        List<Pschool> schList2 = sc.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "02");
                        Response.Write("<select name=\"school\" >");
                        for (int i = 0; i < schList2.Count; i++)
                        {
                            Pschool sd = schList2[i];
                            Response.Write("<option value=\"" + sd.Scode + "\">" + sd.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (Areas == "03")
                    {
                        List<Pschool> schList3 = sc.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "03");
                        Response.Write("<select name=\"school\" >");
                        for (int i = 0; i < schList3.Count; i++)
                        {
                            Pschool sd = schList3[i];
                            Response.Write("<option value=\"" + sd.Scode + "\">" + sd.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                    else if (Areas == "04")
                    {
                        List<Pschool> schList4 = sc.ReadSchool(Server.MapPath("~/User/Command/SystemData.xml"), "23", "01", "04");
                        Response.Write("<select name=\"school\" >");
                        for (int i = 0; i < schList4.Count; i++)
                        {
                            Pschool sd = schList4[i];
                            Response.Write("<option value=\"" + sd.Scode + "\">" + sd.Name + "</option>");
                        }
                        Response.Write("</select><br/>");
                    }
                }                                                                                

                // The search anchor references $(sex), $(area) and $(school), which the WML
                // browser fills from the current select values when the anchor is activated;
                // "university" is always sent as "0".
                Response.Write("<br/><anchor title=\"go\">");
                Response.Write("<go href=\"AdvSearchResult.aspx\" method=\"post\">");
                Response.Write("<postfield name=\"sexs\" value=\"$(sex)\"/>");
                Response.Write("<postfield name=\"areas\" value=\"$(area)\"/>");
                Response.Write("<postfield name=\"school\" value=\"$(school)\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + Txtlog + "\"/>");
                Response.Write("<postfield name=\"university\" value=\"0\"/></go>搜索</anchor><br/>");
                Response.Write("</p>");
                Response.Write("</card>");
                Response.Write("</wml>");
            }
        }
    }
}
