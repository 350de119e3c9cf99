/*
 * Covers friendships, advanced search, a user's home page and the profile form. Anchor builds the
 * exact link one user sees to another's UserInfo page, carrying the viewer's token. SaveProfile
 * posts a school in district 02 with grade choice C1. Several tests give users a random school, so
 * that only the users made in that test can match a search.
 */
using Xunit;

namespace Space.Tests;

public class FriendTests(SiteFixture site) : SpaceTest(site)
{
    /// <summary>
    /// The token belongs to the viewer, so the same pair gives different anchors depending on who
    /// looks.
    /// </summary>
    private static string Anchor(User viewer, User user)
    {
        return $"<anchor>{user.Name}<go href=\"UserInfo.aspx\" method=\"post\"><postfield name=\"log\" value=\"{viewer.Token}\"/><postfield name=\"userid\" value=\"{user.Id}\"/></go>";
    }

    private string SaveProfile(User user, string school, string c1 = "0")
    {
        return Post("UserinfoModifyOK.aspx", user, ("school", school), ("areas", "02"), ("C1", c1));
    }

    [Fact]
    public void AddingFromSearchResultsMakesThemFriendsBothWays()
    {
        var a = NewUser();
        var b = NewUser();
        // Posting logid to FriendsList adds that user as the poster's friend and shows the list in
        // the same reply.
        string page = Post("FriendsList.aspx", b, ("logid", a.Id.ToString()));
        Assert.Contains("添加成功！", page);
        Assert.Contains(Anchor(b, a), page);
        Assert.Contains(Anchor(a, b), Post("FriendsList.aspx", a));
    }

    [Fact]
    public void DelFriendAsksThenEndsTheFriendshipBothWays()
    {
        var a = NewUser();
        var b = NewUser();
        Post("FriendsList.aspx", b, ("logid", a.Id.ToString()));

        // Without OK the page only asks; the friend is still listed afterwards.
        string ask = Post("DelFriend.aspx", b, ("friendId", a.Id.ToString()));
        Assert.Contains("您真的要删除当前好友吗？", ask);
        Assert.Contains($"<postfield name=\"friendId\" value=\"{a.Id}\" /><postfield name=\"OK\" value=\"true\"/>", ask);
        Assert.Contains(Anchor(b, a), Post("FriendsList.aspx", b));

        // With OK=true the friendship is removed, and neither side lists the other any more.
        Assert.DoesNotContain("您真的要删除", Post("DelFriend.aspx", b, ("friendId", a.Id.ToString()), ("OK", "true")));
        Assert.DoesNotContain(a.Name, Post("FriendsList.aspx", b));
        Assert.DoesNotContain(b.Name, Post("FriendsList.aspx", a));
    }

    [Fact]
    public void AdvSearchListsTheDistrictsThenTheirUniversities()
    {
        var user = NewUser();
        string page = Post("AdvSearch.aspx", user);
        Assert.Contains("<select name=\"area\" ><option value=\"01\">碑林区</option><option value=\"02\">雁塔区</option><option value=\"03\">长安区</option><option value=\"04\">未央区</option></select>", page);
        // The school list only appears once a district is posted as areas.
        Assert.DoesNotContain("<select name=\"school\"", page);
        Assert.Contains("<go href=\"AdvSearchResult.aspx\" method=\"post\">", page);

        page = Post("AdvSearch.aspx", user, ("areas", "03"));
        Assert.Contains("<select name=\"school\" ><option value=\"23010301\">西安外国语大学</option><option value=\"23010302\">西安邮电大学</option></select>", page);
    }

    [Fact]
    public void SearchFindsOtherUsersOfThatUniversityAndSexOnly()
    {
        string school = "t" + Guid.NewGuid().ToString("N");
        var a = NewUser();
        // Only c is male. a and b keep the default sex.
        var c = NewUser(male: true);
        var b = NewUser();
        foreach (var user in new[] { a, b, c })
        {
            Assert.Contains("修改成功！", SaveProfile(user, school));
        }

        // With sexs=1 the women a and b match but the man c does not; sexs=0 on 371 finds c. The
        // searcher b is left out of her own results.
        string page = Post("AdvSearchResult.aspx", b, ("sexs", "1"), ("areas", "02"), ("school", school));
        Assert.Contains($"<anchor>{a.Name}<go href=\"UserInfo.aspx\"", page);
        Assert.Contains($"<anchor> 加为好友<go href=\"FriendsList.aspx\" method=\"post\"><postfield name=\"log\" value=\"{b.Token}\"/><postfield name=\"logid\" value=\"{a.Id}\"/>", page);
        Assert.DoesNotContain(c.Name, page);
        Assert.DoesNotContain($"<anchor>{b.Name}", page);

        Assert.Contains($"<anchor>{c.Name}<go href=\"UserInfo.aspx\"", Post("AdvSearchResult.aspx", b, ("sexs", "0"), ("school", school)));
    }

