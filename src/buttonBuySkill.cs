/*
 * Buys the skill level chosen in a skill popup with skill gems. The price is parsed from the popup
 * text, and the level gain is the chosen level minus the current one. On success it spends the
 * gems, refreshes whatever the skill id touches, announces the purchase, unlocks academy skills
 * and saves. Otherwise it reports the lack of gems and opens the gem popup 0.4 seconds later.
 */
using UnityEngine;

public class buttonBuySkill : MonoBehaviour {
  public PopupSkill mPopup;
  private Game game;

  void OnMouseUpAsButton() {
    mPopup.close();
    game = Camera.main.GetComponent<Game>();
    game.closePopup();

    // price.text must hold a plain integer, or int.Parse throws.
    int price = int.Parse(this.mPopup.price.text);
    short id = (short)this.mPopup.skillView.getId();

    if (Blacksmith.Instance.getSkillGemNumber() >= price) {
      // Only the difference is added: choosing level 4 while at level 2 adds 2 levels for the
      // shown price.
      Blacksmith.Instance.addSkillLevel(id, (short)(this.mPopup.getCurrentSkillShowned() - Blacksmith.Instance.getSkillLevel(id)));
      Blacksmith.Instance.setSkillGemNumber((short)(Blacksmith.Instance.getSkillGemNumber() - price));
      mPopup.skillView.setLevel(Blacksmith.Instance.getSkillLevel(id));

      // Only ids 5, 7, 2, 4 and 3 trigger an immediate refresh, and id 7 only when an inventory
      // exists.
      if (mPopup.skillView.getId() == 5) { //health
        game.updateLife();
      } else if (mPopup.skillView.getId() == 7 && game.getInventory() != null) {
        game.getInventory().updateWeaponInventorySlotSize();
      } else if (mPopup.skillView.getId() == 2) {
        game.board.reinitMagicSlot(false);
      } else if (mPopup.skillView.getId() == 4) {
        game.board.updateBoardBG((short)mPopup.skillView.getCurrentLevel());
      } else if (mPopup.skillView.getId() == 3) {
        game.board.mineralGun.updateDisplayFromSkill((short)mPopup.skillView.getCurrentLevel());
      }

      string skillName = LanguageManager.Instance.getStringArray("skills_names[]", this.mPopup.skillView.getId());
      // Newlines in the localized name become spaces, so the name stays on the line after the
      // header.
      skillName = skillName.Replace('\n', ' ');
      game.displayTextMessage(LanguageManager.Instance.getString("skil_bought") + '\n' + skillName + " " + LanguageManager.Instance.getString("level") + " " + this.mPopup.skillView.getCurrentLevel());
      game.playSound(SoundManager.SOUND_ID.CREATE_WEAPON);
      Academy academy = mPopup.skillView.transform.parent.GetComponent<Academy>();
      if (academy != null) {
        academy.unlocksSkills();
      }
      game.saveGame();
    } else {
      game.displayTextMessage(LanguageManager.Instance.getString("need_more_gem"));
      // The delay lets the message show before the gem popup; displayGemDelayed uses the game
      // field set earlier in this click.
      Invoke("displayGemDelayed", 0.4f);
    }
  }

  private void displayGemDelayed() {
    game.displayGemPopup();
  }
}
