/*
 * Starts the site once for every test class in the "site" collection and gives tests helpers to
 * reach it. SpaceTest posts to its pages over HTTP and reads or changes its SQLite database
 * through the sqlite3 command line. NewUser writes a user straight into the database with password
 * "pw". It builds the token as name, underscore, lowercase hex MD5 of name plus "pw", which Post
 * sends as the log field.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace Space.Tests;

/// <summary>
/// Token is the value the pages accept in the log field.
/// </summary>
public sealed record User(int Id, string Name, string Token);

// Starts the site with start.sh on a free loopback port and stops it by its process id.
public sealed class SiteFixture : IDisposable
{
    public static readonly string Root = FindRoot();
    public static readonly string Db = Path.Combine(Root, "src", "App_Data", "Space.db");
    private readonly Process server;
    public readonly HttpClient Http;

    public SiteFixture()
    {
        // Port 0 lets the OS pick a free loopback port. It is read and released before start.sh is
        // given it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("bash") { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add("start.sh");
        start.ArgumentList.Add(port.ToString());
        server = Process.Start(start);
        // Both streams are read and thrown away so the child cannot block on a full pipe.
        server.OutputDataReceived += (_, _) => { };
        server.ErrorDataReceived += (_, _) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        Http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
        var deadline = DateTime.UtcNow.AddMinutes(3);
        // Polls every half second, for up to three minutes, until the help page answers 200.
        while (true)
        {
            Assert.False(server.HasExited, "start.sh exited before the site answered");
            try
            {
                // A refused connection surfaces through .Result as an AggregateException and is
                // just retried.
                if (Http.GetAsync("Wap/Space/UploadDesc.aspx").Result.StatusCode == HttpStatusCode.OK)
                {
                    break;
                }
            }
            catch (AggregateException)
            {
            }
            Assert.True(DateTime.UtcNow < deadline, "the site did not answer in time");
            Thread.Sleep(500);
        }
    }

    public void Dispose()
    {
        Http.Dispose();
        // The server first gets SIGTERM and up to 30 seconds to exit; only then is its process
        // tree killed.
        Process.Start("kill", ["-TERM", server.Id.ToString()]).WaitForExit();
        if (!server.WaitForExit(30000))
        {
            server.Kill(true);
        }
    }

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Climbs from the test binaries' folder until it reaches the one holding start.sh.
        while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }
}

/// <summary>
/// xUnit shares one SiteFixture across all classes in this collection and does not run them in
/// parallel with each other.
/// </summary>
[CollectionDefinition("site")]
public sealed class SiteCollection : ICollectionFixture<SiteFixture>
{
}

[Collection("site")]
public abstract class SpaceTest(SiteFixture site)
{
    protected readonly SiteFixture Site = site;

    /// <summary>
    /// .timeout makes sqlite3 wait up to 10 seconds on a locked database. Several rows come back on
    /// separate lines, with columns joined by '|', and outer whitespace is trimmed.
    /// </summary>
    protected static string Sql(string sql)
    {
        var start = new ProcessStartInfo("sqlite3") { RedirectStandardOutput = true };
        foreach (var arg in new[] { "-cmd", ".timeout 10000", SiteFixture.Db, sql })
        {
            start.ArgumentList.Add(arg);
        }
        using var p = Process.Start(start);
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        return output.Trim();
    }

    protected static User NewUser(bool male = false, int exp = 0)
    {
        // "t" plus 12 hex characters holds no underscore, so the login token splits into exactly
        // two parts.
        string name = "t" + Guid.NewGuid().ToString("N")[..12];
        // The UserBase row takes the new user's id from last_insert_rowid(). UserSex is 1 for male
        // and 0 otherwise.
        string id = Sql($"INSERT INTO Users (UserName, UserPwd, UserExp) VALUES ('{name}', 'pw', {exp}); "
            + $"INSERT INTO UserBase (UserID, UserSex) VALUES (last_insert_rowid(), {(male ? 1 : 0)}); SELECT last_insert_rowid();");
        return new User(int.Parse(id), name, name + "_" + Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(name + "pw"))));
    }

    protected string Post(string page, User user, params (string Name, string Value)[] fields)
    {
        // The user's token is always added as the log field, after any given fields.
        var form = fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value)).Append(new("log", user.Token));
        return Send(page, new FormUrlEncodedContent(form));
    }

    protected string Send(string page, HttpContent content)
    {
        // Every page lives under Wap/Space/, and any status other than 200 fails the test.
        var response = Site.Http.PostAsync("Wap/Space/" + page, content).Result;
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Parses the page only to prove it is well-formed XML, then returns it unchanged for further
    /// checks.
    /// </summary>
    protected static string Wml(string page)
    {
        // &nbsp; is declared by the WML DTD, which is not fetched here.
        XDocument.Load(XmlReader.Create(new StringReader(page.Replace("&nbsp;", "&#160;")), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }));
        return page;
    }

    protected static string NewAlbum(User user)
    {
        // The album row holds only its ID and owner.
        string id = Guid.NewGuid().ToString();
        Sql($"INSERT INTO PicCateg (ID, UserID) VALUES ('{id}', {user.Id})");
        return id;
    }
}
