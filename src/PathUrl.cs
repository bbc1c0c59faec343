// The follow page, on the same site as the card picture.
public static class PathUrl
{
    public const string GzUrl = "http://www.cardshop.example/follow.html";
}
