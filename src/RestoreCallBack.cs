/*
 * Passes a click to the native restoreCallBack function, which is linked into the app binary
 * through __Internal.
 */
using UnityEngine;
using System.Runtime.InteropServices;
public class RestoreCallBack : MonoBehaviour {
    [DllImport("__Internal")]
    static extern private void restoreCallBack();
	void OnClick() {
		restoreCallBack();
	}
}
