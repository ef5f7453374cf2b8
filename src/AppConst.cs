using UnityEngine;
using Galrinex.VrPlayer.Model;

/// <summary>
/// State shared between pages and scenes: the chosen video and hall, the last tab and page of each
/// list (pages count from 1), and the player's progress flags.
/// </summary>
public static class AppConst
{
    public static VideoData selectedVideoData = null;
    public static StatisticsModel statisticsData = null;
    public static SingleCinemaHallData singleCinemaHallData = null;

    public static string HallURL = "https://api.example/v1";
    public static Vector2 defaultResolution = new Vector2(1920, 1080);

    public static int homeToggleIndex = 0;
    public static int myToggleIndex = 0;

    public static string panoID = null;
    public static string panoChildID = null;
    public static string threeID = null;

    public static int panoPageNumber = 1;
    public static int panoPageListNumber = 1;
    public static int threePageNumber = 1;
    public static int threePageListNumber = 1;
    public static int BrandNumber = 1;
    public static int BrandListNumber = 1;
    public static int SpePageNumber = 1;
    public static int SpePageListNumber = 1;
    public static int SubPageNumber = 1;
    public static int SubPageListNumber = 1;

    public static bool isAdsFinish = false;
    public static float currentTimeMs = 0;
    public static bool isPause = false;
}