    [Fact]
    public void NamesWithAnAmpersandAreEscapedWhereOthersSeeThem()
    {
        string school = "t" + Guid.NewGuid().ToString("N");
        var a = NewUser();
        var b = NewUser();
        SaveProfile(a, school);
        // sqlite's || appends "&co" to the stored name, while a.Name keeps the old value, so the
        // pages must show it escaped.
        Sql($"UPDATE Users SET UserName = UserName || '&co' WHERE UserID = {a.Id}");
        string id = a.Id.ToString();
        foreach (var page in new[] { "AdvSearchResult", "UserInfo", "UserDiaryList", "UserPhotoList", "FriendsList" })
        {
            // One shared set of fields serves every page. sexs and school serve the search, userid
            // the profile pages, and logid FriendsList, which also adds a as b's friend so the
            // name is listed.
            Assert.Contains(a.Name + "&amp;co", Wml(Post(page + ".aspx", b, ("sexs", "1"), ("school", school), ("userid", id), ("logid", id))));
        }
    }

    [Fact]
    public void SearchThatFindsNobodySaysSo()
    {
        string page = Post("AdvSearchResult.aspx", NewUser(), ("sexs", "0"), ("school", "t" + Guid.NewGuid().ToString("N")));
        Assert.Contains("暂时没有符合你要求的结果！", page);
    }

    [Fact]
    public void HomeShowsNameSexAndCounts()
    {
        var owner = NewUser(male: true);
        var viewer = NewUser();
        string album = NewAlbum(owner);
        // The picture goes straight into the table, so the album count shows 1.
        Sql($"INSERT INTO PicTure (ID, PicCategID, PicName, PicUrl, PicUpTime) VALUES ('{Guid.NewGuid()}', '{album}', 'p', '/p.gif', '2026-01-01 00:00:00')");
        Post("AddDiaryOK.aspx", owner, ("logtitle", "一"), ("logcontext", "a"));
        Post("AddDiaryOK.aspx", owner, ("logtitle", "二"), ("logcontext", "b"));

        string page = Post("UserInfo.aspx", viewer, ("userid", owner.Id.ToString()));
        Assert.Contains(owner.Name + "<br/>性别：男生<br/>", page);
        // The counts follow the album and diary links: one picture and two diaries.
        Assert.Contains("</go></anchor>】 1张<br />", page);
        Assert.Contains("</go></anchor>】 2篇<br />", page);
    }

    [Fact]
    public void HomeWithoutAlbumOrDiarySaysSo()
    {
        var owner = NewUser();
        string page = Post("UserInfo.aspx", NewUser(), ("userid", owner.Id.ToString()));
        Assert.Contains("性别：女生", page);
        Assert.Contains("相册为空!", page);
        Assert.Contains("暂时还没有日记！", page);
    }

    [Fact]
    public void ProfileShowsTheUserTheDistrictsThenTheUniversities()
    {
        var user = NewUser(male: true);
        string page = Post("UserinfoModify.aspx", user);
        Assert.Contains($"用户名:{user.Name}<br/>ID:{user.Id}<br/>", page);
        Assert.Contains("性别:男生", page);
        Assert.Contains("<option value=\"04\">未央区</option>", page);
        Assert.Contains("<select name='C1'>", page);
        Assert.DoesNotContain("<select name=\"school\"", page);

        page = Post("UserinfoModify.aspx", user, ("areas", "01"));
        Assert.Contains("<option value=\"23010101\">西安交通大学</option>", page);
        Assert.Contains("<go href=\"UserinfoModifyOK.aspx\" method=\"post\">", page);
    }

    [Fact]
    public void ProfileSaveStoresTheUniversityAndSetsTheGradeAtTheTableEdges()
    {
        // Saving adds 100 experience and sets the grade from the new total: exp 0 becomes 100 with
        // grade 1, 5400 becomes 5500 with grade 10, and 6400 becomes 6500 with grade 11.
        foreach (var (exp, grade) in new[] { (0, 1), (5400, 10), (6400, 11) })
        {
            var user = NewUser(exp: exp);
            Assert.Contains("修改成功！", SaveProfile(user, "23010202"));
            Assert.Equal("23010202", Sql($"SELECT UserSchool FROM UserMoreinfo WHERE UserID = {user.Id}"));
            Assert.Equal($"{exp + 100}|{grade}", Sql($"SELECT UserExp, GroupID FROM Users WHERE UserID = {user.Id}"));
        }
    }
}
