/*
 * Checks that the message form posts to /Wap/WapUser.aspx and that a message is stored only when
 * the login token's hash matches. A copy of the user with a wrong hash gets no success text, and
 * the table still holds one row.
 */
using Xunit;

namespace Space.Tests;

public class MessageTests(SiteFixture site) : SpaceTest(site)
{
    [Fact]
    public void MessageIsSavedForAGoodTokenOnly()
    {
        var user = NewUser();
        string form = Wml(Post("AddMessage.aspx", user));
        Assert.Contains("<go href=\"/Wap/WapUser.aspx\" method=\"post\">", form);
        Assert.Contains("<postfield name=\"txtTitle\" value=\"$(txtTitle)\"/><postfield name=\"txtMess\" value=\"$(txtMess)\"/>", form);

        Assert.Contains("留言成功！", Post("AddMessage.aspx", user, ("menu", "add"), ("txtTitle", "你好"), ("txtMess", "交个朋友")));
        Assert.Equal("你好|交个朋友", Sql($"SELECT Title, Content FROM Messageboard WHERE UserID = {user.Id}"));

        // The record copy keeps the real name but swaps in a well-formed hash that does not match.
        var wrong = user with { Token = user.Name + "_0123456789abcdef0123456789abcdef" };
        Assert.DoesNotContain("留言成功", Post("AddMessage.aspx", wrong, ("menu", "add"), ("txtTitle", "坏"), ("txtMess", "坏")));
        Assert.Equal("1", Sql($"SELECT COUNT(*) FROM Messageboard WHERE UserID = {user.Id}"));
    }
}
