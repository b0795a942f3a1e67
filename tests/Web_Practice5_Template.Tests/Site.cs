using System.Net;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Web_Practice5_Template.Tests;

// A person on the started site (SITE_URL): a browser with its cookies, getting pages and posting forms.
public class Site
{
    /// <summary>
    /// Each Site has its own cookie container, so each instance is a separate signed-in session.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(3),
    };

    public int UserId;

    public string Get(string path) => Read(client.GetAsync(path));

    // What every uploaded file holds: text that a server running it as a page would turn into 42.
    public const string Upload = "<%= 6 * 7 %>";

    // Posts a form of name, value pairs; a name starting with @ sends Upload as that field's file named
    // by its value, or, for "", the empty file part a browser sends when no file is chosen.
    public string Post(string path, params string[] fields)
    {
        var form = new MultipartFormDataContent();
        for (int i = 0; i < fields.Length; i += 2)
            if (fields[i].StartsWith('@'))
            {
                var file = new ByteArrayContent(fields[i + 1] == "" ? [] : System.Text.Encoding.UTF8.GetBytes(Upload));
                // The header is written by hand so the file name goes out exactly as given, even
                // when empty.
                file.Headers.Add("Content-Disposition", $"form-data; name=\"{fields[i][1..]}\"; filename=\"{fields[i + 1]}\"");
                form.Add(file);
            }
            else
                form.Add(new StringContent(fields[i + 1]), fields[i]);
        return Read(client.PostAsync(path, form));
    }

    /// <summary>
    /// Blocks on the request, and any non-success status throws, which fails the calling test.
    /// </summary>
    static string Read(Task<HttpResponseMessage> request)
    {
        var response = request.Result;
        response.EnsureSuccessStatusCode();
        return response.Content.ReadAsStringAsync().Result;
    }

    // Signs up a new user named name and signs in as that user.
    public static Site SignedIn(string name)
    {
        var site = new Site();
        site.Post("/Home/AddNewUser", "fname", name, "lname", "Khan", "email", name + "@ubl.test", "uname", name, "password", "pw");
        Assert.Contains(name + " Khan", site.Post("/Home/Login", "email", name + "@ubl.test", "password", "pw"));
        // UserId comes from the hidden Id field on ChangeMyInfo. int.Parse throws if that field is
        // absent.
        site.UserId = int.Parse(Regex.Match(site.Get("/Home/ChangeMyInfo"), "name=\"Id\" value=\"(\\d+)\"").Groups[1].Value);
        return site;
    }

    // The id in the link starting with link, on the line of the page that shows text.
    public static int Id(string page, string link, string text)
    {
        // The link may come before or after the text on one line, and group 1 or 2 holds the id
        // depending on which side matched. The link is used as a pattern, not escaped.
        var m = Regex.Match(page, $@"{link}(\d+)[^\n]*{Regex.Escape(text)}|{Regex.Escape(text)}[^\n]*{link}(\d+)");
        // No match leaves both groups empty, so int.Parse throws.
        return int.Parse(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
    }

    // The address of the first file in folder that page shows.
    public static string Picture(string page, string folder) => Regex.Match(page, $"/{folder}/[^\"]+").Value;

    // The rows of a table as the stand-in database stores them (SITE_DATA: the site's App_Data).
    public static string Stored(string table)
    {
        var file = Path.Combine(Environment.GetEnvironmentVariable("SITE_DATA") ?? "", table + ".xml");
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }
}
