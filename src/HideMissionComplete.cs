/*
 * Plays a mission-complete overlay of legacy GUITexture and GUIText items. Each item starts 3
 * units below its placed position, rises at m_fShowSpeed per second after ShowHideMissionComplete,
 * and snaps back down three seconds after arriving. Update runs only while the component is
 * enabled: the show and hide calls switch it on and the finishing steps switch it off. Callers
 * register an in and an out SendMessage callback, which timers fire; the out callback is followed
 * by deactivating the playing scene.
 */
using UnityEngine;
using System.Collections;

public class HideMissionComplete : MonoBehaviour
{

    public float m_fHideSpeed = 1f;
    public float m_fShowSpeed = 1f;

    public GameObject playingScene;
    public Transform m_tfBackGround;
    public Transform m_tfLogo;
    public Transform[] m_tfBroad;
    public Transform[] m_tfIcon;
    public Transform[] m_tfFont;

    private ArrayList m_AnimaObjectList;
    private bool m_bUpdate;

    private bool m_bIn;
    private bool m_bOut;

    private string m_strBrinonoInCall = string.Empty;
    private GameObject m_objBrinonoInCall;
    private object m_argBrinonoInCall;

    private string m_strBrinonoOutCall = string.Empty;
    private GameObject m_objBrinonoOutCall;
    private object m_argBrinonoOutCall;

    private Camera currentCamera;

    void Start()
    {
        // Update is disabled at once. The list must be filled before HideAllObjectNow, which moves
        // each recorded item down.
        enabled = false;
        currentCamera = Camera.main;
        m_AnimaObjectList = new ArrayList();
        FixScreen();
        InitAnimaArgs();
        HideAllObjectNow();
    }

