/*
 * Exercises the photo pages: uploading through the multipart form, listing, detail, rename, delete
 * and viewing another user's photos. UploadPage builds the upload form by hand, because Post only
 * sends URL-encoded fields. Upload checks the success text, then finds the new row's ID by album
 * and title. Url and Served read a photo's stored path and fetch the saved file over HTTP, so the
 * tests compare the exact bytes served.
 */
using System.Net.Http.Headers;
using Xunit;

namespace Space.Tests;

public class PhotoTests(SiteFixture site) : SpaceTest(site)
{
    private string UploadPage(User user, string album, string title, byte[] bytes, string fileName)
    {
        // The form field names match the site's own: logtitle is the title, logid the album and
        // log the token.
        var form = new MultipartFormDataContent
        {
            { new StringContent(title), "logtitle" },
            { new StringContent(album), "logid" },
            { new StringContent(user.Token), "log" }
        };
        if (bytes != null)
        {
            var file = new ByteArrayContent(bytes);
            file.Headers.ContentType = new MediaTypeHeaderValue("image/gif");
            form.Add(file, "logcontext", fileName);
        }
        return Send("UploadPhotoOK.aspx", form);
    }

    private string Upload(User user, string album, string title, byte[] bytes = null)
    {
        Assert.Contains("保存照片成功.", UploadPage(user, album, title, bytes ?? "GIF89a"u8.ToArray(), "photo.gif"));
        // Titles must be unique within the album, or several IDs come back joined by newlines.
        return Sql($"SELECT ID FROM PicTure WHERE PicCategID = '{album}' AND PicName = '{title}'");
    }

    private static string Url(string id)
    {
        return Sql($"SELECT PicUrl FROM PicTure WHERE ID = '{id}'");
    }

    private byte[] Served(string id)
    {
        // The stored URL starts with '/', which is trimmed so the path is taken relative to the
        // client's base address.
        return Site.Http.GetByteArrayAsync(Url(id).TrimStart('/')).Result;
    }

    /// <summary>
    /// The back link must lead to MyPhoto with the user's token and must never point at DiaryList.
    /// </summary>
    private static void AssertAlbumAnchor(string page, User user, string name = "我的相册")
    {
        Assert.Contains($"<anchor>{name}<go href=\"MyPhoto.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/>", page);
        Assert.DoesNotContain(name + "<go href=\"DiaryList.aspx\"", page);
    }

    [Fact]
    public void MyPhotoWithoutAlbumSaysSo()
    {
        Assert.Contains("对不起！你没有相册！无法上传相片！", Post("MyPhoto.aspx", NewUser()));
    }

    [Fact]
    public void UploadDescServesTheHelpPage()
    {
        Assert.Contains("照片上传方法", Site.Http.GetStringAsync("Wap/Space/UploadDesc.aspx").Result);
    }

