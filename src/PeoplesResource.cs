/*
 * Shares the prefabs of the one scene instance through static calls. Start stores the instance and
 * picks a random start index, and getRandomPrefab then hands out prefabs in round-robin order.
 */
using UnityEngine;

public class PeoplesResource : MonoBehaviour {
	
	public GameObject[] prefabs;
	private static PeoplesResource INSTANCE=null;
	private static int randomId;
    // Use this for initialization
    void Start () {
        INSTANCE=this;
		randomId =Random.Range(0,INSTANCE.prefabs.Length);
    }
    
    // Update is called once per frame
    void Update () {
	
	}
	
	public static GameObject getRandomPrefab(){
		// The index is advanced before the instance check. It wraps at Length, so with 3 prefabs
		// index 2 goes to 3 and then to 0.
		randomId++;
		if (!INSTANCE)	return null;
		if (randomId==INSTANCE.prefabs.Length) randomId=0;
		return INSTANCE.prefabs[randomId];
		
	}
	
	public static GameObject getPrefab(int id){
		// Returns null when id is past the end of the array.
		if (id<INSTANCE.prefabs.Length) return INSTANCE.prefabs[id];
		return null;
	}
}
