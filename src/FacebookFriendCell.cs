/*
 * Fills one row of the Facebook friend list. Friends who use the app get the hero icon, in-game
 * name, level, a loaded thumbnail and a clickable panel; other friends get only the Facebook icon
 * and their Facebook name. A click opens the profile of the friend's in-game account.
 */
using UnityEngine;
using DataModel;
using Sisters;

public class FacebookFriendCell : MonoBehaviour {
  [SerializeField] private UISprite heroIcon;
  [SerializeField] private UISprite facebookIcon;
  [SerializeField] private UILabel nameLabel;
  [SerializeField] private UILabel facebookNameLabel;
  [SerializeField] private UILabel lvLabel;
  [SerializeField] private GameObject nameArea;
  [SerializeField] private UIButtonAOE button;
  private SnsFriend friend;

  public void SetupFriend(SnsFriend friend) {
    this.friend = friend;
    if (friend.IsAppUser) {
      this.heroIcon.enabled = true;
      this.facebookIcon.enabled = false;
      this.nameArea.SetActive(true);

      // The atlas and sprite are assigned inside the Load callback, after the thumbnail resources
      // are available.
      LoadThumbnailHelper.Load(() => {
        heroIcon.atlas  = LoadThumbnailHelper.Get(friend.Profile.IconGraphic, Daughters.CategoryEnum.Friend);
        heroIcon.spriteName = friend.Profile.IconGraphic;
      });
      nameLabel.text = this.friend.Profile.Name;
      lvLabel.text = this.friend.Profile.Level.ToString();
    } else {
      this.heroIcon.enabled = false;
      this.facebookIcon.enabled = true;
      this.nameArea.SetActive(false);
    }
    facebookNameLabel.text = this.friend.Name;
    // Only app users get an enabled button, so OnClickPanel, which reads friend.Profile, is
    // reached only for friends who have a profile.
    button.enabled = friend.IsAppUser;
  }

  public void OnClickPanel() {
    OtherPerson person = null;
    person = this.friend.Profile;
    Profile.Show(person.ID, false, Profile.Mode.NORMAL);
  }
}