    [Fact]
    public void UploadSavesThePhotoIntoTheAlbumAndServesIt()
    {
        var user = NewUser();
        string album = NewAlbum(user);

        string myPhoto = Post("MyPhoto.aspx", user);
        Assert.Contains($"<anchor>上传更多照片<go href=\"UploadPhoto.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{album}\"/>", myPhoto);
        string upload = Post("UploadPhoto.aspx", user, ("logid", album));
        Assert.Contains($"<go href=\"Wap2Upload.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{album}\"/>", upload);
        AssertAlbumAnchor(upload, user, "我的相片");

        // Posted directly instead of through Post, because the content type header is checked and
        // Send returns only the body.
        var response = Site.Http.PostAsync("Wap/Space/Wap2Upload.aspx",
            new FormUrlEncodedContent([new("log", user.Token), new("logid", album)])).Result;
        Assert.Equal("application/vnd.wap.xhtml+xml", response.Content.Headers.ContentType.MediaType);
        string xhtml = response.Content.ReadAsStringAsync().Result;
        Assert.Contains("<form enctype=\"multipart/form-data\" action =\"UploadPhotoOK.aspx\"", xhtml);
        Assert.Contains($"name=\"logid\"  value=\"{album}\"", xhtml);
        Assert.Contains("<form id=\"form1\" action=\"/Wap/WapDefault.aspx\"", xhtml);

        // The served file must equal these bytes exactly.
        byte[] bytes = [71, 73, 70, 56, 57, 97, 1, 0, 1, 0, 0, 0, 0, 59];
        string first = Upload(user, album, "城墙", bytes);
        string second = Upload(user, album, "钟楼");
        // An empty ID would mean Sql found no row for that album and title.
        Assert.NotEqual("", first);
        Assert.NotEqual("", second);

        myPhoto = Post("MyPhoto.aspx", user);
        Assert.Contains($"标题:<anchor>城墙<go href=\"MyPhotoDetail.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{first}\"/>", myPhoto);
        Assert.Contains($"<img src='{Url(first)}'", myPhoto);
        Assert.Contains($"<go href=\"DelPhoto.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{second}\"/>", myPhoto);
        Assert.Equal(bytes, Served(first));
    }

    [Fact]
    public void DetailShowsThePhotoWithRenameAndDelete()
    {
        var user = NewUser();
        string id = Upload(user, NewAlbum(user), "大雁塔");
        string page = Post("MyPhotoDetail.aspx", user, ("logid", id));
        Assert.Contains("标题:大雁塔<br/><img src='/UploadFiles/User/", page);
        Assert.Contains($"<go href=\"MyPhotoRename.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{id}\"/>", page);
        Assert.Contains($"<go href=\"DelPhoto.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{id}\"/>", page);
    }

    [Fact]
    public void RenameChangesTheTitleAlone()
    {
        var user = NewUser();
        string album = NewAlbum(user);
        string id = Upload(user, album, "旧名");
        string before = Sql($"SELECT PicCategID, PicUrl, PicUpTime FROM PicTure WHERE ID = '{id}'");

        string form = Post("MyPhotoRename.aspx", user, ("logid", id));
        Assert.Contains("<input value=\"旧名\" name=\"logtitle\"", form);
        Assert.Contains("<go href=\"EditPhotoOK.aspx\" method=\"post\">", form);
        AssertAlbumAnchor(form, user);

        string done = Post("EditPhotoOK.aspx", user, ("logid", id), ("logtitle", "新名"));
        Assert.Contains("修改成功!", done);
        AssertAlbumAnchor(done, user);
        Assert.Equal("新名|" + before, Sql($"SELECT PicName, PicCategID, PicUrl, PicUpTime FROM PicTure WHERE ID = '{id}'"));
    }

    [Fact]
    public void DeleteAsksThenRemovesOnlyThatPhoto()
    {
        var user = NewUser();
        string album = NewAlbum(user);
        string kept = Upload(user, album, "留下");
        string gone = Upload(user, album, "删掉");

        string ask = Post("DelPhoto.aspx", user, ("logid", gone));
        Assert.Contains("标题:删掉<br/>真的要删除该照片吗？", ask);
        Assert.Contains($"<go href=\"DelPhotoOK.aspx\" method=\"post\"><postfield name=\"log\" value=\"{user.Token}\"/><postfield name=\"logid\" value=\"{gone}\"/>", ask);
        AssertAlbumAnchor(ask, user);

        string done = Post("DelPhotoOK.aspx", user, ("logid", gone));
        Assert.Contains("删除成功!", done);
        AssertAlbumAnchor(done, user);
        // Only one row may remain, so the output is exactly kept's ID.
        Assert.Equal(kept, Sql($"SELECT ID FROM PicTure WHERE PicCategID = '{album}'"));
    }

