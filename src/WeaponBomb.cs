/*
 * Throws a bomb along a shared iTween arc: FireBomb schedules ThrowBomb after a delay, which
 * detaches the bomb and moves it along the named path shifted to start at its position. Touching a
 * RailRay trigger stops it in place and enlarges its trigger radius. Touching the Player spawns
 * the explosion and removes the bomb, and leaving every camera's view destroys it.
 */
using UnityEngine;

//激光炸弹的发射
public class WeaponBomb : MonoBehaviour
{
    public GameObject m_gBombExplosionEffect;                           //特效显示的爆炸
    public int m_iPath;                                                 //抛物线弹出纵坐标
    public float m_fMoveTime = 1;                                       //时间运动的限度
    
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
    
    public void FireBomb(float _time)
    {
        Invoke("ThrowBomb",_time);
    }
    
    void ThrowBomb()
    {
        transform.parent = null;
        
        //抛物线路径
        Vector3[] _vec3Path = iTweenPath.GetPath("Path_Bomb");
        float easeoff = 20;
        int count = _vec3Path.Length;
        Vector3[] newPath = new Vector3[count+1];
        newPath[0] = transform.position;
        // The path is anchored so its first point lies 20 units left of the bomb, with the current
        // position prepended as the start. With the bomb at x 50, y 10 and a path starting at 0,
        // 0, that first point becomes 30, 10.
        float xoff = transform.position.x-_vec3Path[0].x-easeoff;
        float yoff = transform.position.y-_vec3Path[0].y;
        for(int i=0;i<count;i++)
        {
            newPath[i+1] = new Vector3(_vec3Path[i].x+xoff,_vec3Path[i].y+yoff,_vec3Path[i].z);
        }
        
        iTween.MoveTo( gameObject,  iTween.Hash("path"   ,newPath ,"time",m_fMoveTime,"movetopath",false,
                                                "easetype", iTween.EaseType.linear, "looktarget",transform.position,"looktime",0,
                                                "oncomplete","OnCompleteDeath","oncompletetarget",gameObject));
    }

    void OnCollisionEnter (Collision collision)
    {
        Debug.Log ("bomb Stop!!!!!!!!!!!!!!");
    }
    
    
    void OnTriggerEnter(Collider _other)
    {
        if(_other.tag == "RailRay")
        {
            // Making the body kinematic and stopping the tween leaves the bomb resting on the
            // rail; the 12.5 radius widens the area in which the Player can set it off.
            rigidbody.isKinematic = true;
            iTween.Stop(gameObject);
            GetComponent<SphereCollider>().radius = 12.5f;
        }
        else if(_other.tag == "Player" && m_gBombExplosionEffect)
        {
            // Disabling the collider first keeps the trigger from firing again during the 0.1
            // second before removal.
            GetComponent<SphereCollider>().enabled = false;
            iTween.Stop(gameObject);
            GameObject explosion = (GameObject)Instantiate(m_gBombExplosionEffect,transform.position, new Quaternion(0,0,0,0));
            Destroy(explosion, 5);
            Destroy(gameObject,0.1f);
        }
    }
    
    /// <summary>
    /// Fires once no camera renders the bomb any longer, which removes a throw that left the view.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy (gameObject);
    }
}
