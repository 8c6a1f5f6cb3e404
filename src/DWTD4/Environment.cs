namespace DWTD4
{
    /// <summary>
    /// A level's setting; colour and art arrays per environment follow this order.
    /// </summary>
    public enum Environment
    {
        Metro,
        Outdoor,
        Construction,
        Medieval,
        Space,
        Winter,
    }
}
