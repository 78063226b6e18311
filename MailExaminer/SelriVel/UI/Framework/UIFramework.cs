namespace SelriVel.UI.Framework
{
    /// <summary>
    /// One search hit to highlight in a preview; the host makes them and gives them back to its own highlighter.
    /// </summary>
    public class HighlightTokens
    {
    }

    /// <summary>
    /// What is known of one IP address of a mail's route.
    /// </summary>
    public class IPDetails
    {
        public string IP { get; set; }
        public string HostName { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// The language the previews show their texts in ("en" and so on); empty for the default.
    /// </summary>
    public static class ResourceMapper
    {
        public static string SelectedLanguage { get; set; }
    }
}