    private void FixScreen()
    {
        // The layout targets 480x320 and is scaled per axis, and sizes use the vertical factor for
        // both width and height. Example: on 960x480 the logo inset becomes (310, 405, 255, 60).
        float fScale_X = Screen.width / 480.0f;
        float fscale_Y = Screen.height / 320.0f;
        m_tfBackGround.guiTexture.pixelInset = new Rect(0.0f, 0.0f, Screen.width , Screen.height);
        m_tfLogo.guiTexture.pixelInset = new Rect(155.0f * fScale_X, Screen.height - 50.0f * fscale_Y, 170.0f * fscale_Y, 40.0f * fscale_Y);
        m_tfBroad[0].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 20.0f * fscale_Y, 96.0f * fscale_Y, 44.0f * fscale_Y);
        m_tfBroad[1].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 100.0f * fscale_Y, 96.0f * fscale_Y, 44.0f * fscale_Y);
        m_tfBroad[2].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 180.0f * fscale_Y, 96.0f * fscale_Y, 44.0f * fscale_Y);
        m_tfIcon[0].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 20.0f * fscale_Y, 35.0f * fscale_Y, 38.0f * fscale_Y);
        m_tfIcon[1].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 100.0f * fscale_Y, 35.0f * fscale_Y, 38.0f * fscale_Y);
        m_tfIcon[2].guiTexture.pixelInset = new Rect(190.0f * fScale_X , 180.0f * fscale_Y, 35.0f * fscale_Y, 38.0f * fscale_Y);
        m_tfFont[0].guiText.pixelOffset =  new Vector2( 240.0f * fScale_X, 50.0f * fscale_Y );
        m_tfFont[1].guiText.pixelOffset =  new Vector2( 240.0f * fScale_X, 135.0f * fscale_Y );
        m_tfFont[2].guiText.pixelOffset =  new Vector2( 240.0f * fScale_X, 215.0f * fscale_Y );
    }

    private void SetFontsNow()
    {
        // Shows this round's temporary gold, candy and bamboo counts from GameCollection,
        // refreshed on every show.
        m_tfFont[0].guiText.text = GameCollection.GetTempGold().ToString();
        m_tfFont[1].guiText.text = GameCollection.GetTempCandy().ToString();
        m_tfFont[2].guiText.text = GameCollection.GetTempBamboo().ToString();
    }

    void Update()
    {
        // While m_bIn is set, each frame raises the items. A pending m_bOut is handled in a single
        // frame, which clears it, disables Update, sends everything back down and releases the
        // hero camera.
        if (m_bIn)
        {
			Debug.Log("show complete");
            ShowAllObject();
        }
        else if (m_bOut)
        {
            m_bOut = false;
            enabled = false;
            HideAllObjectNow();
			HeroCamera.SetFixed(false, Vector3.zero);
        }
    }

    /// <summary>
    /// Timeline: the overlay rises with this round's counts, hero-in callback after 1 s, scene
    /// hidden after 5 s.
    /// </summary>
    public void ShowHideMissionComplete()
    {
        enabled = true;
        m_bIn = true;
        SetFontsNow();
        // Both timers run regardless of the rise. With m_fShowSpeed 1 the 3-unit rise takes 3 s,
        // so HideAllObject at 5 s runs before the slide-down that is due about 6 s after this
        // call.
        Invoke("HeroComeOut", 1f);
        Invoke("HideAllObject", 5f);
    }

    void HeroComeOut()
    {
        // If no target is registered, nothing is sent. A null argument selects the SendMessage
        // overload without a parameter, and DontRequireReceiver means a missing method raises no
        // error.
        if (null != m_objBrinonoInCall)
        {
            if (null == m_argBrinonoInCall)
            {
                m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void HideHideMissionComplete()
    {
		Debug.Log("HIDE");
        // This only flags the hide; the next Update carries it out.
        enabled = true;
        m_bOut = true;
    }

    void SetGUITextureUnvisible(Transform _tf)
    {
        Color tmpColor = _tf.guiTexture.color;
        _tf.guiTexture.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.0f);
    }

    void SetGUITextUnvisible(Transform _tf)
    {
        Color tmpColor = _tf.guiText.material.color;
        _tf.guiText.material.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.0f);
    }

    void InitAnimaArgs()
    {
        TransformInfoCollect(m_tfBackGround);
        // Each item is recorded at its placed position and its component is switched on;
        // HideAllObjectNow then keeps it out of view until shown.
        m_tfBackGround.guiTexture.enabled = true;

        TransformInfoCollect(m_tfLogo);
        m_tfLogo.guiTexture.enabled = true;

        foreach (Transform tf in m_tfBroad)
        {
            TransformInfoCollect(tf);
            tf.guiTexture.enabled = true;
        }
        foreach (Transform tf in m_tfIcon)
        {
            TransformInfoCollect(tf);
            tf.guiTexture.enabled = true;
        }
        foreach (Transform tf in m_tfFont)
        {
            TransformInfoCollect(tf);
            tf.guiText.enabled = true;
        }
    }

    void TransformInfoCollect(Transform _tf)
    {
        UIAnimaInfo tempUIAnimaInfo = new UIAnimaInfo();
        tempUIAnimaInfo.tf = _tf;
        tempUIAnimaInfo.OriginPos = _tf.position;
        // GUITexture and GUIText positions are in viewport space, where 0 to 1 spans the screen,
        // so 3 units down puts the item below the view.
        tempUIAnimaInfo.MoveToPos = new Vector3(_tf.position.x, _tf.position.y - 3, _tf.position.z);
        m_AnimaObjectList.Add(tempUIAnimaInfo);
    }

    /// <summary>
    /// Holds one entry per animated item: its placed position and the position it hides at.
    /// </summary>
    class UIAnimaInfo
    {
        public Transform tf;
        public Vector3 OriginPos;
        public Vector3 MoveToPos;
    }

    void HideAllObjectNow()
    {
        foreach (UIAnimaInfo info in m_AnimaObjectList)
        {
            info.tf.position = info.MoveToPos;
        }
    }
    void ShowAllObjectNow()
    {
        foreach (UIAnimaInfo info in m_AnimaObjectList)
        {
            info.tf.position = info.OriginPos;
        }
    }

    void HideAllObject()
    {
        if (null != m_objBrinonoOutCall)
        {
            if (null == m_argBrinonoOutCall)
            {
                m_objBrinonoOutCall.SendMessage(m_strBrinonoOutCall, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_objBrinonoOutCall.SendMessage(m_strBrinonoOutCall, m_argBrinonoOutCall, SendMessageOptions.DontRequireReceiver);
            }
        }
        // After the out callback is sent, releases the hero camera and deactivates the whole
        // playing scene hierarchy.
        HeroCamera.SetFixed(false, Vector3.zero);
        playingScene.SetActiveRecursively(false);
    }
    void ShowAllObject()
    {
        foreach (UIAnimaInfo info in m_AnimaObjectList)
        {
            // The first item found at or above its origin ends the rise for all of them: every
            // item snaps to its origin, Update is disabled and the slide-down is scheduled 3 s
            // later.
            if (info.tf.position.y < info.OriginPos.y)
            {
                info.tf.position = new Vector3(info.tf.position.x, info.tf.position.y + Time.deltaTime * m_fShowSpeed, info.tf.position.z);
            }
            else
            {
                if (m_bIn)
                {
                    m_bIn = false;
                    enabled = false;
                    ShowAllObjectNow();
                    Invoke("HideHideMissionComplete", 3.0f);
                    // The in callback is sent here as well as by HeroComeOut at 1 s.
                    if (null != m_objBrinonoInCall)
                    {
                        if (null == m_argBrinonoInCall)
                        {
                            m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }

    public void SetCallByBrinonoIn( GameObject _Object, string _CallName )
    {
        SetCallByBrinonoIn(_Object, _CallName, null);
    }
    /// <summary>
    /// Registering again replaces the previous target; passing a null object stops the callback.
    /// </summary>
    public void SetCallByBrinonoIn( GameObject _Object, string _CallName, object _arg)
    {
        m_objBrinonoInCall = _Object;
        m_strBrinonoInCall = _CallName;
        m_argBrinonoInCall = _arg;
    }

    public void SetCallByBrinonoOut(GameObject _Object, string _CallName)
    {
        SetCallByBrinonoOut(_Object, _CallName, null);
    }
    /// <summary>
    /// Follows the same rules as the in callback; this one is sent from HideAllObject, 5 s after a
    /// show.
    /// </summary>
    public void SetCallByBrinonoOut(GameObject _Object, string _CallName, object _arg)
    {
        m_objBrinonoOutCall = _Object;
        m_strBrinonoOutCall = _CallName;
        m_argBrinonoOutCall = _arg;
    }
}
