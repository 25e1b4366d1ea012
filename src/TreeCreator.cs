/*
 * Moves pooled scene objects onto the terrain's tree positions. Start fills four arrays from the
 * children of four root objects. SetPosition then counts instances per prototype index 0 to 3 and
 * moves the nth pooled object of each type to the nth instance of that type. FixedUpdate2,
 * findFreeObject and checkFreePositon form a distance-based reuse: a tree spot within maxDistance
 * of the car gets an object taken from beyond maxDistance, unless one is already there.
 */
using UnityEngine;

public class TreeCreator : MonoBehaviour
{
	

	public GameObject obj1root;
	public GameObject obj2root;
	public GameObject obj3root;
	public GameObject obj4root;
	
	public GameObject[] obj1Array;
	public GameObject[] obj2Array;
	public GameObject[] obj3Array;
	public GameObject[] obj4Array;
	
	
	public Camera cam;
	public GameObject car;
	
	
	
	public Terrain ter;
	
	//random Treess
	public GameObject treePrefab1;
	public GameObject treePrefab2;
	public GameObject treePrefab3;
	public GameObject treePrefab4;
	public GameObject fakeTreePrefab1;
	
	public float scale=1.0f;
	/// <summary>
	/// Radius around the car: spots inside it get trees, and pooled objects outside it may be
	/// reused.
	/// </summary>
	public float maxDistance= 100;
	
	private bool test=false;
	private	int obj1Last=0;
	private	int obj2Last=0;
	private	int obj3Last=0;
	private	int obj4Last=0;
	
	/// <summary>
	/// Per-type running indices into obj1Array … obj4Array during SetPosition.
	/// </summary>
	private int m1,m2,m3,m4;
	private int treeType;

	// Use this for initialization
	void Start () {
		
		//get trees from scene;
		startPosition(obj1Array,obj1root);
		startPosition(obj2Array,obj2root);
		startPosition(obj3Array,obj3root);
		startPosition(obj4Array,obj4root);
		
		SetPosition();
		
	}
	
