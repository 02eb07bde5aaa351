namespace TLBar.Twitter {
    /// <summary>
    /// One of the signed-in user's lists, as GetLists reads it.
    /// </summary>
    public class TwitterLists
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Slug { get; set; }
        public string Mode { get; set; }
    }
}
