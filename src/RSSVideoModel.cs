/*
 * Serializable record of one video entry; OpenURL builds the YouTube watch page address from
 * videoId alone.
 */
using System;

[Serializable]
public class RSSVideoModel
{
    public string videoId;
    public string publishedAt;
    public string videoTitle;
    public string channelTitle;
    public string thumbnail;
    public DateTime publishedAtDateTime;

    public RSSVideoModel()
    {
    }
    
    public string OpenURL => $"https://www.youtube.com/watch?v={videoId}";
}
