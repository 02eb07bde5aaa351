/*
 * Wraps a handful of calls to Twitter's version 1 REST API for a Windows Forms app. The calls
 * fetch the signed-in user, the home timeline, a list timeline and the user's lists, and post a
 * status. Before each request, the fetch and post methods make sure a signed Auth object exists.
 * That Auth is built lazily from access tokens saved in application settings, and if none are
 * saved, an interactive PIN authorization runs and stores new tokens. Responses are parsed with
 * DynamicJson into TwitterStatus and TwitterLists objects, and parse failures show an error dialog
 * and yield null. The signed-in user's details are cached until authorization changes.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Mirano.Twitter;
using System.Windows.Forms;
using Codeplex.Data;
using System.Net;

namespace TLBar.Twitter {
    public class TwitterApi
    {
        /// <summary>
        /// Application credentials passed to every Auth built here, both for the PIN flow in
        /// AuthSetting and for the signed requests built in CreateAuth.
        /// </summary>
        private const string CONSUMER_KEY    = "YOUR_CONSUMER_KEY";
        private const string CONSUMER_SECRET = "YOUR_CONSUMER_SECRET";

        /// <summary>
        /// Version 1 JSON endpoints, each passed to auth.Get or auth.Post together with a parameter
        /// dictionary.
        /// </summary>
        private static readonly string HOME_TIMELINE_URL     = "https://api.twitter.com/1/statuses/home_timeline.json";
        private static readonly string USER_LISTS_URL        = "https://api.twitter.com/1/lists.json";
        private static readonly string LISTS_STATUSES_URL    = "https://api.twitter.com/1/lists/statuses.json";
        private static readonly string VERIFY_CREDENTIALS_URL = "https://api.twitter.com/1/account/verify_credentials.json";
        private static readonly string STATUSES_UPDATE_URL   = "https://api.twitter.com/1/statuses/update.json";

        /// <summary>
        /// Null until a public call needs it; created by CreateAuth and set back to null by
        /// AuthSetting, so the next call rebuilds it from the newly saved tokens.
        /// </summary>
        private Auth auth;
        /// <summary>
        /// Cache for GetAuthUserStatus; set to null whenever a new Auth is built or authorization
        /// is redone, so it matches the current tokens.
        /// </summary>
        private TwitterStatus.UserStatus authUserStatus;
        
        /// <summary>
        /// Returns the signed-in account, calling verify_credentials only when nothing is cached.
        /// Returns null if authorization is declined or fails, if the request throws, or if the
        /// response can't be parsed; only the parse case shows a dialog.
        /// </summary>
        public TwitterStatus.UserStatus GetAuthUserStatus() {
            if ( authUserStatus != null )
                return authUserStatus;
            
            // Lazy creation may open the PIN dialog when no token is saved; the second null check
            // covers the user cancelling or authorization failing.
            if ( auth == null )
                auth = CreateAuth();

            if ( auth == null )
                return null;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // verify_credentials needs no parameters, so an empty dictionary is sent.
                string result = auth.Get( VERIFY_CREDENTIALS_URL, parameters );

                dynamic json;

                try
                {
                    json = DynamicJson.Parse( result );

                    // The cache is filled before the image call, so if that call throws, the catch
                    // returns null but later calls still return the cached user.
                    authUserStatus = new TwitterStatus.UserStatus() {
                         ID = json.id_str,
                         Name = json.name,
                         Screen_name = json.screen_name,
                         ProfileImageUrl = json.profile_image_url,
                    };

                    CommonGraphics.readProfileImage( authUserStatus.ProfileImageUrl );
                    
                    return authUserStatus;
                }
                catch ( System.Exception e )
                {
                    // The message carries the raw response and the full stack trace, so a
                    // malformed or error response can be read in the dialog.
                    var ErrMsg = System.Environment.NewLine + e.Message + System.Environment.NewLine + result + System.Environment.NewLine + e.ToString();
                    MessageBox.Show( ErrMsg, "例外発生 - GetAuthUserStatus - Parse", MessageBoxButtons.OK, MessageBoxIcon.Error );

                    return null;
                }
            }
            catch
            {
                // Failures of the request itself land here and return null with no dialog.
                return null;
            }
        }

        /// <summary>
        /// since_id, when not empty, asks only for tweets newer than that ID; the empty default
        /// leaves it out. A failure inside auth.Get is not caught here and reaches the caller; only
        /// parse failures become a dialog and null.
        /// </summary>
        public IList<TwitterStatus> GetHomeTimeline( int count, string since_id = "" ) {
            if ( auth == null )
                auth = CreateAuth();

            if ( auth == null )
                return null;
 
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The count is sent as a decimal string, so 20 becomes "20".
            parameters.Add( "count", count.ToString() );

            if ( since_id != "" )
                parameters.Add( "since_id", since_id );

            string result = auth.Get( HOME_TIMELINE_URL, parameters );

            // The timeline text can carry the entity for character 11 (vertical tab), a control
            // character that may not be valid in JSON; it is removed before parsing, here and in
            // the list timeline below.
            result = result.Replace( "&#11;", "" );

            dynamic json;

            try
            {
                json = DynamicJson.Parse( result );

                var ret = new List<TwitterStatus>();

                // The response is a JSON array of tweets, and one TwitterStatus is added per
                // element in response order.
                foreach ( var data in json )
                {
                    // created_at is parsed as weekday, month name, day, time, numeric offset and
                    // year with invariant culture, so English names parse under any system locale;
                    // because an offset is present, ParseExact returns the time converted to
                    // local. Text is HTML-decoded so that entities such as &amp; become plain
                    // characters. RetweetedStatus is filled from the nested retweeted_status
                    // object only when that key exists, and is null otherwise.
                    ret.Add( new TwitterStatus() {
                        TweetedStatus = new TwitterStatus.TweetStatus() {
                            ID = data.id_str,
                            Created_at = System.DateTime.ParseExact( data.created_at, "ddd MMM dd HH:mm:ss K yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                            Source = data.source,
                            Text = System.Net.WebUtility.HtmlDecode( data.text ),
                            User = new TwitterStatus.UserStatus() {
                                ID = data.user.id_str,
                                Name = data.user.name,
                                Screen_name = data.user.screen_name,
                                ProfileImageUrl = data.user.profile_image_url
                            }
                        },
                        RetweetedStatus = ( data.IsDefined( "retweeted_status" ) != false ) ? new TwitterStatus.TweetStatus() {
                            ID = data.retweeted_status.id_str,
                            Created_at = System.DateTime.ParseExact( data.retweeted_status.created_at, "ddd MMM dd HH:mm:ss K yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                            Source = data.retweeted_status.source,
                            Text = System.Net.WebUtility.HtmlDecode( data.retweeted_status.text ),
                            User = new TwitterStatus.UserStatus() {
                                ID = data.retweeted_status.user.id_str,
                                Name = data.retweeted_status.user.name,
                                Screen_name = data.retweeted_status.user.screen_name,
                                ProfileImageUrl = data.retweeted_status.user.profile_image_url
                            }
                        } : null
                    } );
                }

                return ret;
            }
            catch ( System.Exception e )
            {
                var ErrMsg = System.Environment.NewLine + e.Message + System.Environment.NewLine + result + System.Environment.NewLine + e.ToString();
                MessageBox.Show( ErrMsg, "例外発生 - GetHomeTimeline - Parse", MessageBoxButtons.OK, MessageBoxIcon.Error );

                return null;
            }
        }

        /// <summary>
        /// Same parsing as GetHomeTimeline, applied to one list's tweets, with list_id sent as
        /// given. A failure inside auth.Get likewise reaches the caller.
        /// </summary>
        public IList<TwitterStatus> GetListStatuses( string list_id, int count, string since_id = "" ) {
            if ( auth == null )
                auth = CreateAuth();

            if ( auth == null )
                return null;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add( "list_id", list_id );
            parameters.Add( "count", count.ToString() );

            if ( since_id != "" )
                parameters.Add( "since_id", since_id );

            string result = auth.Get( LISTS_STATUSES_URL, parameters );

            result = result.Replace( "&#11;", "" );

            dynamic json;

            try
            {
                json = DynamicJson.Parse( result );

                var ret = new List<TwitterStatus>();

                foreach ( var data in json )
                {
                    ret.Add( new TwitterStatus() {
                        TweetedStatus = new TwitterStatus.TweetStatus() {
                            ID = data.id_str,
                            Created_at = System.DateTime.ParseExact( data.created_at, "ddd MMM dd HH:mm:ss K yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo ),
                            Source = data.source,
                            Text = System.Net.WebUtility.HtmlDecode( data.text ),
                            User = new TwitterStatus.UserStatus() {
                                ID = data.user.id_str,
                                Name = data.user.name,
                                Screen_name = data.user.screen_name,
                                ProfileImageUrl = data.user.profile_image_url
                            }
                        },
                        RetweetedStatus = ( data.IsDefined( "retweeted_status" ) != false ) ? new TwitterStatus.TweetStatus() {
                            ID = data.retweeted_status.id_str,
                            Created_at = System.DateTime.ParseExact( data.retweeted_status.created_at, "ddd MMM dd HH:mm:ss K yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo ),
                            Source = data.retweeted_status.source,
                            Text = System.Net.WebUtility.HtmlDecode( data.retweeted_status.text ),
                            User = new TwitterStatus.UserStatus() {
                                ID = data.retweeted_status.user.id_str,
                                Name = data.retweeted_status.user.name,
                                Screen_name = data.retweeted_status.user.screen_name,
                                ProfileImageUrl = data.retweeted_status.user.profile_image_url
                            }
                        } : null
                    } );
                }

                return ret;
            }
            catch ( System.Exception e )
            {
                var ErrMsg = System.Environment.NewLine + e.Message + System.Environment.NewLine + result + System.Environment.NewLine + e.ToString();
                MessageBox.Show( ErrMsg, "例外発生 - GetListStatuses - Parse", MessageBoxButtons.OK, MessageBoxIcon.Error );
                
                return null;
            }
        }
    
        /// <summary>
        /// Returns the user's lists, or null on any failure; only parse failures show a dialog.
        /// </summary>
        public IList<TwitterLists> GetLists() {
            if ( auth == null )
                auth = CreateAuth();

            if ( auth == null )
                return null;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                string result = auth.Get( USER_LISTS_URL, parameters );

                dynamic json;

                try
                {
                    json = DynamicJson.Parse( result );

                    var ret = new List<TwitterLists>();

                    // This response is an object whose lists member holds the array, unlike the
                    // bare arrays returned by the timeline calls.
                    foreach ( var data in json.lists )
                    {
                        ret.Add(
                            new TwitterLists() {
                                ID = data.id_str,
                                Name = data.name,
                                FullName = data.full_name,
                                Slug = data.slug,
                                Mode = data.mode
                            }
                        );
                    }

                    return ret;
                }
                catch ( System.Exception e )
                {
                    var ErrMsg = System.Environment.NewLine + e.Message + System.Environment.NewLine + result + System.Environment.NewLine + e.ToString();
                    MessageBox.Show( ErrMsg, "例外発生 - GetLists - Parse", MessageBoxButtons.OK, MessageBoxIcon.Error );

                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Posts a status and returns false only when no Auth can be obtained. The response of
        /// auth.Post isn't read, so true means Post returned without throwing; an exception from
        /// Post reaches the caller.
        /// </summary>
        public bool Update( string status ) {
            if ( auth == null )
                auth = CreateAuth();

            if ( auth == null )
                return false; 

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Only this value is encoded with auth.UrlEncode before being added; the timeline
            // calls pass their parameters unencoded.
            parameters.Add( "status", auth.UrlEncode( status ) );

            // データを送信し、その応答を受け取る
            auth.Post( STATUSES_UPDATE_URL, parameters );

            return true;
        }

        /// <summary>
        /// Runs the interactive PIN authorization: it gets a request token, shows the authorize URL
        /// in OAuthForm2, exchanges the typed PIN for an access token and saves the tokens to
        /// settings. Returns false if a token request throws WebException or the dialog is not
        /// closed with OK.
        /// </summary>
        public bool AuthSetting()
        {
            // A local Auth built from the application credentials alone; it shadows the field,
            // which is why the field is written as this.auth below.
            Auth auth = new Auth( CONSUMER_KEY, CONSUMER_SECRET );

            try
            {
                auth.GetRequestToken();
            }
            catch ( WebException e )
            {
                var ErrMsg = "Twitterの認証に失敗しました。もう一度、認証を行って下さい。";
                ErrMsg += System.Environment.NewLine + e.Message;
                MessageBox.Show( ErrMsg, "認証失敗", MessageBoxButtons.OK, MessageBoxIcon.Error );
                
                return false;
            }

            bool isAuthorized = false;

            // The loop ends either on success or by returning false, so the dialog is shown once
            // per call.
            while ( !isAuthorized )
            {
                string pin = "";

                using ( OAuthForm2 OAuthDialog = new OAuthForm2() )
                {
                    OAuthDialog.AuthorizeUrl_Text = auth.GetAuthorizeUrl();

                    if ( OAuthDialog.ShowDialog() != DialogResult.OK ) {
                        OAuthDialog.Dispose();
                        return false;
                    }

                    // If the dialog leaves Pin_Text null, the empty pin is sent and the token
                    // exchange decides the outcome.
                    if ( OAuthDialog.Pin_Text != null ) {
                        pin = OAuthDialog.Pin_Text;
                    }
                }

                try
                {
                    auth.GetAccessToken( pin );
                    isAuthorized = true;
                }
                catch ( WebException e )
                {
                    var ErrMsg = "Twitterの認証に失敗しました。もう一度、認証を行って下さい。";
                    ErrMsg += System.Environment.NewLine + e.Message;
                    MessageBox.Show( ErrMsg, "認証失敗", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    
                    return false;
                }
            }

            // These four keys are the ones CreateAuth reads back, so the names must match there.
            TLBar.Properties.Settings Settings = TLBar.Properties.Settings.Default;
            Settings[ "AccessToken" ] =  auth.AccessToken;
            Settings[ "AccessTokenSecret" ] =  auth.AccessTokenSecret;
            Settings[ "UserId" ] =  auth.UserId;
            Settings[ "ScreenName" ] =  auth.ScreenName;

            Settings.Save();

            // Both caches are cleared so that the next public call builds a fresh Auth from the
            // saved tokens and fetches the user again. When this runs from CreateAuth, that method
            // builds the new Auth right afterwards.
            this.auth = null;

            this.authUserStatus = null;

            return true;
        }

        /// <summary>
        /// Builds the signed Auth from saved settings, running AuthSetting first if no access token
        /// is stored. Returns null when that authorization returns false.
        /// </summary>
        private Auth CreateAuth()
        {
            TLBar.Properties.Settings Settings = TLBar.Properties.Settings.Default;

            // A missing access token starts the PIN flow; AuthSetting saves new keys to these same
            // settings, so they are read below after it.
            if ( ( string.IsNullOrEmpty( (string)Settings[ "AccessToken" ] ) )
                    && ( !this.AuthSetting() ) )
                return null;

            var auth = new Auth( CONSUMER_KEY, CONSUMER_SECRET, ( string )Settings[ "AccessToken" ], ( string )Settings[ "AccessTokenSecret" ], ( string )Settings[ "UserId" ], ( string )Settings[ "ScreenName" ] );

            // A new Auth may belong to a different account, so the cached user is dropped.
            this.authUserStatus = null;

            return auth;
        }
    }
}
