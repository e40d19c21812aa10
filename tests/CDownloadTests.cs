// Images and data downloaded from the gateway, saved under persistentDataPath and read back while young.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CDownloadTests : CAppTest
{
    readonly string m_strImages;

    public CDownloadTests()
    {
        vRun("wait 0.1");
        // Images come from the gateway's server: the "/mobilegateway/" segment of its URL is
        // swapped for "/img/", so ".../mobilegateway/" becomes ".../img/".
        m_strImages = CHost.Gateway.Url.Replace("/mobilegateway/", "/img/");
    }

    // Errors reach the test through the log (callbacks run inside the frame loop).
    static void vFail(string p_strError)
    {
        // Each failure is logged with the prefix "download failed", which Dispose looks for.
        Debug.LogError("download failed: " + p_strError);
    }

    public override void Dispose()
    {
        try
        {
            // Checked in Dispose so every test fails on any download error, even one reported
            // after its own asserts; the finally still runs base.Dispose (engine reset, temp
            // folder removed) when this throws.
            Assert.False(fLogged("download failed"));
        }
        finally
        {
            base.Dispose();
        }
    }

    // Downloads (or reads from the cache) and returns the image, after stepping frames until it arrives.
    static Texture2D Image(string p_strURL, float p_rMaxAgeDays)
    {
        Texture2D t_Image = null;
        // The product name picks the folder the file is saved in, with spaces turned to
        // underscores as the first test's path shows; p_rMaxAgeDays sets how old a saved copy may
        // be and still be read back.
        CNetworkManager.vDownloadAndSaveImageFromURL(p_strURL, delegate(Texture2D p_Image) { t_Image = p_Image; }, vFail, "Trailblazer Laptop X2", p_rMaxAgeDays);
        vWaitUntil(delegate { return t_Image != null; });
        return t_Image;
    }

    [Fact]
    public void ImageIsSavedInTheProductFolderAndReadBackWhileYoung()
    {
        string t_strFile = Path.Combine(Application.persistentDataPath, "Trailblazer_Laptop_X2", "bg_hardware.png");
        Assert.True(Image(m_strImages + "bg_hardware.png", 3.5f).width > 0);
        // The saved file holds exactly the bytes of CBlankPng.aBytes, which the gateway serves for
        // this image.
        Assert.Equal(CBlankPng.aBytes, File.ReadAllBytes(t_strFile));

        // Backdating by one day tells a cache read from a download. With 3.5 days allowed, the
        // 1-day-old file is read back and its write time stays. With 0.5 days it is too old, so it
        // is fetched and written again, more than 23 hours after the backdated time.
        DateTime t_dtOld = DateTime.UtcNow.AddDays(-1);
        File.SetLastWriteTimeUtc(t_strFile, t_dtOld);
        Image(m_strImages + "bg_hardware.png", 3.5f);
        Assert.Equal(t_dtOld, File.GetLastWriteTimeUtc(t_strFile));

        Image(m_strImages + "bg_hardware.png", 0.5f);
        Assert.True(File.GetLastWriteTimeUtc(t_strFile) > t_dtOld.AddHours(23));
    }

    [Fact]
    public void ImageWithoutExtensionOrServerIsRefused()
    {
        string t_strError = null;
        // The refusal is synchronous: the error is set before the call returns, with no frames
        // stepped and no success callback given.
        CNetworkManager.vDownloadAndSaveImageFromURL(m_strImages + "noext", null, delegate(string p_strError) { t_strError = p_strError; });
        Assert.Equal("Invalid filename: \"noext\"", t_strError);

        t_strError = null;
        // Nothing is expected to answer on port 1 of the loopback address, so the request fails;
        // the wait allows 25 seconds of game time for the error.
        CNetworkManager.vDownloadAndSaveImageFromURL("http://127.0.0.1:1/img/x.png", delegate { vFail("no server"); }, delegate(string p_strError) { t_strError = p_strError; });
        vWaitUntil(delegate { return t_strError != null; }, 25f);
        // The failure is also logged by the download-and-save path, and no x.png is left in
        // persistentDataPath.
        Assert.True(fLogged("vDownloadAndSaveDataFromURL() -> ERROR"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "x.png")));
    }

    [Fact]
    public void DataIsDownloadedOrSavedAndReadBack()
    {
        WWW t_Data = null;
        // vDownloadDataFromURL hands back the WWW without saving anything.
        CNetworkManager.vDownloadDataFromURL(m_strImages + "a.png", delegate(WWW p_Data) { t_Data = p_Data; }, vFail);
        vWaitUntil(delegate { return t_Data != null; });
        Assert.Equal(CBlankPng.aBytes, t_Data.bytes);

        string t_strFile = Path.Combine(Application.persistentDataPath, "Data", "b.png");
        for (int i = 0; i < 2; ++i)
        {
            t_Data = null;
            CNetworkManager.vDownloadAndSaveDataFromURL(m_strImages + "b.png", delegate(WWW p_Data) { t_Data = p_Data; }, vFail, "Data");
            vWaitUntil(delegate { return t_Data != null; });
            Assert.Equal(CBlankPng.aBytes, t_Data.bytes);
            Assert.Equal(i == 0 ? m_strImages + "b.png" : "file://" + t_strFile, t_Data.url);
        }
    }
}
