/*
 * Plays a sprite-sheet animation by shifting the main texture's scale and offset across a grid of
 * m_iColCount by m_iRowCount frames. OnEnable resets the counters, shows the renderers and starts
 * playing, and Update advances one frame each m_fFps seconds. After the last frame the sequence
 * restarts until m_iPlayTime passes are done, and the next tick hides every renderer in the
 * hierarchy and stops playback.
 */
using UnityEngine;

public class PlayAniWithFrame : MonoBehaviour {
    public int m_iColCount = 1; //橫行數
    public int m_iRowCount = 1; //直列數
    public int m_iTotalFrames = 1; // 動畫的總格數
    public float m_fFps = 0.1f; //動畫速度
    public int m_iPlayTime = 1;//總共要播幾次動畫

    private Vector2 m_v2Offset;
    private float m_fSpeed;
    private int m_iIndex;
    private Vector2 m_v2Size;
    private int m_iHowManyTimeHadPlay;
    private bool m_bPlaying;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_bPlaying)
        {
            m_fSpeed += Time.deltaTime;
            if (m_fSpeed >= m_fFps)
            {
                // Subtracting keeps leftover time: with m_fFps 0.1 and 0.13 s accumulated, 0.03 s
                // carries into the next frame.
                m_fSpeed -= m_fFps;
                SetSpriteAnimation();
            }
        }
    }

    void OnEnable()
    {
        //計算v2Size
        m_v2Size = new Vector2(1f / m_iColCount, 1f / m_iRowCount);
        renderer.material.SetTextureScale("_MainTex", m_v2Size);
        m_v2Offset = Vector2.zero;
        m_fSpeed = 0f;
        m_iIndex = 0;
        m_iHowManyTimeHadPlay = 0;
        transform.GetComponent<MeshRenderer>().enabled = true;
        Renderer[] rArray = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rArray)
        {
            r.enabled = true;
        }
        m_bPlaying = true;
    }
    public bool GetIsPlaying()
    {
        return m_bPlaying;
    }

    void SetSpriteAnimation()
    {
        if (m_iHowManyTimeHadPlay >= m_iPlayTime)
        {
            m_bPlaying = false;
            Renderer[] rArray = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rArray)
            {
                r.enabled = false;
            }
        }
        else if (m_iIndex >= m_iTotalFrames - 1)
        {
            // The index wraps to 0 only if passes remain; otherwise it stays on the last frame
            // until the next tick hides the renderers.
            m_iHowManyTimeHadPlay++;
            if (m_iHowManyTimeHadPlay < m_iPlayTime)
            {
                m_iIndex = 0;
            }
        }
        else
        {
            m_iIndex++;
        }

        int u = m_iIndex % m_iColCount;
        int v = m_iIndex / m_iColCount;

        // Texture v runs upward, so row 0 sits at the top: with 4 columns and 2 rows, index 5
        // gives u 1, v 1 and offset (0.25, 0).
        m_v2Offset = new Vector2(u * m_v2Size.x, 1f - m_v2Size.y - v * m_v2Size.y);
        renderer.material.SetTextureOffset("_MainTex", m_v2Offset);
    }

    void OnCompleteFadeOut()
    {
        // Disabling the component stops Update as well as hiding the mesh.
        transform.GetComponent<MeshRenderer>().enabled = false;
        this.enabled = false;
    }
}
