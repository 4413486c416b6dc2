/*
 * Handles taps on the mission map. A finished touch is raycast against layer 10 only, and a
 * clickable Mission_Step is either selected or entered. The first tap on a step makes it current,
 * updates the mission UI and moves the spinning marker onto it. A second tap on the same step
 * calls GotoMission. Taps are ignored while SelectMissionUI.s_bShowGameMode is set.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Mission/Mission_Select_1")]
public class Mission_Select_1 : MonoBehaviour 
{
    public Transform m_tfMouse;

    public Transform m_SeleteMissionUI;

    private Transform m_tfMouseOnNow;

    private int m_iStepLayerMask = 1 << 10;

    void Start()
    {
        if (!m_tfMouse)
        {
            Debug.LogError("Mission Select Mouse haven't set!!");
            return;
        }
        // The marker stays hidden until the first selection, when SetMousePosition turns its
        // renderer on.
        m_tfMouse.transform.renderer.enabled = false;
    }

	void Update () 
    {
        // Spins the marker 100 degrees per second about y. This happens before the early return,
        // so it keeps spinning while taps are ignored.
        m_tfMouse.Rotate(new Vector3(0, 100 * Time.deltaTime, 0));

        if (SelectMissionUI.s_bShowGameMode) return;

        RaycastHit hit = new RaycastHit();
        
        int TouchCount = Input.touchCount;
        
        for (int i = 0; i < TouchCount; i++)
		{
			Touch TouchNow = Input.GetTouch(i);
			
			if (TouchNow.phase == TouchPhase.Ended)
			{
				Ray TouchRay = (Camera.main.ScreenPointToRay(TouchNow.position));
                if (Physics.Raycast(TouchRay, out hit, Mathf.Infinity, this.m_iStepLayerMask))
				{
                    Mission_Step step = hit.collider.gameObject.GetComponent<Mission_Step>();
                    if (step.IsClickAble())
                    {
                        if (this.m_tfMouseOnNow != hit.transform)
                        {
                            this.m_tfMouseOnNow = hit.transform;

                            // 更換目前選擇的關卡
                            step.SetMissionNow();

                            this.m_SeleteMissionUI.SendMessage("SetIconState", SendMessageOptions.DontRequireReceiver);

                            //將滑鼠移動到選擇的關卡上面
                            SetMousePosition(hit.transform);
                        }
                        else
                        {
                            step.GotoMission();
                        }
                    }
				}
			}
		}
	}

    void SetMousePosition(Transform _tfPos)
    {
        this.m_tfMouse.transform.renderer.enabled = true;
	    this.m_tfMouse.transform.position = _tfPos.position;
		this.m_tfMouse.transform.position += new Vector3(0, 0.003f, 0.002f);
    }
}