	/// <summary>
	/// Copies at most objects.Length children in order; extra children are ignored, and spare array
	/// slots keep their inspector values.
	/// </summary>
	void startPosition( GameObject[] objects,GameObject root){
		int count =0;
		
		foreach (Transform t in root.transform)
		{
			if (count<objects.Length){
				objects[count]=t.gameObject;
			}
			count++;
		}
		Debug.Log("test "+count);
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Returns the first object farther than maxDistance from the car, or null when every object is
	/// within range.
	/// </summary>
	GameObject findFreeObject(int index,GameObject[] objects){
		int count = objects.Length;
		for (int i=0;i<count;i++){
			GameObject tg = objects[i];
			float dist = Vector3.Distance(car.transform.position,tg.transform.position);
			
			if(dist>maxDistance){
				return tg;
				
			}
			
		}
		return null;
	}
	
	/// <summary>
	/// Unity's Vector3 equality is approximate, so only an object at practically the same point
	/// counts as occupying it.
	/// </summary>
	bool checkFreePositon(Vector3 targetPosition, GameObject[] objects){
		int count = objects.Length;
		
		for (int i=0;i<count;i++){
			GameObject tg = objects[i];
			if (tg.transform.position==targetPosition) return false;
		}
		return true;
	}
	
	void SetPosition(){
		// The first pass only counts instances per type for the log; the counters are reset before
		// they are reused as indices.
		foreach (TreeInstance tree in ter.terrainData.treeInstances)
		{
			treeType = tree.prototypeIndex;
			if (treeType==0){
				m1++;
				
			}else if (treeType==1){
				m2++;
				
			}else if (treeType==2){
				m3++;
				
			}else if (treeType==3){
				m4++;
				
			}else{
				Debug.Log("tree error");
			}
		}
		
		Debug.Log("m1 "+m1+" m2 "+m2+" m3 "+m3+" m4 "+m4);
		m1=0;
		m2=0;
		m3=0;
		m4=0;
		
		
		foreach (TreeInstance tree in ter.terrainData.treeInstances)
		{
			
			treeType = tree.prototypeIndex;
			
			if (treeType==0){
				// Tree positions are normalised to the terrain, so x=0.25 on a 200-wide terrain at
				// origin x 100 gives world x 150.
				Vector3 worldTreePos = new Vector3(tree.position.x * ter.terrainData.size.x + ter.transform.position.x, 
			                                   tree.position.y * ter.terrainData.size.y + ter.transform.position.y, 
			                                   tree.position.z * ter.terrainData.size.z + ter.transform.position.z);
				// Each array must hold at least as many objects as there are instances of its
				// type, or indexing fails.
				GameObject newTree = obj1Array[m1];
				newTree.transform.position=worldTreePos;
				
				
				m1++;
			}else if (treeType==1){
				Vector3 worldTreePos = new Vector3(tree.position.x * ter.terrainData.size.x + ter.transform.position.x, 
			                                   tree.position.y * ter.terrainData.size.y + ter.transform.position.y, 
			                                   tree.position.z * ter.terrainData.size.z + ter.transform.position.z);
				GameObject newTree = obj2Array[m2];
				newTree.transform.position=worldTreePos;
				
				
				m2++;
			}else if (treeType==2){
				
				Vector3 worldTreePos = new Vector3(tree.position.x * ter.terrainData.size.x + ter.transform.position.x, 
			                                   tree.position.y * ter.terrainData.size.y + ter.transform.position.y, 
			                                   tree.position.z * ter.terrainData.size.z + ter.transform.position.z);
				GameObject newTree = obj3Array[m3];
				newTree.transform.position=worldTreePos;
				
				
				m3++;
			}else if (treeType==3){
				Vector3 worldTreePos = new Vector3(tree.position.x * ter.terrainData.size.x + ter.transform.position.x, 
			                                   tree.position.y * ter.terrainData.size.y + ter.transform.position.y, 
			                                   tree.position.z * ter.terrainData.size.z + ter.transform.position.z);
				GameObject newTree = obj4Array[m4];
				newTree.transform.position=worldTreePos;
				
				
				m4++;
			}
		}
		
	}
	
	/// <summary>
	/// Scans every tree instance and, for spots near the car, moves a far-away pooled object of the
	/// matching type there.
	/// </summary>
	void FixedUpdate2(){
		
		foreach( TreeInstance tree in ter.terrainData.treeInstances )
		{
			Vector3 worldTreePos = new Vector3( tree.position.x * ter.terrainData.size.x + ter.transform.position.x, 
			                                   tree.position.y * ter.terrainData.size.y + ter.transform.position.y, 
			                                   tree.position.z * ter.terrainData.size.z + ter.transform.position.z);
			float dist = Vector3.Distance(car.transform.position,worldTreePos);
			
			if (dist<maxDistance){
				treeType = tree.prototypeIndex;
				
				if (treeType==0){
					if(checkFreePositon(worldTreePos,obj1Array)){
						GameObject newTree = findFreeObject(0,obj1Array);
						if (newTree){
							newTree.transform.position=worldTreePos;
							// Uniform scale of 1.5 times scale, for example 1.5 when scale is 1.
							newTree.transform.localScale=new Vector3(scale*1.5f,scale*1.5f,scale*1.5f);
						}
					}
					
				}else if (treeType==1){
					if(checkFreePositon(worldTreePos,obj2Array)){
						GameObject newTree = findFreeObject(0,obj2Array);
						if (newTree){
							newTree.transform.position=worldTreePos;
							newTree.transform.localScale=new Vector3(scale*1.5f,scale*1.5f,scale*1.5f);
						}
					}
					
				}else if (treeType==2){
					if(checkFreePositon(worldTreePos,obj3Array)){
						GameObject newTree = findFreeObject(0,obj3Array);
						if (newTree){
							newTree.transform.position=worldTreePos;
							newTree.transform.localScale=new Vector3(scale*1.5f,scale*1.5f,scale*1.5f);
						}
					}
					
					
				}else if (treeType==3){
					if(checkFreePositon(worldTreePos,obj4Array)){
						GameObject newTree = findFreeObject(0,obj4Array);
						if (newTree){
							newTree.transform.position=worldTreePos;
							newTree.transform.localScale=new Vector3(scale*1.5f,scale*1.5f,scale*1.5f);
						}
					}
					
				}
				
				
			}
			
		}
		
	}
	
	void CreateTrees(Terrain terrain){
	}
	
	void GetAllObjectsInScene(){
	}
}
