using System.Text.RegularExpressions;

namespace TLBar.Twitter {
    /// <summary>
    /// One post of a timeline. For a retweet, TweetedStatus is the retweet itself (its user is the
    /// retweeter) and RetweetedStatus is the original post; otherwise RetweetedStatus is null.
    /// </summary>
    public class TwitterStatus
    {
        public TweetStatus TweetedStatus { get; set; }
        public TweetStatus RetweetedStatus { get; set; }

        public class TweetStatus
        {
            public string ID { get; set; }
            public System.DateTime Created_at { get; set; }
            /// <summary>
            /// Twitter's HTML anchor naming the client, such as &lt;a href="..."&gt;Client&lt;/a&gt;.
            /// </summary>
            public string Source { get; set; }
            public string Text { get; set; }
            public UserStatus User { get; set; }

            /// <summary>
            /// The client's name: the text of Source without its tags.
            /// </summary>
            public string Via {
                get { return new Regex( "<.*?>", RegexOptions.Singleline ).Replace( Source ?? "", "" ); }
            }
        }

        public class UserStatus
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Screen_name { get; set; }
            public string ProfileImageUrl { get; set; }
        }
    }
}
