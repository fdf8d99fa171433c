using UnityEngine;
using System;

// Picks the body the camera is focused on; index 10 is the whole system.
[Serializable]
public class zCombo : MonoBehaviour {
	public GameObject cam;
	public GameObject[] targets;
	public int index=10;

	// The camera follows the target as its child.
	public virtual void setIndex(int i){
		index=i;
		cam.transform.parent=targets[i].transform;
	}
}
