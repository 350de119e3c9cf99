/*
 * Drives the diary pages over HTTP against the running site: adding, listing, previewing, editing
 * and deleting your own diaries, and reading someone else's. Results are checked directly in the
 * UserLog table through Sql. Every test makes fresh users, so rows from other tests never match.
 * Write posts the add form, then finds the new row's ID by user and title. Later posts pass that
 * ID as logid, beside the token that Post adds as log.
 */
using Xunit;

namespace Space.Tests;

public class DiaryTests(SiteFixture site) : SpaceTest(site)
{
    /// <summary>
    /// Titles must be unique per user, or Sql returns several IDs joined by newlines. They must
    /// also hold no single quote, because the title is spliced into the SQL literal.
    /// </summary>
    private string Write(User user, string title, string text)
    {
        Assert.Contains("添加成功!", Post("AddDiaryOK.aspx", user, ("logtitle", title), ("logcontext", text)));
        return Sql($"SELECT ID FROM UserLog WHERE UserID = {user.Id} AND LogTitle = '{title}'");
    }

    [Fact]
    public void ListWithoutDiariesSaysNoRecord()
    {
        Assert.Contains("当前没有记录！", Post("DiaryList.aspx", NewUser()));
    }

    [Fact]
    public void WrittenDiariesAreListedWithReadEditAndDeleteLinks()
    {
        var user = NewUser();
        Assert.Contains("<go href=\"AddDiaryOK.aspx\"", Post("AddDiary.aspx", user));
        string first = Write(user, "春游", "去了大雁塔");
        string second = Write(user, "秋游", "去了华山");

        string list = Post("DiaryList.aspx", user);
        Assert.DoesNotContain("当前没有记录", list);
        foreach (var (title, id) in new[] { ("春游", first), ("秋游", second) })
        {
            // The title itself is the anchor text that opens the preview.
            Assert.Contains("<anchor>" + title + "<go href=\"DiaryPreview.aspx\"", list);
            foreach (var page in new[] { "DiaryPreview", "EditDiary", "DelDiary" })
            {
                // Each action link posts both the owner's token and this diary's ID.
                Assert.Contains($"<go href=\"{page}.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{id}\"/>", list);
            }
        }
    }

    [Fact]
    public void EmptyTextIsStoredAsEmptyString()
    {
        var user = NewUser();
        // No logcontext field is sent at all, yet exactly one row with empty text must exist.
        Assert.Contains("添加成功!", Post("AddDiaryOK.aspx", user, ("logtitle", "无字")));
        Assert.Equal("1", Sql($"SELECT COUNT(*) FROM UserLog WHERE UserID = {user.Id} AND LogContext = ''"));
    }

    [Fact]
    public void PreviewShowsTitleTimeAndText()
    {
        var user = NewUser();
        string id = Write(user, "读书", "读了三国");
        string page = Post("DiaryPreview.aspx", user, ("logid", id));
        Assert.Contains("日记标题： 读书<br />", page);
        Assert.Contains("内容： <br/>读了三国<br/>", page);
        var written = DateTime.Parse(Sql($"SELECT CreatDate FROM UserLog WHERE ID = '{id}'"));
        // The creation time only has to fall within five minutes of the test's clock.
        Assert.True(Math.Abs((written - DateTime.Now).TotalMinutes) < 5);
        // The date is matched loosely as any run of non-space characters. The time may be h:mm:ss
        // or hh:mm:ss.
        Assert.Matches(@"发表时间： \S+ \d{1,2}:\d{2}:\d{2}<br/>", page);
    }

    [Fact]
    public void EditFillsTheFormAndSavesTheNewTitleAndText()
    {
        var user = NewUser();
        string id = Write(user, "旧题", "旧文");
        string created = Sql($"SELECT CreatDate FROM UserLog WHERE ID = '{id}'");

        string form = Post("EditDiary.aspx", user, ("logid", id));
        Assert.Contains("<input value=\"旧题\" name=\"logtitle\"", form);
        Assert.Contains("<input value=\"旧文\" name=\"logcontext\"", form);
        Assert.Contains("<go href=\"EditDiaryOK.aspx\"", form);

        Assert.Contains("修改成功!", Post("EditDiaryOK.aspx", user, ("logid", id), ("logtitle", "新题"), ("logcontext", "新文")));
        // sqlite3 joins columns with '|'. Owner and creation time must survive the edit unchanged.
        Assert.Equal($"新题|新文|{user.Id}|{created}", Sql($"SELECT LogTitle, LogContext, UserID, CreatDate FROM UserLog WHERE ID = '{id}'"));
        Assert.Contains("内容： <br/>新文<br/>", Post("DiaryPreview.aspx", user, ("logid", id)));
    }

