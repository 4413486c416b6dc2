/*
 * Scripts one cutscene stage. At start, every actor's position is saved and the actor is moved to
 * the origin. Each camera step index received through CameraStart then calls the matching Scene_N
 * method, which restores, animates or moves actors. Step 12 loads the mission select screen.
 */
using UnityEngine;



public class CG_Stage_01 : MonoBehaviour {

	public Transform[] m_tfActor ;
	private Vector3[] m_vec3Actor;

	void Start () {
		m_vec3Actor = new Vector3[m_tfActor.Length];

		for(int i = 0; i < m_tfActor.Length ; i++) {
			m_vec3Actor[i] = m_tfActor[i].position;
			m_tfActor[i].position = Vector3.zero;
		}
	}

	public void CameraStart(int _iScene) 
	{
		Debug.Log("Scene_" + _iScene.ToString());
		// Indices with no Scene_N method, such as 2 or 3, are skipped silently.
		SendMessage("Scene_" + _iScene.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	void Scene_0()
	{
		m_tfActor[3].position = m_vec3Actor[3];
	}

	void Scene_1()
	{
	}

	void Scene_4()
	{
		m_tfActor[0].position = m_vec3Actor[0];
		m_tfActor[1].position = m_vec3Actor[1];
		m_tfActor[2].position = m_vec3Actor[2];
		m_tfActor[3].animation.Play();
	}

	void Scene_5()
	{
		m_tfActor[0].animation.Play("act_mole_throw_manyweapons");
	}

	void Scene_8()
	{
		m_tfActor[3].animation.Play("Home_Destroy");
	}

	void Scene_9()
	{
		m_tfActor[4].position = m_vec3Actor[4];
		m_tfActor[4].animation.Play("Brinono_Fall");
	}

	void Scene_10()
	{
		m_tfActor[3].animation.Play("Home_Cut");
		m_tfActor[0].position = Vector3.zero;
		m_tfActor[2].position = Vector3.zero;
		m_tfActor[5].position = m_vec3Actor[5];
		// Parenting actor 5 to actor 1 makes it follow actor 1 while the half-speed Car_MoveAway
		// clip plays.
		m_tfActor[5].parent = m_tfActor[1];
		m_tfActor[1].animation["Car_MoveAway"].speed = 0.5f;
		m_tfActor[1].animation.Play("Car_MoveAway");
	}

	void Scene_11()
	{
		m_tfActor[4].animation["act_brinono_rush_01"].wrapMode = WrapMode.Loop;
		m_tfActor[4].animation.CrossFade("act_brinono_rush_01");
		iTween.RotateTo(m_tfActor[4].gameObject, new Vector3(0f, -90f, 0f), 0.3f);
		iTween.MoveTo(m_tfActor[4].gameObject, m_tfActor[4].position + new Vector3(-60, 0, 0), 5f);
	}

	void Scene_12()
	{
		GameCollection.LoadMissionSelectNow();
	}

}
