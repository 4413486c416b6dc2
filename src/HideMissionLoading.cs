using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the loading sequence: waits out the loading animation, fixes the camera on the mission,
/// fires the brinono-in callback, then fires the brinono-out callback and starts the mission.
/// </summary>
public class HideMissionLoading : MonoBehaviour {
	// transforms
	private Transform m_tfBrinono;				// Transform of Brinono
    public  Transform m_tfHideMissionNo;	// Transform of HideMissionNo
	
	// property
	private int		m_iCount;				// count of progress images
	private float	m_fInterval;
	private float	m_fTo;
	private float	m_fBrinonoInCounter;
	
	public	float	m_fBrinonoInHoldTime = 1.0f;
	private bool	m_bStart;				// trigger of game
	private bool	m_bEnd;					// trigger of brinono showing
	private bool	m_bBrinonoIn;
	private bool	m_bBrinonoOut;				// trigger of brinono hide
	
	// progress images of brinono
	private GameObject[]	m_textures;		// progress textures
	private GameObject		m_objBrinono;		// brinono texture
	
	// properties for callback when brinono in
	private GameObject	m_objBrinonoInCall;
	private string		m_strBrinonoInCall = string.Empty;
	private object		m_argBrinonoInCall = null;
	private GameObject	m_objBrinonoOutCall;
	private string		m_strBrinonoOutCall = string.Empty;
	private object		m_argBrinonoOutCall = null;
	
	private HeroCamera cameraTransform;
	public Transform cameraPoint;
	private float loadingAnimateSpeed = 0.05f;
	
	private void Start () {
		// Update stays off until something enables it. The coroutine started by Go still runs,
		// because disabling a behaviour does not stop its coroutines.
		enabled = false;
		m_iCount = 12;
		
		// The marker is only read for its position, so it is hidden from view.
		if (cameraPoint) cameraPoint.gameObject.active = false;
	}
	
