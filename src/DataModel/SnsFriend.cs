/*
 * Holds one social-network friend: the identifier, name, square picture, app-user flag and network
 * type are fixed at construction, while game-friend status and profile stay settable for later
 * code.
 */
using Sisters;

namespace DataModel {
    public class SnsFriend {
        public SnsFriend(string uid, string name, string pic_square, bool is_app_user, SnsType snsType) {
            this.UID = uid;
            this.Name = name;
            this.PicSquare = pic_square;
            this.IsAppUser = is_app_user;
            this.SnsType = snsType;
            // Every new entry starts as not a game friend and has no profile attached.
            this.IsGameFriend = false;
            this.Profile = null;
        }

        public string UID { get; private set; }

        public string Name { get; private set; }

        public string PicSquare { get; private set; }

        public bool IsAppUser { get; private set; }

        public bool IsGameFriend { get; set; }

        public SnsType SnsType { get; private set; }

        public OtherPerson Profile { get; set; }
    }
}
