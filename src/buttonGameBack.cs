/*
 * Back button placed near the screen's lower-left corner; a click calls the game's back action.
 */
using UnityEngine;

public class buttonGameBack : MonoBehaviour {
  
  void Start() {

    // Outside a Board, the camera position is added to the border offsets. Under a Board, only the
    // offsets are used, and the button sits 1.5 above the bottom border instead of 0.5.
    if (this.transform.parent.GetComponent<Board>() == null) {
      this.transform.setXYPositions(Camera.main.transform.position.x + TuesdayCamera.getXLeftBorder() + 0.5f, Camera.main.transform.position.y + TuesdayCamera.getYBottomBorder() + 0.5f);
    } else {
      this.transform.setXYPositions(TuesdayCamera.getXLeftBorder() + 0.5f, TuesdayCamera.getYBottomBorder() + 1.5f);
    }
   }

  void OnMouseUpAsButton() {
    Game.Instance.btGameBackAction();
  }
}