	// start brinono showing game
	public void Go() {
		StartCoroutine("showLoading");
		
		if (GameObject.Find("LoadingAnimate")) 
			GameObject.Find("LoadingAnimate").SendMessage("PlayAnimate", loadingAnimateSpeed, SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator showLoading() {
		// Waits one pass of the loading animation at the speed sent to LoadingAnimate: 12 frames *
		// 0.05 s = 0.6 s.
		yield return new WaitForSeconds(m_iCount * loadingAnimateSpeed);
		
		m_tfHideMissionNo.SendMessage("show", SendMessageOptions.DontRequireReceiver);
		
		ShowBrinono();
		// 0.5 + 0.6 = 1.1 s. ShowBrinono fires SetBrinonoIn after 0.5 s, so the brinono-in callback runs
		// about 0.6 s before brinono-out.
		yield return new WaitForSeconds(0.5f + m_iCount * loadingAnimateSpeed);
		SetBrinonoOut();
	}
	
	// set callback when brinono in
	public void SetCallByBrinonoIn(GameObject _Object, string _CallName) {
		SetCallByBrinonoIn(_Object, _CallName, null);
	}
	
	// set callback with args when brinono in
	public void SetCallByBrinonoIn(GameObject _Object, string _CallName, object _arg) {
		m_objBrinonoInCall		= _Object;
		m_strBrinonoInCall		= _CallName;
		m_argBrinonoInCall		= _arg;
	}
	
	// set callback when brinono out
	public void SetCallByBrinonoOut(GameObject _Object, string _CallName) {
		SetCallByBrinonoOut(_Object, _CallName, null);
	}
	
	// set callback with args when brinono out
	public void SetCallByBrinonoOut(GameObject _Object, string _CallName, object _arg) {
		m_objBrinonoOutCall	= _Object;
		m_strBrinonoOutCall	= _CallName;
		m_argBrinonoOutCall	= _arg;
	}
	
	private void Update() {
		// is brinono on screen?
		if(m_bEnd) {
			// need brinono in?
			if(m_bBrinonoIn) {
				if(m_fBrinonoInCounter > m_fBrinonoInHoldTime) {
					for(int a=0; a<m_iCount; a++) {
						if(m_textures[a].transform.position.y > (m_fTo - 2.0f))
							m_textures[a].transform.position = new Vector3(m_textures[a].transform.position.x, m_textures[a].transform.position.y - (Time.deltaTime * 2.0f), m_textures[a].transform.position.z);
						else {
							// hide all progress image
							m_textures[a].SetActiveRecursively(false);
							SetBrinonoOut();
						}
						
						if(m_tfBrinono.position.y > (m_fTo - 2.0f)) {
							m_tfBrinono.position = new Vector3(m_tfBrinono.position.x, m_tfBrinono.position.y - ((Time.deltaTime) / 6), m_tfBrinono.position.z);
						}
					}
				}
				else {
					m_fBrinonoInCounter += Time.deltaTime;
				}
			}

			return;
		}
		
		if(m_bStart) {
			for(int a=0; a<m_iCount; a++) {
				if(m_textures[a].transform.position.y > m_fTo)
					m_textures[a].transform.position = new Vector3(m_textures[a].transform.position.x, m_textures[a].transform.position.y - (Time.deltaTime * 2.0f), m_textures[a].transform.position.z);
				else {
					// brinono show time
					if(a == (m_iCount - 1)) {
						m_tfHideMissionNo.gameObject.SetActiveRecursively(true);
						m_tfHideMissionNo.FindChild("Barrel").SendMessage("resetEff", SendMessageOptions.DontRequireReceiver);
						
						m_tfHideMissionNo.SendMessage("hidePuzzle", SendMessageOptions.DontRequireReceiver);
						
						m_bEnd = true;
						
						ShowBrinono();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Locks the camera on cameraPoint if one is set. Otherwise it looks at a spot 25 units along z
	/// from the mission.
	/// </summary>
	private void ShowBrinono() {
		if (cameraPoint) 
			HeroCamera.SetFixed(true, cameraPoint.position);
		else
			HeroCamera.SetFixed(true, m_tfHideMissionNo.position + new Vector3(0,0,25));
          Invoke("SetBrinonoIn", 0.5f);
    }
	
	private void SetBrinonoIn() {
		m_bBrinonoIn = true;
		
		// The callback is skipped if there is no target or the name is empty. A null argument
		// sends the message with no parameter.
		if(null != m_objBrinonoInCall && m_strBrinonoInCall.Length > 0) {
			if(null == m_argBrinonoInCall)
				m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver);
			else
				m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void SetBrinonoOut() {
		// not going in now...
		m_bBrinonoIn = false;
		m_bBrinonoOut = true;

		// send callback for brinono out
		if(null != m_objBrinonoOutCall && m_strBrinonoOutCall.Length > 0) {
			if(null == m_argBrinonoOutCall)
				m_objBrinonoOutCall.SendMessage(m_strBrinonoOutCall, SendMessageOptions.DontRequireReceiver);
			else
				m_objBrinonoOutCall.SendMessage(m_strBrinonoOutCall, m_argBrinonoOutCall, SendMessageOptions.DontRequireReceiver);
		}
		
		if(null != m_tfHideMissionNo) {
			enabled = false;
			// Deactivating this object also stops the showLoading coroutine and any pending
			// Invoke, so the sequence cannot fire twice from here.
			gameObject.SetActiveRecursively(false);
			
			// The mission starts only after loading has shut itself off.
			m_tfHideMissionNo.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
		}
		else
			Debug.LogError("Hide Mission No Not Set!");
	}
	
	IEnumerator TextureFadeOut(Transform _tfObject, float _fInterval) {
		Color colorGUI = _tfObject.guiTexture.color;
		colorGUI.a = 0.75f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.5f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.25f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.0f;
		_tfObject.guiTexture.color = colorGUI;
	}
	
	IEnumerator TextureFadeIn(Transform _tfObject, float _fInterval) {
		Color colorGUI = _tfObject.guiTexture.color;
		colorGUI.a = 0.25f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.5f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.75f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 1.0f;
		_tfObject.guiTexture.color = colorGUI;
	}
}
