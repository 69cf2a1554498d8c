/*
 * Player profile shared between host and guests: identity, bot flag, display name, and appearance
 * indices with a color stored as an int through ToInt24. NewOrStoredUser builds a default user,
 * copies the appearance saved in PlayerPrefs if there is one, and otherwise lets the skins object
 * pick a random look. Store writes the user back as JSON under a single key. SetRandomName
 * assembles a name from the syllable table.
 */
using UnityEngine;

namespace CannonBlasters.Data
{
    /// <summary>
    /// Class that represents sharedData between host and guest.
    /// </summary>

    public class User : IJSONable<User>
    {
        /// <summary>
        /// PlayerPrefs key under which Store saves, and NewOrStoredUser reads, the JSON profile.
        /// </summary>
        const string _userInfoKey = "USER_INFO";

        public string playerId;
        public bool isBot = false;

        public string name = string.Empty;
        public string description = string.Empty;
        public int color = new Color32(80, 48, 80, 255).ToInt24();
        public int head = 1;
        public int headGear = 1;
        public int boot = 1;
        public int shoulder = 1;
        public int waist = 1;
        public int beard = 1;
        public int arm = 1;

        /// <summary>
        /// Logs the default color after converting it with ToInt24 and back through ToColor24 and
        /// ToColor32, next to plain red, so the conversions can be compared in the console.
        /// </summary>
        public User()
        {
            //Validate the coloring algorithm
            Debug.LogFormat(
                "{0} {1} {2}",
                new Color32(80, 48, 80, 255).ToInt24().ToColor24(),
                new Color32(80, 48, 80, 255).ToInt24().ToColor32(),
                new Color32(255, 0, 0, 255));

        }

        public User(string name)
            :this()
        {
            this.name = name;
        }

        public User(string name, string playerId)
            :this(name)
        {
            this.playerId = playerId;
        }

        static string[] syllables = new string[] {
            "o",
            "odin",
            "oll",
            "net",
            "ygg",
            "dra",
            "sil",
            "yn",
            "gvi",
            "ase",
            "ir",
            "mi",
            "fre",
            "fra",
            "frey",
            "la",
            "iv",
            "lop",
            "hra",
            "sir",
            "mo",
            "di",
            "hogg",
            "heim",
            "njoe",
            "njo",
            "ord",
            "nif",
            "flas",
            "fhel",
            "vell",
            "vall",
            "man",
            "ma",
            "lo",
            "ki",
            "niu",
            "orns"
        };

        public void SetRandomName()
        {

            name = string.Empty;
            // The bound is drawn anew at every check. Checks at i = 0 and i = 1 always pass and i
            // = 4 never does, so a name gets two to four syllables.
            for (int i = 0; i < Random.Range(2, 5); i++)
            {
                name += syllables.PickElement();
            }
        }

        /// <summary>
        /// Copies only the name, the description and the appearance indices; playerId, isBot and
        /// color keep their current values.
        /// </summary>
        public void CopySettings(User fromUser)
        {
            name = fromUser.name;
            description = fromUser.description;
            head = fromUser.head;
            headGear = fromUser.headGear;
            boot = fromUser.boot;
            shoulder = fromUser.shoulder;
            waist = fromUser.waist;
            beard = fromUser.beard;
            arm = fromUser.arm;

        }

        /// <summary>
        /// Starts from a default user, so a stored profile restores name and appearance but not
        /// playerId or color. If decoding throws, the error is logged and the defaults are kept.
        /// The skins object is used only when nothing is stored.
        /// </summary>
        public static User NewOrStoredUser(GiantSkins skins = null)
        {
            var rval = new User();

            if(HasStoredUserData()) {
                try {
                    var storedUser = PlayerPrefs.GetString(_userInfoKey).FromJSON<User>();
                    if(storedUser != null)
                        rval.CopySettings(storedUser);
                } catch (System.Exception e) {
                    Debug.LogErrorFormat("Error {0} while trying to restore saved userdata", e);
                }
            }
            else if (skins != null)
                skins.SetRandomSkin(rval);

            return rval;
        }

        public static bool HasStoredUserData()
        {
            return PlayerPrefs.HasKey(_userInfoKey);
        }

        public void Store()
        {
            var userData = this.ToJSON();
            PlayerPrefs.SetString(_userInfoKey, userData);
            // PlayerPrefs.Save writes to disk at once instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Validates this user for being the player on the sender
        /// Should be called before sending the object over the wire.
        /// </summary>
        public void ValidatePlayerUser()
        {
            if (isBot)
                isBot = false;
        }

    }
}