    [Fact]
    public void DeleteAsksThenRemovesOnlyThatDiary()
    {
        var user = NewUser();
        string kept = Write(user, "留下", "a");
        string gone = Write(user, "删掉", "b");

        string ask = Post("DelDiary.aspx", user, ("logid", gone));
        Assert.Contains($"<go href=\"DelDiaryOK.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{gone}\"/>", ask);
        // DelDiary only asks for confirmation, so the row still exists.
        Assert.Equal("1", Sql($"SELECT COUNT(*) FROM UserLog WHERE ID = '{gone}'"));

        Assert.Contains("删除成功!", Post("DelDiaryOK.aspx", user, ("logid", gone)));
        string list = Post("DiaryList.aspx", user);
        Assert.DoesNotContain("删掉", list);
        // kept is the surviving diary's ID, which appears in that diary's postfields.
        Assert.Contains(kept, list);
    }

    [Fact]
    public void OnlyTheOwnerEditsOrDeletesADiary()
    {
        var owner = NewUser();
        var other = NewUser();
        string id = Write(owner, "私事", "秘密");

        // A non-owner gets a 200 response with an empty body, since Send has already checked the
        // status.
        Assert.Equal("", Post("EditDiary.aspx", other, ("logid", id)));
        Assert.Equal("", Post("EditDiaryOK.aspx", other, ("logid", id), ("logtitle", "改了"), ("logcontext", "改了")));
        Assert.Equal("", Post("DelDiaryOK.aspx", other, ("logid", id)));
        Assert.Equal("私事|秘密", Sql($"SELECT LogTitle, LogContext FROM UserLog WHERE ID = '{id}'"));
    }

    [Fact]
    public void AmpersandsAndQuotesAreEscapedOnEveryDiaryPage()
    {
        var owner = NewUser();
        var reader = NewUser();
        string id = Write(owner, "猫 & \"狗\"", "猫 & \"狗\"");
        foreach (var page in new[] { "DiaryList", "DiaryPreview", "EditDiary" })
        {
            // Wml throws if the page is not well-formed XML, so an unescaped & or quote fails the
            // test as well as the text check.
            Assert.Contains("猫 &amp; &quot;狗&quot;", Wml(Post(page + ".aspx", owner, ("logid", id))));
        }
        foreach (var page in new[] { "UserDiaryList", "UserDiaryView" })
        {
            // Both userid and loguser are sent: the list page reads userid and the view page reads
            // loguser.
            Assert.Contains("猫 &amp; &quot;狗&quot;", Wml(Post(page + ".aspx", reader, ("userid", owner.Id.ToString()), ("loguser", owner.Id.ToString()), ("logid", id))));
        }
    }

    [Fact]
    public void AnotherUserListsAndReadsTheDiaries()
    {
        var owner = NewUser();
        var reader = NewUser();
        string id = Write(owner, "游记", "登上了城墙");

        string list = Post("UserDiaryList.aspx", reader, ("userid", owner.Id.ToString()));
        Assert.Contains(owner.Name + "的日记", list);
        // A reader's link carries the reader's own token plus the owner's id as loguser.
        Assert.Contains($"<anchor>游记<go href=\"UserDiaryView.aspx\" method=\"post\"><postfield name=\"log\" value=\"{reader.Token}\"/><postfield name=\"loguser\" value=\"{owner.Id}\"/><postfield name=\"logid\" value=\"{id}\"/>", list);

        string view = Post("UserDiaryView.aspx", reader, ("loguser", owner.Id.ToString()), ("logid", id));
        Assert.Contains("日记标题： 游记<br />", view);
        Assert.Contains("内容： <br/>登上了城墙<br/>", view);
    }
}
