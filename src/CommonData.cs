/*
 * Process-wide store for the scrolling texts, the tweet list and the profile image cache. The
 * private constructor and the static readonly instance make Instance the only object, created
 * once. The properties hand out the same collection objects, so every caller mutates one shared
 * state and no locking is done here.
 */
using System.Collections.Generic;
using System.Collections;
using TLBar.Twitter;

namespace TLBar
{
    public sealed class CommonData
    {
        #region フィールド
        List<FloatingText> _floatingTexts = new List<FloatingText>();
        List<Tweet> _tweetList = new List<Tweet>();
        /// <summary>
        /// Hashtable is untyped, so keys and values come back as object and need casts.
        /// </summary>
        Hashtable _userProfileImages = new Hashtable();
        #endregion


        #region クラス構築
        /// <summary>
        /// クラス構造
        /// </summary>
        CommonData() { }

        /// <summary>
        /// シングルトン実装
        /// </summary>
        static readonly CommonData instance = new CommonData();

        /// <summary>
        /// インスタンス参照
        /// </summary>
        public static CommonData Instance
        {
            get { return instance; }
        }
        #endregion

        #region プロパティ
        public List<FloatingText> FloatingTexts
        {
            get { return _floatingTexts; }
        }
        public List<Tweet> TweetList
        {
            get { return _tweetList; }
        }
        /// <summary>
        /// Auto-property with no backing logic; it starts false.
        /// </summary>
        public bool IsTweetListRenewToTweetListForm { get; set; }
        public Hashtable UserProfileImages
        {
            get { return _userProfileImages; }
        }
        #endregion
    }



    /// <summary>
    /// Tweet is a struct, so an element read from a List&lt;Tweet&gt; is a copy; changing a field
    /// only sticks after writing the element back.
    /// </summary>
    public struct Tweet
    {
        public bool NotYetRead;
        public bool CanErase;
        public TwitterStatus Status;
    }
}
