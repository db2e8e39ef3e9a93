/*
 * Holds object-pool helpers: MakePool fills a list with inactive clones, and ActivateObj hands out
 * the first inactive one.
 */
using UnityEngine;
using System.Collections.Generic;
public class LogoMgr : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	
	void MakePool(GameObject obj, Transform papa, int size, List<GameObject>pool){
		for(int i=0; i<size; i++){
			// Indexes pool by i right after Add, so the list is expected to start empty.
			GameObject clone = Instantiate (obj) as GameObject;
			pool.Add (clone);
			pool [i].transform.parent = papa;
			pool [i].name = obj.name;
			pool[i].SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Returns null when the first size entries are all active.
	/// </summary>
	public GameObject ActivateObj(int size, List<GameObject> pool){ 
		for(int i=0; i<size; i++){
			if(!pool[i].activeInHierarchy){
				pool[i].SetActive(true);
				return pool[i];
			}
		}
		
		return null;
	}
}
