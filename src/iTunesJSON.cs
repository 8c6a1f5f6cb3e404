/*
 * Defines serializable classes that mirror a JSON lookup response: a result count plus an array of
 * result records describing app listings. They carry no logic. A serializer maps JSON keys onto
 * fields by exact name, so renaming or retyping any field changes which values are filled.
 */
using System;

[Serializable]
public class iTunesJSON
{
    [Serializable]
    public class Rootobject
    {
        /// <summary>
        /// Number of entries the response reports, which is expected to match the length of
        /// results.
        /// </summary>
        public int resultCount;
        public Result[] results;
    }

    [Serializable]
    public class Result
    {
        /// <summary>
        /// Typed as object because the payload's element shape is not modelled here.
        /// </summary>
        public object[] appletvScreenshotUrls;
        public string artworkUrl60;
        public string artworkUrl512;
        public string artworkUrl100;
        public string artistViewUrl;
        public bool isGameCenterEnabled;
        public string[] screenshotUrls;
        public string[] ipadScreenshotUrls;
        public string kind;
        public string[] features;
        public string[] supportedDevices;
        public object[] advisories;
        public float averageUserRatingForCurrentVersion;
        public string trackCensoredName;
        public string[] languageCodesISO2A;
        /// <summary>
        /// The size is held as a string rather than a number, so callers must parse it before doing
        /// arithmetic.
        /// </summary>
        public string fileSizeBytes;
        public string sellerUrl;
        public string contentAdvisoryRating;
        public int userRatingCountForCurrentVersion;
        public string trackViewUrl;
        public string trackContentRating;
        public bool isVppDeviceBasedLicensingEnabled;
        public int primaryGenreId;
        /// <summary>
        /// The date fields need a serializer that converts date strings into DateTime.
        /// </summary>
        public DateTime releaseDate;
        public string primaryGenreName;
        public string sellerName;
        public string[] genreIds;
        public string formattedPrice;
        public string currency;
        public string wrapperType;
        public string version;
        public int artistId;
        public string artistName;
        public string[] genres;
        public float price;
        public string description;
        public string bundleId;
        public int trackId;
        public string trackName;
        public string minimumOsVersion;
        public DateTime currentVersionReleaseDate;
        public string releaseNotes;
        public float averageUserRating;
        public int userRatingCount;
    }
}
