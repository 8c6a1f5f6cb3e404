/*
 * Static read-only version and build-time strings for the running build.
 */
using UnityEngine;
using System;

public static class CurrentBundleVersion
{
    public readonly static string Version = "1.2.1";
    public readonly static string BuildDate = "2020-04-24 18:22";
}
