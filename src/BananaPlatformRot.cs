/*
 * Collects bananas and, once every banana's BoxCollider is disabled, spawns a reward at the
 * RewardPoint child after showPropTime. In platform mode, Start builds num bananas evenly spaced
 * on a circle, and Update spins this parent so the bananas orbit with it. Otherwise it watches the
 * assigned bananas array. Update polls the colliders every frame and disables itself once all are
 * eaten, so showProps is scheduled just once.
 */
using UnityEngine;

public class BananaPlatformRot : MonoBehaviour {
	public GameObject[] bananas;
	public Transform bananaPrefab;
	public GameObject rewardPrefab;
	public int puzzleIndex;
	public bool isPlatforn=true;
	private Transform rewardPoint;
	private Transform selfTransform;
	private bool isAllEated;
	public float rotSpeed = 2f;
	public float radiu = 3f;
	public float num = 8f;
	private float showPropTime=0.5f;
	// Use this for initialization
	void Start () {
		selfTransform = transform;
		rewardPoint=transform.FindChild("RewardPoint");
		if(isPlatforn){
			enabled=false;
			// The angular step is in radians; num=8 gives 45° per banana. With Sin on x and Cos on
			// y, banana0 sits radiu units straight above the centre.
			float baseAngle=((360f)/num)*Mathf.Deg2Rad;
			for(int i=0;i<num;i++){
				float tempX=Mathf.Sin(baseAngle*i)*radiu;
				float tempY=Mathf.Cos(baseAngle*i)*radiu;
				Transform tempBanana=Instantiate(bananaPrefab)as Transform;
				tempBanana.name="banana"+i;
				tempBanana.parent=selfTransform;
				// Each spawned copy loses its ActiveAI child.
				Destroy(tempBanana.FindChild("ActiveAI").gameObject);
				tempBanana.position=new Vector3(tempX,tempY,0)+selfTransform.position;
			}
		}
		else{
			num=bananas.Length;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isPlatforn){
			selfTransform.RotateAround(Vector3.forward,rotSpeed*Time.deltaTime);
		}
		isAllEated=true;
		for(int i=0;i<num;i++){
			if(isPlatforn){
				// This relies on the "banana"+i names given in Start. A disabled collider counts
				// as eaten.
				if(selfTransform.FindChild("banana"+i).GetComponent<BoxCollider>().enabled==true){
					isAllEated=false;
				}
			}
			else{
				if(bananas[i].GetComponent<BoxCollider>().enabled==true){
					isAllEated=false;
				}
			}
		}
		if(isAllEated==true){
			enabled=false;
			Invoke("showProps",showPropTime);
		}
	}
	void showProps(){
		Debug.Log("add puzzle");
		if(rewardPrefab){
			GameObject reward = Instantiate(rewardPrefab,rewardPoint.position, Quaternion.identity)as GameObject;
			if(reward.GetComponent<PuzzleIndex>()){
				reward.GetComponent<PuzzleIndex>().index=puzzleIndex;
			}
		}
	}
	public void setActive(bool isEnabled){
		if(!isPlatforn){return;}
		// Once all bananas are eaten, the platform stays off whatever is requested.
		if(isAllEated){
			enabled=false;
			return;
		}
		if(isEnabled==true){
			enabled=true;
		}
		else{
			enabled=false;
			selfTransform.rotation=Quaternion.Euler(0f,0f,0f);
		}
	}
	void OnDrawGizmos(){
		Gizmos.DrawIcon(gameObject.transform.position,"IconBanana.png");
	}
}
