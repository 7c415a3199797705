/*
 * Runs the menu scene against an HttpListener on a free loopback port. Tests register a canned
 * answer for each path with Serve. The listener's callback records every request and replies with
 * the answer registered for that path, or 404. Start builds a new Host on the test's data
 * directory, sets its web address only when online, loads LevelMenu and waits 0.2 s. Calling Start
 * again in one test keeps the data directory and the stored preferences, which the checks on what
 * is remembered depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's web services against a local server, the gift packages, the more-apps page and the volumes.</summary>
public class MenuServicesTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own directory, server and
    /// request log.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    readonly HttpListener server = new HttpListener();
    readonly string address;
    // Path -> status, headers and body of the answer; every request's path and body are kept.
    readonly Dictionary<string, Tuple<int, string, byte[]>> answers = new Dictionary<string, Tuple<int, string, byte[]>>();
    readonly List<string> requests = new List<string>();
    Host host;

    public MenuServicesTests()
    {
        // Port 0 lets the system choose a free port. The probe listener is stopped again so the
        // HttpListener can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        server.Prefixes.Add(address);
        server.Start();
        // Only one accept is pending at any time; Answer starts the next one.
        server.BeginGetContext(Answer, null);
    }

    void Answer(IAsyncResult result)
    {
        HttpListenerContext context;
        // After Dispose closes the server, EndGetContext throws. The callback then returns without
        // starting another accept.
        try { context = server.EndGetContext(result); } catch (Exception) { return; }
        // The next accept is started before this request is handled, so later requests are not
        // kept waiting.
        server.BeginGetContext(Answer, null);
        string path = context.Request.Url.AbsolutePath;
        // Entries are "path body". Callbacks run on thread-pool threads, so the list is locked;
        // Requests locks it the same way.
        lock (requests) requests.Add(path + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
        Tuple<int, string, byte[]> answer;
        if (!answers.TryGetValue(path, out answer)) answer = Tuple.Create(404, (string)null, new byte[0]);
        context.Response.StatusCode = answer.Item1;
        // A Location header is sent only when one was given, as with the 303 answers.
        if (answer.Item2 != null) context.Response.Headers["Location"] = answer.Item2;
        context.Response.OutputStream.Write(answer.Item3, 0, answer.Item3.Length);
        context.Response.Close();
    }

    public void Dispose() { server.Close(); }

    /// <summary>
    /// A later call for the same path replaces the earlier answer.
    /// </summary>
    void Serve(string path, int status, string body, string location = null) { answers[path] = Tuple.Create(status, location, Encoding.UTF8.GetBytes(body)); }
    void Serve(string path, byte[] body) { answers[path] = Tuple.Create(200, (string)null, body); }
    /// <summary>
    /// Matching the path followed by a space keeps /xp.png from also counting /xp2.png.
    /// </summary>
    int Requests(string path) { lock (requests) return requests.Count(r => r.StartsWith(path + " ")); }

    void Start(bool online = true)
    {
        host = new Host(data, true);
        // Offline, no web address is set, and the tests that use it expect no request at all.
        if (online) Host.Web(address);
        host.Start("LevelMenu");
        host.Execute("wait 0.2");
    }

    /// <summary>
    /// activeInHierarchy counts an object as hidden when any of its parents is inactive.
    /// </summary>
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
    static Animator Badge { get { return Host.Find("Canvas/CrossPromo/MoreApps").GetComponent<Animator>(); } }

    // A JPEG that holds only its start-of-frame segment (400 x 300).
    static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xC0, 0, 11, 8, 1, 44, 1, 144, 1, 1, 17, 0, 0xFF, 0xD9 };
    const string News = "[bucketaddress]https://bucket.example/news/[/bucketaddress][gameversion]4[/gameversion][releasedate]2026-12-01[/releasedate]";

    [Fact]
    public void GiftPackagesUnlockOnAFirstRunAndTheCeremonyPlaysAfterAnUpdate()
    {
        // A first run, offline, stores packages 2 and 3 and unlocks the Crane without any
        // ceremony.
        Start(false);
        Assert.Equal("|2|3|", PlayerPrefs.GetString("GIFT_PACKAGES_PPKEY"));
        Assert.False(Active("Canvas/GiftCeremony"));
        Assert.Contains(PartDatabase.Instance.GetPartsInCategory("Buildings"), p => p.partPrefabName == "Crane");

        // An upgrade key of 2 stands for an older version. The next start plays the ceremony, and
        // then the key becomes 3.
        PlayerPrefs.SetInt("OLD_VERSION_UPGRADE_KEY", 2);
        Start(false);
        Assert.True(Active("Canvas/GiftCeremony"));
        host.Execute("wait 3");
        Assert.False(Active("Canvas/GiftCeremony"));
        Assert.Equal(3, PlayerPrefs.GetInt("OLD_VERSION_UPGRADE_KEY"));
        // Offline the news check ends quietly.
        Assert.False(Active("Canvas/GiftIcon"));
    }

    [Fact]
    public void TheNewsCheckShowsTheAnnouncementOfANewerVersion()
    {
        Serve("/announcements_dev.php", 200, News);
        Serve("/news/4_se_android.jpg", Jpeg);
        Start();
        // The check posts the platform and language. The image path below is built from the
        // version 4 and those same two values.
        Assert.Contains("/announcements_dev.php platform=android&language=se", requests);
        Assert.True(Active("Canvas/GiftIcon"));
        host.Execute("click Canvas/GiftIcon");
        Sprite picture = Host.Find("Canvas/UpdateWindow/Window/Main/DownloadedImage").GetComponent<Image>().sprite;
        // The width comes from the JPEG's frame header.
        Assert.Equal(400, picture.texture.width);
        Assert.Contains("[OpenURL] https://www.microsoft.com/store/apps/", host.Printed("click Canvas/UpdateWindow/Upgrade"));
    }

    [Theory]
    [InlineData(500, News)]
    [InlineData(200, "[gameversion]4[/gameversion]")]
    [InlineData(200, "[bucketaddress]https://bucket.example/news/[/bucketaddress][gameversion]3[/gameversion][releasedate]2026-12-01[/releasedate]")]
    public void TheNewsCheckEndsQuietlyOnAnErrorAnOddAnswerOrNoNewerVersion(int status, string body)
    {
        Serve("/announcements_dev.php", status, body);
        Serve("/news/4_se_android.jpg", Jpeg);
        Start();
        Assert.False(Active("Canvas/GiftIcon"));
        // None of these answers ever leads to a request for the image.
        Assert.Equal(0, Requests("/news/4_se_android.jpg"));
    }

    [Fact]
    public void ACampaignShowsTheBadgeAndATapOpensItsPageWhoseMessagesAreHandled()
    {
        // The body is the campaign name, and it shows up in the page address and in the stored
        // preference.
        Serve("/fbutton", 200, "winter");
        Start();
        Assert.True(Active("Canvas/CrossPromo/MoreApps"));
        Assert.True(Badge.GetBool("NotificationActive"));

        Assert.Contains("[InAppBrowser] Zenvotia (https://xp.promo-service.example/?app=BC2_TrainSet_en&campaign=winter)", host.Printed("click Canvas/CrossPromo/MoreApps"));
        // Opening the page stores the campaign, and that turns the badge off.
        Assert.Equal("winter", PlayerPrefs.GetString("XP_Notification"));
        Assert.False(Badge.GetBool("NotificationActive"));

        Assert.Contains("js: SetNativeToTrue()", host.Printed("call InAppBrowserBridge InAppBrowserBridge SendJSMessage checknative"));
        Assert.Contains("[OpenURL] market://details?id=com.example.trains", host.Printed("call InAppBrowserBridge InAppBrowserBridge SendJSMessage google=com.example.trains"));

        // A campaign already seen shows no badge.
        Start();
        Assert.False(Badge.GetBool("NotificationActive"));
    }

    [Fact]
    public void AnotherIconIsDownloadedOnceAndThenTakenFromDisk()
    {
        // The 303's Location names the icon. It is cached in the data directory as
        // OverrideButtonXP.png.
        Serve("/fbutton", 303, "", "https://icons.example/xp.png");
        Serve("/xp.png", new Texture2D(64, 64).EncodeToPNG());
        Start();
        Image graphics = Host.Find("Canvas/CrossPromo/MoreApps").GetComponent<Image>();
        Assert.True(Active("Canvas/CrossPromo/MoreApps"));
        Assert.Equal(64, graphics.overrideSprite.texture.width);
        Assert.True(File.Exists(Path.Combine(data, "OverrideButtonXP.png")));

        Start();
        Assert.Equal(64, Host.Find("Canvas/CrossPromo/MoreApps").GetComponent<Image>().overrideSprite.texture.width);
        // The second start takes the icon from disk, so the count stays at 1.
        Assert.Equal(1, Requests("/xp.png"));

        // A new address, or a file that is gone, is downloaded again.
        Serve("/fbutton", 303, "", "https://icons.example/xp2.png");
        Serve("/xp2.png", new Texture2D(32, 32).EncodeToPNG());
        Start();
        Assert.Equal(32, Host.Find("Canvas/CrossPromo/MoreApps").GetComponent<Image>().overrideSprite.texture.width);
        File.Delete(Path.Combine(data, "OverrideButtonXP.png"));
        Start();
        Assert.True(Active("Canvas/CrossPromo/MoreApps"));
        // xp2.png is fetched once for the new address and again once its file has been deleted.
        Assert.Equal(2, Requests("/xp2.png"));
    }

    [Theory]
    [InlineData(204, true)]
    [InlineData(404, false)]
    public void TheServiceDecidesWhetherTheButtonShows(int status, bool shown)
    {
        // 204 shows the button and 404 hides it. With no campaign body, neither one sets the
        // badge.
        Serve("/fbutton", status, "");
        Start();
        Assert.Equal(shown, Active("Canvas/CrossPromo/MoreApps"));
        Assert.False(Badge.GetBool("NotificationActive"));
    }

    [Fact]
    public void WithNoNetworkTheButtonStaysHidden()
    {
        Serve("/fbutton", 204, "");
        Start(false);
        Assert.False(Active("Canvas/CrossPromo/MoreApps"));
        Assert.Empty(requests);
    }

    [Fact]
    public void TheStoredVolumesReachTheMixerAndTheOlderManagerPlaysThroughItsPool()
    {
        Start(false);
        // A click on the Music slider sets it to 0.5. That value is stored and sent to the mixer
        // as -6.0 dB.
        Assert.Contains("[Mixer] musicLevel -6.0 dB", host.Printed("click Canvas/Settings/Music"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MUSIC_LEVEL"));

        // The stored level reaches the mixer as the game starts again.
        host = new Host(data, true);
        Assert.Contains("[Mixer] musicLevel -6.0 dB", host.Printed("scene LevelMenu", "wait 0.2"));
        Assert.Equal(0.5f, Host.Find("Canvas/Settings/Music").GetComponent<Slider>().value);

        host.Execute("scene BuildScene");
        AudioClip star = Resources.Load<AudioClip>("Sound/SFX/GUI/star");
        // The sound is played through the older AudioManager. One of its child sources then holds
        // the clip at pitch 1.5.
        AudioManager.Instance.PlaySFXWithPitch(star, 1.5f);
        Assert.Contains(AudioManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.clip == star && s.pitch == 1.5f);
    }
}
