/*
 * Shares the current drawing as a PNG with localized text plus a line built from the app
 * identifier. It grants coins at most once per shareHourInterval hours. ShareScreenshot writes the
 * drawing's bytes to a fixed file in persistent storage and starts DelayedShare, which waits for
 * the file, pays and stamps the reward if it is due, then opens the native share sheet. CaptureCr
 * does the same after the app regains focus, and runs when PermissionCallback receives "true". The
 * last share time lives in PlayerPrefs, so the cooldown survives restarts.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class ShareScreenButton : MonoBehaviour
{
    #region Consts
    const string screenshotName = "colourit.png";
    #endregion  
    #region Fields
    public LocIDs screenshotText;
    public string appStoreId;
    public GameObject shareRewardObject;

    private string screenShotPath = null;
    private string text = null;
    private bool ShareRewardReady
    {
        get
        {
            // Example: with the default interval of 2, a share at 10:00 makes the reward ready
            // again only after 12:00, since the comparison is strict.
            return LastShare.AddHours(shareHourInterval) < System.DateTime.Now;
        }
    }
    private static System.DateTime LastShare
    {
        get
        {
            // With no saved value, DateTime's minimum is used, so the first share is always
            // rewarded. The text is written and read in the invariant culture, so it reads back
            // whatever the device's language.
            return System.DateTime.Parse(PlayerPrefs.GetString("LastShare", new System.DateTime().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString("LastShare", value.ToString(CultureInfo.InvariantCulture));
        }
    }
    public float shareHourInterval = 2;
    #endregion

    private void OnEnable()
    {
        // Shows the reward marker on each enable once the cooldown has passed.
        shareRewardObject.SetActive(ShareRewardReady);
    }

    public void ShareScreenshot()
    {
        screenShotPath = Application.persistentDataPath + "/" + screenshotName;

        text = LocManager.instance.Get(screenshotText);
        text += " http://play.google.com/store/apps/details?id=" + Application.identifier;

        if (System.IO.File.Exists(screenShotPath))
        {
            System.IO.File.Delete(screenShotPath);
        }

        byte[] screenDataBytes = PNL_ColourIt.CurrentDrawing.GetImage();
        System.IO.File.WriteAllBytes(screenShotPath, screenDataBytes);

        StartCoroutine(DelayedShare(screenShotPath, text));

        UnityEngine.Analytics.Analytics.CustomEvent("ShareButton_Pressed_Success");
    }

    void PermissionCallback(string permissionWasGranted)
    {
        Debug.Log("Callback.permissionWasGranted = " + permissionWasGranted);

        if (permissionWasGranted == "true")
        {
            StartCoroutine(CaptureCr());
        }
        else
        {
            UnityEngine.Analytics.Analytics.CustomEvent("ShareButton_Pressed_Permission_Fail");
        }
    }

    IEnumerator CaptureCr()
    {
        while (!Application.isFocused)
        {
            yield return null;
        }

        if (System.IO.File.Exists(screenShotPath))
        {
            System.IO.File.Delete(screenShotPath);
        }

        byte[] screenDataBytes = PNL_ColourIt.CurrentDrawing.GetImage();
        System.IO.File.WriteAllBytes(screenShotPath, screenDataBytes);

        StartCoroutine(DelayedShare(screenShotPath, text));

        UnityEngine.Analytics.Analytics.CustomEvent("ShareButton_Pressed_Success");
    }

    IEnumerator DelayedShare(string screenShotPath, string text)
    {
        // Polls in real time, so it still runs with Time.timeScale at zero. Callers write the file
        // synchronously first, so the check normally passes at once.
        while (!System.IO.File.Exists(screenShotPath))
        {
            yield return new WaitForSecondsRealtime(0.05f);
        }

        // Coins are paid and the time is stamped before the share sheet opens, whatever the user
        // then does.
        if (ShareRewardReady)
        {
            DWTD4.Game.TotalCoins += 250;
            LastShare = System.DateTime.Now;
            shareRewardObject.SetActive(false);
        }
        NativeShare.Share(text, screenShotPath, "", "", "image/png", true, "");
    }
}
