/*
 * Checks that the diary list page answers a valid token, posted as the log form field, with a WML
 * card, and answers altered tokens with an empty body.
 */
using System.Net;
using Xunit;

namespace Space.Tests;

public class SiteTests(SiteFixture site) : SpaceTest(site)
{
    [Fact]
    public void PageServesWmlToGoodTokenAndNothingToWrongOne()
    {
        var user = NewUser();
        var response = Site.Http.PostAsync("Wap/Space/DiaryList.aspx",
            new FormUrlEncodedContent([new("log", user.Token)])).Result;
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("text/vnd.wap.wml", response.Content.Headers.ContentType.MediaType);
        string body = response.Content.ReadAsStringAsync().Result;
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE wml", body);
        Assert.Contains("<card id=\"main\" title=\"星云\">", body);

        // This token keeps the name, underscore and 32 hex digits shape, so it must be rejected by
        // its value.
        Assert.Equal("", Post("DiaryList.aspx", user with { Token = user.Name + "_0123456789abcdef0123456789abcdef" }));
        // A real token with a prefix must also fail.
        Assert.Equal("", Post("DiaryList.aspx", user with { Token = "nobody" + user.Token }));
    }
}
