/*
 * Groups references to four ButtonCheck buttons: jump, assist, move left and move right.
 */
using UnityEngine;
public class UserInput : MonoBehaviour {
	public ButtonCheck m_jumpBtn;
	public ButtonCheck m_assistBtn;
	public ButtonCheck m_MoveLeft;
	public ButtonCheck m_MoveRight;
}