    [Fact]
    public void SameNamedUploadsAreKeptApartAndOnlyPicturesAreSaved()
    {
        var a = NewUser();
        var b = NewUser();
        // Both uploads use the file name photo.gif, yet each user's photo must serve its own
        // contents.
        string fromA = Upload(a, NewAlbum(a), "甲", "GIF89a-a"u8.ToArray());
        string fromB = Upload(b, NewAlbum(b), "乙", "GIF89a-b"u8.ToArray());
        Assert.Equal("GIF89a-a"u8.ToArray(), Served(fromA));
        Assert.Equal("GIF89a-b"u8.ToArray(), Served(fromB));

        string album = NewAlbum(a);
        // A text file and a form with no file both fail, and the album stays empty.
        Assert.Contains("保存照片失败", UploadPage(a, album, "笔记", "notes"u8.ToArray(), "notes.txt"));
        Assert.Contains("保存照片失败", UploadPage(a, album, "无图", null, null));
        Assert.Equal("0", Sql($"SELECT COUNT(*) FROM PicTure WHERE PicCategID = '{album}'"));
    }

    [Fact]
    public void OnlyTheOwnerRenamesOrDeletesAPhoto()
    {
        var owner = NewUser();
        var other = NewUser();
        string id = Upload(owner, NewAlbum(owner), "自己的");
        // A non-owner gets an empty body, and the name stays unchanged.
        Assert.Equal("", Post("EditPhotoOK.aspx", other, ("logid", id), ("logtitle", "别人的")));
        Assert.Equal("", Post("DelPhotoOK.aspx", other, ("logid", id)));
        Assert.Equal("自己的", Sql($"SELECT PicName FROM PicTure WHERE ID = '{id}'"));
    }

    [Fact]
    public void AmpersandsAndQuotesAreEscapedOnEveryPhotoPage()
    {
        var owner = NewUser();
        var viewer = NewUser();
        string id = Upload(owner, NewAlbum(owner), "塔 & \"楼\"");
        foreach (var page in new[] { "MyPhoto", "MyPhotoDetail", "MyPhotoRename", "DelPhoto" })
        {
            Assert.Contains("塔 &amp; &quot;楼&quot;", Wml(Post(page + ".aspx", owner, ("logid", id))));
        }
        foreach (var page in new[] { "UserPhotoList", "UserPhoto" })
        {
            // The viewer posts userid for the list and logid for the single photo.
            Assert.Contains("塔 &amp; &quot;楼&quot;", Wml(Post(page + ".aspx", viewer, ("userid", owner.Id.ToString()), ("logid", id))));
        }
    }

    [Fact]
    public void WithoutAnAlbumUploadAndAnotherUsersPhotosSaySo()
    {
        var owner = NewUser();
        // A user with no album is told so before any upload.
        Assert.Contains("对不起！你没有相册！无法上传相片！", Wml(Post("UploadPhoto.aspx", owner)));
        // Another user's empty photo list still shows the owner's heading.
        Assert.Contains(owner.Name + "的相片", Wml(Post("UserPhotoList.aspx", NewUser(), ("userid", owner.Id.ToString()))));
    }

    [Fact]
    public void AnotherUserSeesThePhotos()
    {
        var owner = NewUser();
        var viewer = NewUser();
        string id = Upload(owner, NewAlbum(owner), "华山");

        string list = Post("UserPhotoList.aspx", viewer, ("userid", owner.Id.ToString()));
        Assert.Contains(owner.Name + "的相片", list);
        Assert.Contains($"标题:<anchor>华山<go href=\"UserPhoto.aspx\" method=\"post\"><postfield name=\"log\" value=\"{viewer.Token}\"/><postfield name=\"userid\" value=\"{owner.Id}\"/><postfield name=\"logid\" value=\"{id}\"/>", list);

        string photo = Post("UserPhoto.aspx", viewer, ("userid", owner.Id.ToString()), ("logid", id));
        Assert.Contains("标题:华山<br/><img src='/UploadFiles/User/", photo);
    }
}
