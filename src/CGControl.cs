/*
 * Plays an intro of three panels as a chain of Invoke timers. For each panel, a texture is shown,
 * then the panel tweens over 0.5 s to its target point at half scale with a tilt, and then the
 * next step starts. The chain runs showCG02, finishCG1, showCG04, finishCG2, showCG06, finishCG3
 * and finishCG, about 7.5 s in all. It ends by calling skipBtn.OnClick to switch cameras, and
 * setCGEnd stops that final call.
 */
using UnityEngine;

public class CGControl : MonoBehaviour {
	
	public ChangeCamera skipBtn;
	public GameObject[] m_CGLayerTfs;
	
	public GameObject[] m_gTextures;
	public Transform[] m_V3TargetPoints;
	private bool isCGEnd = false;
	
	
	// Use this for initialization
	void Start () {	
	}
	
	
	public void showCG(bool isPlay)
	{
		for(int i = 0; i < m_gTextures.Length; i++)
		{
			if(m_gTextures[i])
				m_gTextures[i].active = false;
		}
		// Any pending step of an earlier chain is dropped and the end flag is cleared before
		// starting; passing false goes straight to finishCG.
		CancelInvoke();
		isCGEnd = false;
		if(isPlay)
		{
			for(int i = 0; i < m_CGLayerTfs.Length; i++)
			{
				m_CGLayerTfs[i].transform.localRotation = Quaternion.identity;
				// Panels are stacked 2 units apart in z: panel 0 at 0, panel 1 at -2 and panel 2
				// at -4.
				m_CGLayerTfs[i].transform.localPosition = new Vector3(0,0,-i*2);
				m_CGLayerTfs[i].transform.localScale = Vector3.one;
			}
			Invoke("showCG02",0.5f);
		}
		else
		{
			finishCG();
		}
	}
	
	private void showCG01()
	{
		m_gTextures[0].active = true;	
		Invoke("showCG02",0.5f);
	}
	
	private void showCG02()
	{
		m_gTextures[0].active = true;	
		Invoke("finishCG1",1.0f);
	}
	
	private void finishCG1()
	{	
		TweenTransform.Begin(m_CGLayerTfs[0],0.5f,m_CGLayerTfs[0].transform,m_V3TargetPoints[0]);
		
		TweenScale.Begin(m_CGLayerTfs[0],0.5f,Vector3.one * 0.5f);
		TweenRotation.Begin(m_CGLayerTfs[0],0.5f,Quaternion.Euler(0,0,15));
		Invoke("showCG04",1.0f);
	}
	
	private void showCG03()
	{
		m_gTextures[2].active=true;
		Invoke("showCG04",0.5f);
	}
	
	private void showCG04()
	{
		m_gTextures[2].active=true;
		Invoke("finishCG2",1.0f);
	}
	
	private void finishCG2()
	{
		TweenTransform.Begin(m_CGLayerTfs[1],0.5f,m_CGLayerTfs[1].transform,m_V3TargetPoints[1]);
		TweenScale.Begin(m_CGLayerTfs[1],0.5f,Vector3.one * 0.5f);
		TweenRotation.Begin(m_CGLayerTfs[1],0.5f,Quaternion.Euler(0,0,-20));
		Invoke("showCG06",1.0f);
	}
	
	private void showCG05()
	{
		m_gTextures[4].active = true;
		Invoke("showCG06",0.5f);
	}
	
	private void showCG06()
	{
		m_gTextures[4].active = true;
		Invoke("finishCG3",1.0f);
	}
	
	private void finishCG3()
	{
		TweenTransform.Begin(m_CGLayerTfs[2],0.5f,m_CGLayerTfs[2].transform,m_V3TargetPoints[2]);
		TweenScale.Begin(m_CGLayerTfs[2],0.5f,Vector3.one * 0.5f);
		TweenRotation.Begin(m_CGLayerTfs[2],0.5f,Quaternion.Euler(0,0,10));
		Invoke("finishCG",2.0f);
	}
	
	public void setCGEnd()
	{
		isCGEnd = true;
	}
	
	private void finishCG()
	{
		if(isCGEnd)
			return ;
		Debug.Log("CG END");
		CancelInvoke();
		isCGEnd = true;
		skipBtn.OnClick();
	}
}
