/*
 * Drives one clickable mission icon, identified by a big and a little mission number. Awake colors
 * the child renderers as active or inactive from GameCollection's record. Another step's
 * ActiveNextMission sends ActiveSelfMission to the listed transforms, which unlocks them and
 * recolors them. Clicking an unlocked icon informs the Mission_Select_1 camera and the UI object,
 * stores the numbers as the current mission and raises the game-mode selection flag.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("MELBEVIA/Mission/MissionStep")]
public class Mission_Step : MonoBehaviour {

    public GameObject m_particleNewMission;

    public int m_iMissionBig = 0;
    public int m_iMissionLittle = 0;
    public Transform[] m_tfCanActiveMission;
    public Color m_clrNoActive = Color.black;
    public Color m_clrActive = Color.white;
    private int m_iLayerMask = 1 << 10;

    private void Awake()
    {
        //修改碰撞体大小:
        BoxCollider collider = GetComponent<BoxCollider>();
        // Shrinks the collider to a 0.05 cube, overriding any size set in the editor, so the
        // clickable area is small.
        collider.size = new Vector3(0.05f, 0.05f, 0.05f);

        // A zero in either number is treated as unset.
        if (m_iMissionBig == 0 || m_iMissionLittle == 0)
        {
            Debug.LogError("MissionStep:" + gameObject.name + "Info Is Not Set!!");
        }
        if (GameCollection.IsMissionActive(m_iMissionBig, m_iMissionLittle))
        {
            SetActive();

        }
        else
        {
            SetNoActive();
        }
    }


    //接受到激活消息时触发:
    private void ActiveSelfMission()
    {
        //只有在关卡未激活的情况下才会被激活:
        if (GameCollection.IsMissionActive(m_iMissionBig, m_iMissionLittle) == false)
        {
            //激活当前的关卡:( 不管大小)
            GameCollection.ActiveNewMission(m_iMissionBig, m_iMissionLittle);
            SetActive();
        }
    }

    public void ActiveNextMission()
    {
        //激活下一关卡:
        for (int i = 0; i < m_tfCanActiveMission.Length; i++)
        {
            // DontRequireReceiver lets targets that have no ActiveSelfMission handler be skipped
            // silently.
            m_tfCanActiveMission[i].SendMessage("ActiveSelfMission", SendMessageOptions.DontRequireReceiver);
        }
    }


    public void SetNoActive()
    {
        foreach (Transform child in transform)
        {
            //设置子物体的每一个child的图像颜色
            if (child.gameObject.renderer)
            {
                child.gameObject.renderer.material.color = m_clrNoActive;
            
            }
        }
    }

    public void SetActive()
    {
        foreach (Transform child in transform)
        {
            //激活子物体的每一个child的图像
            if (child.gameObject.renderer)
            {
                child.gameObject.renderer.material.color = m_clrActive;
                // One particle effect is spawned for each child with a renderer and destroyed
                // after 2 seconds. Because Awake can call this, an already active icon also plays
                // the effect on load.
                GameObject new_object = Instantiate(m_particleNewMission, child.position, new Quaternion(0, 0, 0, 0)) as GameObject;
                Destroy(new_object, 2);
            }
        }
    }

    //将所选关卡设置为当前游戏关卡:
    public void SetMissionNow()
    {
        if (GameCollection.IsMissionActive(m_iMissionBig, m_iMissionLittle))
        {
            // The numbers are stored through Encrypt on GameCollection's static holders rather
            // than by plain assignment.
            GameCollection.s_iMissionBigNow.Encrypt(m_iMissionBig);  
            GameCollection.s_iMissionLittelNow.Encrypt(m_iMissionLittle);
        }
    }

    public void GotoMission()
    {
        if (GameCollection.IsMissionActive(m_iMissionBig, m_iMissionLittle))
        {
            GameCollection.s_iMissionBigNow.Encrypt(m_iMissionBig);
           

            GameCollection.s_iMissionLittelNow.Encrypt(m_iMissionLittle);
            

            //显示游戏模式选择
            SelectMissionUI.s_bShowGameMode = true;


        }
    }

    //当我们鼠标点击图标时应当如何:
    private void OnMouseDown()
    {

        if (IsClickAble())
        {
            GameObject Guide_Camera = GameObject.Find("Mission_Select_1");//摄像机镜头
            Guide_Camera.gameObject.SendMessage("SetMousePosition", transform, SendMessageOptions.DontRequireReceiver);
            // The camera gets this transform first. The current mission is then stored before the
            // UI receives SetIconState, and GotoMission stores the same numbers again before it
            // shows the mode choice.
            SetMissionNow();
            GameObject UI = GameObject.Find("UI");//主UI界面
            UI.gameObject.SendMessage("SetIconState", SendMessageOptions.DontRequireReceiver);
            GotoMission();
        }



    }
    public bool IsClickAble()
    {
        if (GameCollection.IsMissionActive(m_iMissionBig, m_iMissionLittle))
        {
            return true;
        }
        return false;
    }

   
}
