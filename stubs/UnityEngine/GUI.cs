// Engine stand-in: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent); nothing is drawn, each frame keeps the list of controls (Unity is not on these machines).
namespace UnityEngine
{
}
