/// <summary>
/// One video's details as read from the video service: title, duration, thumbnail address, id
/// and counts, all as the text the service sends. The description is passed in but not kept,
/// since nothing shows it.
/// </summary>
public class vData
{
    public string title;
    public string duration;
    public string thumbnail;
    public string id;
    public string views;
    public string likes;
    public string dislikes;
    public string favorites;
    public string comments;

    public vData(string title, string duration, string thumbnail, string id, string description, string views, string likes, string dislikes, string favorites, string comments)
    {
        this.title = title;
        this.duration = duration;
        this.thumbnail = thumbnail;
        this.id = id;
        this.views = views;
        this.likes = likes;
        this.dislikes = dislikes;
        this.favorites = favorites;
        this.comments = comments;
    }
}
