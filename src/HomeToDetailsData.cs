/*
 * Plain holder of one video's details: identifiers, text fields, an image URL and texture, a
 * number, tags and a recommendation flag.
 */
using UnityEngine;
public class HomeToDetailsData
{
    public string videoId;
    public string vSetId;
    public string title;
    public Texture2D videoImg;
    public string info;
    public string director;
    public string actors;
    public string imgURL;
    public string time;
    public int number;
    public Galrinex.VrPlayer.Model.Tag[] tags;
    public bool isRecommend;
}
